/*
 * On each particle collision with another object, reads that object's collision events into a
 * reused list and calls Extinguish on any ExtinguishableFire found on a hit collider's GameObject.
 * It needs a ParticleSystem on the same GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    ParticleSystem m_ParticleSystem;
    /// <summary>
    /// Kept as a field and refilled by GetCollisionEvents on each call.
    /// </summary>
    List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();

    void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }

    void OnParticleCollision(GameObject other)
    {
        int numCollisionEvents = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        for (int i = 0; i < numCollisionEvents; i++)
        {
            ExtinguishableFire fire = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();
            if (fire != null)
            {
                fire.Extinguish();
            }
        }
    }
}
