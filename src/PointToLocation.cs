/*
 * Keeps an NGUI arrow on screen that points from the screen centre toward a target, hiding it once
 * the player is within 10 units. Start creates the pointer and an optional overlap image under the
 * UIRoot. Update projects the target to the screen, clamps it inside a margin and rotates the
 * arrow, and EndScene removes all of it.
 */
using UnityEngine;

public class PointToLocation : MonoBehaviour
{
    public GameObject target;
    public GameObject pointer;
    public GameObject pointerPrefab;
    public GameObject pointerOverlapImage;
    public bool showDistance;
    private GameObject player;

    // Use this for initialization
    void Start()
    {
        // Without an assigned target, the arrow points at its own object.
        if (target == null)
        {
            target = gameObject;
        }

        if (pointerPrefab != null)
        {
            pointer = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, pointerPrefab);
        }
        else
        {
            pointer = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, (GameObject)Resources.Load("Pointer"));
        }

        if (pointerOverlapImage != null)
        {
            pointerOverlapImage = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, pointerOverlapImage);
            // Depth -1 draws the overlap image behind the pointer, which is set to depth 0 below.
            pointerOverlapImage.GetComponent<UISprite>().depth = -1;
        }


        player = FindObjectOfType<PlayerScript>().gameObject;

        pointer.GetComponent<UISprite>().depth = 0;

    }

    // Update is called once per frame
    void Update()
    {
        float dis = Vector3.Distance(player.transform.position, target.transform.position);

        if (showDistance)
        {
            Debug.Log(dis);
        }

        Vector3 pos = Vector3.zero;

        pos = Camera.main.WorldToScreenPoint(target.transform.position);
        // A target behind the camera projects with negative z; negating the whole point flips its
        // x, y and z so the arrow still gives a direction.
        if (pos.z < 0)
        {
            pos *= -1;
        }
        // Moves the origin to the screen centre, matching the local space the pointer is placed
        // in.
        pos = new Vector3(pos.x - Screen.width / 2, pos.y - Screen.height / 2, pos.z);

        if (dis < 10)
        {
            if (pointerOverlapImage != null)
            {
                pointerOverlapImage.SetActive(false);
            }
            pointer.SetActive(false);
        }
        else
        {
            pointer.SetActive(true);


            // Clamps y to 10% in from the top or bottom edge and scales x by the same ratio, so
            // the point slides along the line from the centre. On a 1000x800 screen the limit is
            // 320, so (200, 640) becomes (100, 320).
            float y = pos.y;
            if (pos.y > Screen.height / 2f - Screen.height * .1f)   // Top of screen
            {
                y = Screen.height / 2f - Screen.height * .1f;
            }
            else if (pos.y < -Screen.height / 2f + Screen.height * .1f) // Bottom of screen
            {
                y = -Screen.height / 2f + Screen.height * .1f;
            }

            pos = new Vector3(pos.x * (y / pos.y), y);

            // Then x is clamped to 10% in from the sides and y is rescaled the same way; points
            // already inside both margins are unchanged.
            float x = pos.x;
            if (pos.x > Screen.width / 2f - Screen.width * .1f)   // Right of screen
            {
                x = Screen.width / 2f - Screen.width * .1f;
            }
            else if (pos.x < -Screen.width / 2f + Screen.width * .1f) // Left of screen
            {
                x = -Screen.width / 2f + Screen.width * .1f;
            }

            pos = new Vector3(x, pos.y * (x / pos.x));

            float y2 = pos.y;

            float x2 = x;


            // The rotation is the angle from the centre to the clamped point, plus 90 degrees.
            float angle = Mathf.Atan2(y2, x2);

            pointer.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle * Mathf.Rad2Deg + 90));

            // A centred coordinate of exactly 0 makes a ratio above 0/0, giving NaN; that frame
            // hides the pointer instead of placing it.
            if (float.IsNaN(pos.y))
            {
                pointer.SetActive(false);
                if (pointerOverlapImage != null)
                {
                    pointerOverlapImage.SetActive(false);
                }
            }
            else
            {
                pointer.transform.localPosition = pos;
                if (pointerOverlapImage != null)
                {
                    pointerOverlapImage.transform.localPosition = pos;
                    pointerOverlapImage.SetActive(true);
                }
            }
        }

    }

    /// <summary>
    /// Removes the created UI objects and this component, leaving the target untouched.
    /// </summary>
    public void EndScene()
    {
        if (pointerOverlapImage != null)
        {
            Destroy(pointerOverlapImage);
        }
        Destroy(pointer);
        Destroy(this);
    }
}
