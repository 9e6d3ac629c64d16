using UnityEngine;

public class AlwaysFaceCamera : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Copies the camera's pitch and yaw with roll zeroed, so the sprite faces the view.
        this.transform.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, 0f);
    }
}
