/*
 * Base for armor abilities: Start finds the PlayerScript and sets onPlayer only when this
 * component sits on the player's own object, so subclasses can tell the two cases apart.
 */
using UnityEngine;

public class ArmorAbilityScript : MonoBehaviour
{
    [HideInInspector]
    public bool onPlayer;
    [HideInInspector]
    public PlayerScript player;

    // Use this for initialization
    public virtual void Start()
    {
        this.player = GameObject.FindObjectOfType<PlayerScript>();
        if (this.player.gameObject == this.gameObject)
        {
            this.onPlayer = true;
        }
        else
        {
            this.onPlayer = false;
        }
    }
}
