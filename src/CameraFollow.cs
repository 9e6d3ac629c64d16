/*
 * Keeps the camera at a fixed offset from a target. In follow mode it snaps to the target. In lerp
 * mode it eases toward the target and switches back to follow once within 0.1 units. Each
 * LateUpdate also eases the rotation toward the starting rotation, so a jolt from BumpCamera fades
 * back out. FirstPerson plays the FPSCam animation, stops following and parents the camera to the
 * player, and LerpTowardsTarget starts the eased return.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private Vector3 camDistance;
    public GameObject target;

    public int maxFollowSpeed = 1;
    public bool follow;
    public bool lerp;
    public float zoomSpeed;
    private Quaternion desiredRotation;

    // Use this for initialization
    private void Start()
    {
        if (FindObjectsOfType<AudioListener>().Length == 1)
        {
            transform.parent = null;
        }
        // The offset is the camera's starting world position, so it matches the starting gap only
        // when the target begins at the origin.
        this.camDistance = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        target.SetActive(true);
        follow = true;
        lerp = false;
        gameObject.GetComponent<Animation>()["FPSCam"].speed = zoomSpeed;
        gameObject.GetComponent<Animation>()["FPSCamBack"].speed = zoomSpeed;
        this.desiredRotation = transform.rotation;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (follow)
        {
            transform.position = target.transform.position + camDistance;
        }
        else if (lerp)
        {
            float lerpSpeed = 5f;
            transform.position = Vector3.Lerp(transform.position, target.transform.position + this.camDistance, Time.deltaTime * lerpSpeed);
            if (Vector3.Distance(transform.position, target.transform.position + this.camDistance) < 0.1f)
            {
                lerp = false;
                follow = true;
            }
        }
        if (transform.rotation != this.desiredRotation)
        {
            float rotateSpeed = 20f;
            transform.rotation = Quaternion.Lerp(transform.rotation, this.desiredRotation, Time.deltaTime * rotateSpeed);
        }
    }

    public void BumpCamera()
    {
        float bump = 3f;
        // Integer Random.Range(-1, 2) returns -1, 0 or 1, so each axis tilts by -3, 0 or 3
        // degrees.
        transform.Rotate(new Vector3(Random.Range(-1, 2) * bump, Random.Range(-1, 2) * bump, Random.Range(-1, 2) * bump));
    }

    public void FirstPerson()
    {
        gameObject.GetComponent<Animation>().Play("FPSCam");
        this.follow = false;
        var player = FindObjectOfType<PlayerScript>();
        transform.parent = player.transform;
    }

    public void CancelFirstPerson()
    {
        gameObject.GetComponent<Animation>().Play("FPSCamBack");
    }

    public void LerpTowardsTarget()
    {
        this.follow = false;
        this.lerp = true;
    }
}
