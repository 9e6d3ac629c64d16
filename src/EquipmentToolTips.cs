/*
 * Shows a tooltip naming the equipment type while the pointer is over this widget. It uses NGUI's
 * OnHover message to create the tooltip child on enter and destroy it on exit.
 */
using UnityEngine;

public class EquipmentToolTips : MonoBehaviour {

    public enum EquipmentType { Armor, Weapon, Magic };

    [HideInInspector]
    public string toolTip;
    public EquipmentType equipmentType;

    private bool toolTipOn = false;
    private GameObject toolTipGameObject;

    // Use this for initialization
    void Start ()
    {
        // The tooltip text is the enum name, such as "Weapon".
        toolTip = equipmentType.ToString();
    }
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
    {
	
	}

    void OnHover (bool isOver)
    {
        if (isOver)
        {
            // The flag keeps repeated hover-enter messages from spawning a second tooltip.
            if (!toolTipOn)
            {
                toolTipOn = true;

                toolTipGameObject = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("ToolTip"));
                toolTipGameObject.GetComponent<ToolTipScript>().ChangeText(toolTip);

                // Raises the tooltip by half the sprite's height above this widget's origin.
                toolTipGameObject.transform.localPosition = Vector3.zero + Vector3.up * GetComponent<UISprite>().height / 2;
            }
        }
        else
        {
            if (toolTipOn)
            {
                toolTipOn = false;
                Destroy(toolTipGameObject);
            }
        }
    }

}
