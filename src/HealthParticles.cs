/*
 * Steers a particle system's particles toward a target each frame. When a particle reaches the
 * target, it is removed and the player is healed by an even share of totalHealth. Start computes
 * that share, and Update reads, adjusts and writes back the live particles.
 */
using UnityEngine;

public class HealthParticles : MonoBehaviour
{
    public GameObject target;
    public int totalHealth;
    private int healthPerParticle;
    private int particleAmount;

    public int moveTowardTargetSpeed = 5;
    public int lerpTowardsVelocitySpeed = 2;

    public virtual void Start()
    {
        // Rounds the share, so 100 health over 30 particles gives 3 per particle.
        healthPerParticle = Mathf.RoundToInt(totalHealth / (float)GetComponent<ParticleSystem>().maxParticles);
    }

    public virtual void Update()
    {
        ParticleSystem.Particle[] particles;
        // The array is sized to the live count, so GetParticles fills every slot and SetParticles
        // writes back the same number.
        particles = new ParticleSystem.Particle[GetComponent<ParticleSystem>().particleCount];
        GetComponent<ParticleSystem>().GetParticles(particles);

        // Pull each particle toward the target
        for (int i = 0; i < particles.Length; i++)
        {
            // Aims half a unit above the target's origin; Lerp eases the current velocity toward
            // that full-speed direction rather than snapping to it.
            Vector3 moveTowardTarget = (target.transform.position + Vector3.up * .5f - particles[i].position);
            moveTowardTarget = moveTowardTarget.normalized * moveTowardTargetSpeed;
            particles[i].velocity = Vector3.Lerp(particles[i].velocity, moveTowardTarget, Time.deltaTime * lerpTowardsVelocitySpeed);

            // The catch test measures to the target's origin, not the raised aim point; setting
            // lifetime to 0 kills the particle once the array is written back.
            if (Vector3.Distance(target.transform.position, particles[i].position) < .75f)
            {
                particles[i].lifetime = 0;
                FindObjectOfType<PlayerScript>().GainHealth(healthPerParticle);
            }
        }

        GetComponent<ParticleSystem>().SetParticles(particles, GetComponent<ParticleSystem>().particleCount);
    }

}
