using UnityEngine;

/// <summary>
/// Base for effects placed on a Unit; subclasses apply changes in Start and undo them in OnDestroy.
/// </summary>
public class Buffs : MonoBehaviour
{
    public Unit unit;



    // Use this for initialization
    public virtual void Start()
    {
        // The buff expects a Unit on the same object.
        this.unit = GetComponent<Unit>();
    }

    // Update is called once per frame
    public virtual void Update()
    {

    }

    public virtual void OnDestroy()
    {

    }
}
