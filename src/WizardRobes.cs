/*
 * Worn robes spawn a magic ball every three seconds, up to ten, that circles the player and
 * explodes on touching any other Unit. Start creates a DontDestroy holder and loads the sounds.
 * Update adds balls and runs BallUpdate. Each ball's MagicBall reports hits to the player's
 * WizardRobes, whose BallHitUnit plays a sound, shows a one-second explosion, unlists and destroys
 * the ball and deals damage, which frees room for a new ball.
 */
using System.Collections.Generic;
using UnityEngine;

public class WizardRobes : ArmorAbilityScript
{

    public GameObject wizardBallHolder;
    private float newBallTimerMax = 3f;
    private float newBallTimer = 0f;
    private float ballSpeed = 3f;
    private float ballDistance = 1.5f;
    /// <summary>
    /// The number of live balls here caps spawning at maxBalls, and removal in BallHitUnit lets the
    /// spawn timer run again.
    /// </summary>
    private List<GameObject> balls = new List<GameObject>();
    private int maxBalls = 10;
    private int damage = 20;
    private AudioClip spawn;
    private AudioClip explode;

    public class MagicBall : MonoBehaviour
    {
        private WizardRobes wizardRobes;
        private PlayerScript player;
        private void Start()
        {
            // A ball looks up the WizardRobes on the player's object rather than keeping a
            // reference to whoever spawned it.
            this.wizardRobes = GameObject.FindObjectOfType<PlayerScript>().GetComponent<WizardRobes>();
            this.player = GameObject.FindObjectOfType<PlayerScript>();
        }
        void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject == this.player.gameObject)
            {
                return;
            }

            if (collider.GetComponent<Unit>() != null)
            {
                this.wizardRobes.BallHitUnit(this.gameObject, collider.GetComponent<Unit>());
            }

        }
    }


    // Use this for initialization
    public override void Start()
    {
        base.Start();
        this.wizardBallHolder = new GameObject("WizardBallHolder");
        this.wizardBallHolder.AddComponent<DontDestroy>();
        this.spawn = (AudioClip)Resources.Load("ArmorAbility/MagicBallOut");
        this.explode = (AudioClip)Resources.Load("ArmorAbility/MagicBallExplode");
    }

    // The holder and its orbs go with the copy that made them.
    public void OnDestroy()
    {
        Destroy(this.wizardBallHolder);
    }

    // Update is called once per frame
    public void Update()
    {
        if (!this.onPlayer)
        {
            return;
        }
        // The timer advances only below the cap and was zeroed at the last spawn, so the next ball
        // comes three seconds after one is lost.
        if (this.balls.Count < this.maxBalls)
        {
            this.newBallTimer += Time.deltaTime;
            if (this.newBallTimer >= this.newBallTimerMax)
            {
                this.newBallTimer = 0f;
                this.AddBall();
            }
        }
        this.BallUpdate();
    }
    public void BallUpdate()
    {
        float distanceChangeSpeed = 1f;
        this.wizardBallHolder.transform.position = this.player.transform.position;
        foreach (GameObject g in this.balls)
        {
            // Facing the player's center and stepping sideways at ballSpeed makes the ball circle
            // the player, and the step below pulls its distance toward ballDistance.
            g.transform.LookAt(this.player.transform.position + Vector3.up * 0.5f);
            g.transform.Translate(Vector3.right * this.ballSpeed * Time.deltaTime);
            if (Vector3.Distance(this.player.transform.position + Vector3.up * 0.5f, g.transform.position) < ballDistance)
            {
                g.transform.Translate(Vector3.back * distanceChangeSpeed * Time.deltaTime);
            }
            else
            {
                // Outside the radius, the ball closes the whole excess in one step, so at 2 units
                // it moves 0.5 inward. Inside the radius, it drifts outward at one unit per
                // second.
                g.transform.Translate(Vector3.forward * (Vector3.Distance(g.transform.position, this.player.transform.position + Vector3.up * 0.5f) - this.ballDistance));
            }
        }
    }

    public void AddBall()
    {
        GameObject ball = (GameObject)Instantiate(Resources.Load("ArmorAbility/MagicBall"));
        ball.transform.localScale = Vector3.one * 0.1f;
        ball.transform.position = this.player.transform.position + Vector3.up * 0.5f;
        ball.transform.parent = this.wizardBallHolder.transform;
        ball.AddComponent<MagicBall>();
        this.balls.Add(ball);
        if (this.player.soundEffectSource != null)
        {
            this.player.soundEffectSource.PlayOneShot(this.spawn);
        }
    }

    public void BallHitUnit(GameObject g, Unit u)
    {
        if (this.player.soundEffectSource != null)
        {
            this.player.soundEffectSource.PlayOneShot(this.explode);
        }
        GameObject explosion = (GameObject)Instantiate(Resources.Load("ArmorAbility/WizardBallExplosion"));
        explosion.transform.position = g.transform.position;
        Destroy(explosion, 1f);
        this.balls.Remove(g);
        Destroy(g);
        u.TakeDamage(this.damage);
    }
}
