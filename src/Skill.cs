/*
 * Base class for a skill-tree button. It shows points spent out of the maximum, spends a skill
 * point on click when the row and prerequisite allow, and shows a tooltip on hover or press.
 * Subclasses apply their stat effects in RefreshSkill and undo them in StripSkill. OnClick calls
 * UpdatePoints on every sibling skill and then RefreshSkill after each purchase.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
[RequireComponent(typeof(BoxCollider))]
public class Skill : MonoBehaviour
{
    // infoBox
    [TextArea]
    public string toolTip;

    // data
    [HideInInspector]
    public int pointsInSkill = 0;
    public int maxPointsAllowed;

    public int row;

    [HideInInspector]
    public PlayerScript player;

    public UILabel pointsLabel;
    public bool percentUpdate;

    private bool toolTipOn = false;
    private GameObject toolTipGameObject;
    /// <summary>
    /// A row unlocks after pointsPerRow points per earlier row have been spent in total, so row 2
    /// needs 10 points used.
    /// </summary>
    private int pointsPerRow = 5;
    public Skill preRequisite;

    public virtual void Start()
    {
        player = FindObjectOfType<PlayerScript>();
        UpdatePoints();
    }

    public virtual void Update()
    {

    }

    /// <summary>
    /// Overrides remove the effects this skill added to the player; the base version does nothing.
    /// </summary>
    public virtual void StripSkill()
    {

    }

    /// <summary>
    /// Overrides call StripSkill first and then reapply the effects for every point in
    /// pointsInSkill.
    /// </summary>
    public virtual void RefreshSkill()
    {

    }

    /// <summary>
    /// Colours the label green when points are spent, white when the row is unlocked and gray when
    /// it is locked; a prerequisite that is not maxed forces gray, even over green.
    /// </summary>
    public void UpdatePoints()
    {
        if (pointsInSkill > 0)
        {
            pointsLabel.color = Color.green;
        }
        else
        {
            if (player.hudObjects.skillPointsUsed >= pointsPerRow * row)
            {
                pointsLabel.color = Color.white;
            }
            else
            {
                pointsLabel.color = Color.gray;
            }
        }

        if (preRequisite != null)
        {
            if (preRequisite.pointsInSkill != preRequisite.maxPointsAllowed)
            {
                pointsLabel.color = Color.gray;
            }
        }

        // The text reads as spent over maximum, such as "2/5".
        pointsLabel.text = pointsInSkill + "/" + maxPointsAllowed;
    }

    /// <summary>
    /// The guards run in order: the prerequisite must be maxed, the row unlocked and a point
    /// available, or the click does nothing.
    /// </summary>
    public void OnClick()
    {
        if (preRequisite != null)
        {
            if (preRequisite.pointsInSkill != preRequisite.maxPointsAllowed) return;
        }

        if (player.hudObjects.skillPointsUsed < row * pointsPerRow) return;
        if (player.hudObjects.skillPoints <= 0) return;

        // Once maxPointsAllowed is reached, further clicks spend nothing.
        if (pointsInSkill < maxPointsAllowed)
        {
            pointsInSkill++;
            player.hudObjects.skillPoints--;
            player.hudObjects.skillPointsUsed++;


            // Update points in all attacks
            foreach (Skill skill in transform.parent.gameObject.GetComponentsInChildren<Skill>())
            {
                // Refreshes every Skill under the same parent, since spending a point can unlock
                // rows or prerequisites for the others.
                skill.UpdatePoints();
            }

            // Runs after the counters change, so the subclass sees the new pointsInSkill.
            RefreshSkill();

        }
    }
    /// <summary>
    /// Hovering creates one tooltip child, raised by half the sprite height, and removes it when
    /// the pointer leaves.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (isOver)
        {
            if (!toolTipOn)
            {
                toolTipOn = true;

                toolTipGameObject = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("ToolTip"));
                toolTipGameObject.GetComponent<ToolTipScript>().ChangeText(toolTip);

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
    /// <summary>
    /// Pressing shows the same tooltip and releasing removes it; both handlers share toolTipOn, so
    /// neither spawns a duplicate.
    /// </summary>
    void OnPress(bool isOver)
    {
        if (isOver)
        {
            if (!toolTipOn)
            {
                toolTipOn = true;

                toolTipGameObject = NGUITools.AddChild(gameObject, (GameObject)Resources.Load("ToolTip"));
                toolTipGameObject.GetComponent<ToolTipScript>().ChangeText(toolTip);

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
