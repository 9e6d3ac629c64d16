using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
    public float timer = 5;

    // Use this for initialization
    void Start()
    {
        // Destroys the object after timer seconds, counted from Start.
        Destroy(gameObject, timer);

    }

}
