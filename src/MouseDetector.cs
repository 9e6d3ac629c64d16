using UnityEngine;

public class MouseDetector : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the point under the mouse on this collider.
    /// </summary>
    public Vector3 MousePosition()
    {
        // Raycasts only against this object's collider, up to 50 units.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (GetComponent<Collider>().Raycast(ray, out hit, 50.0F))
        {
            return hit.point;
        }
        Debug.Log("Mouse Is Not On Detector");
        // Zero is returned when the mouse misses, which cannot be told apart from a hit at the
        // origin.
        return Vector3.zero;
    }
}
