/*
 * Returns a pooled effect to its pool once its particle system has finished. Each frame it checks
 * IsAlive, and when that is false it reparents itself under ParentPool and deactivates.
 */
using System;
using UnityEngine;

namespace EZObjectPools
{
    [AddComponentMenu("EZ Object Pool/Pooled Objects/Particle System Disable")]
    public class ParticleSystemDisable : PooledObject
    {
        public ParticleSystem Particles;

        void Awake()
        {
            // When none is assigned, it falls back to the first ParticleSystem on this object or
            // its children.
            if (Particles == null)
            {
                Particles = GetComponentInChildren<ParticleSystem>();
            }
        }

        void OnEnable()
        {
            if (Particles == null)
            {
                Debug.LogError("ParticleSystemDisable " + gameObject.name + " could not find any particle systems!");
            }
        }

        void Update()
        {
            // IsAlive includes child systems by default, so the object waits until the whole
            // effect has ended.
            if (!Particles.IsAlive())
            {
                //return to pool
                transform.parent = ParentPool.transform;
                gameObject.SetActive(false);

            }
        }
    }
}
