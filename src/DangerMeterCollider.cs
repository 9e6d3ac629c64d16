/*
 * Starts the player's danger meter once the player has entered and then left this trigger, then
 * removes this object one second later.
 */
using UnityEngine;

public class DangerMeterCollider : MonoBehaviour
{
    private PlayerScript player;
    private bool inside;

    public void Start()
    {
        player = FindObjectOfType<PlayerScript>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject != player.gameObject)
        {
            return;
        }

        inside = true;
    }

    private void OnTriggerExit(Collider collider)
    {
        // Exits without a prior player entry are ignored.
        if (!inside)
        {
            return;
        }

        if (collider.gameObject != player.gameObject)
        {
            return;
        }

        player.StartDangerMeter();

        Destroy(gameObject, 1);
    }

}
