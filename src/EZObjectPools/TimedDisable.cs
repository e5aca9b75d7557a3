/*
 * Returns a pooled object to its pool DisableTime seconds after each enable.
 */
using UnityEngine;

namespace EZObjectPools
{
    [AddComponentMenu("EZ Object Pools/Pooled Objects/Timed Disable")]
    public class TimedDisable : PooledObject
    {
        private float timer;

        public float DisableTime;

        void OnEnable()
        {

            // Reset on every enable, so each reuse from the pool gets the full DisableTime.
            timer = 0;
        }

        void Update()
        {
            timer += Time.deltaTime;

            // With a DisableTime of 0, the object is disabled on its first Update.
            if (timer > DisableTime)
            {
                //return to pool
                transform.parent = ParentPool.transform;
                gameObject.SetActive(false);
            }
        }

    }
}
