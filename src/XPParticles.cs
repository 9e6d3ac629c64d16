/*
 * Steers the particles of an XP burst toward a target and pays XP to the player for each particle
 * that arrives. Start fixes each particle's share, and Update reads the live particles, bends
 * their velocities and writes them back.
 */
using UnityEngine;

public class XPParticles : MonoBehaviour
{
	public GameObject target; //What the XP will travel to
	public int totalXP;
	private int XPPerParticle;
	private int particleAmount;

	public int moveTowardTargetSpeed = 5;
	public int lerpTowardsVelocitySpeed = 2;

	// Use this for initialization
	public virtual void Start ()
	{
		// Rounds the share: 18 XP over 10 particles gives 2 each.
		XPPerParticle = Mathf.RoundToInt(totalXP/(float)GetComponent<ParticleSystem>().maxParticles);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[GetComponent<ParticleSystem>().particleCount];
		GetComponent<ParticleSystem>().GetParticles(particles);
		
		for (int i = 0; i < particles.Length; i++)
		{
			Vector3 dir = (target.transform.position + (Vector3.up*.5f)) - particles[i].position;
			dir = dir.normalized * moveTowardTargetSpeed;
			// Each frame, velocity moves a fraction Time.deltaTime * lerpTowardsVelocitySpeed
			// toward a speed of moveTowardTargetSpeed aimed half a unit above the target.
			particles[i].velocity = Vector3.Lerp(particles[i].velocity, dir, Time.deltaTime*lerpTowardsVelocitySpeed);
			
			if (Vector3.Distance(target.transform.position, particles[i].position) < .75f)
			{
				particles[i].lifetime = 0;
				
				FindObjectOfType<PlayerScript>().GainXP(XPPerParticle);
			}
		}

		GetComponent<ParticleSystem>().SetParticles(particles, GetComponent<ParticleSystem>().particleCount);
	}
}
