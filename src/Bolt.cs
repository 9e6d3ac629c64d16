/*
 * Moves a projectile forward each frame. When it touches a non-trigger collider other than its
 * caster, it damages any Unit there and destroys itself. A Unit whose hit flag is set takes no
 * damage, and when hitPlayer is false a Unit carrying PlayerScript is spared too. The bolt is
 * destroyed either way.
 */
using UnityEngine;

public class Bolt : MonoBehaviour
{
    public GameObject caster;
    public int damage;
    public float speed = 5f;
    public bool hitPlayer = true;

    // Use this for initialization
    public void Start()
    {

    }

    // Update is called once per frame
    public void Update()
    {
        transform.Translate(Vector3.forward * this.speed * Time.deltaTime);
        RaycastHit hit;
        // The linecast looks 0.2 units ahead of the new position, so contact is found just before
        // the bolt reaches the collider.
        if (Physics.Linecast(transform.position, transform.position + transform.forward * 0.2f, out hit))
        {
            if (!hit.collider.isTrigger)
            {
                if (this.caster != hit.collider.gameObject)
                {
                    Hit(hit.collider.gameObject);
                }
            }
        }
    }

    private void Hit(GameObject hitGameObject)
    {
        if (hitGameObject == caster)
        {
            return;
        }

        if (hitGameObject.GetComponent<Unit>() != null)
        {
            Unit hitUnit = hitGameObject.GetComponent<Unit>();

            if (!hitUnit.hit)
            {
                if (hitPlayer)
                {
                    hitUnit.TakeDamage(damage);
                }
                else
                {
                    if (hitUnit.GetComponent<PlayerScript>() == null)
                    {
                        hitUnit.TakeDamage(damage);
                    }
                }
            }
        }
        Destroy(gameObject);
    }
}
