using System;

using UnityEngine;

namespace TELDATRA
{
    /// <summary>
    /// Script to achive gun burst spread shot effects ,fires barrel effects with delay
    /// </summary>
    public class GunBarrelDelayedFire : GunBarrel
    {

        public float MinFireDelay = 0.05f;
        public float MaxFireDelay = 0.15f;

        /// <summary>
        /// Script responds to each shot fired by delaying the barrel effect
        /// </summary>
        public override void OnFire()
        {
            // Each shot schedules its own Invoke by method name, so bursts overlap and renaming
            // FireBarrel breaks it.
            Invoke("FireBarrel", UnityEngine.Random.Range(MinFireDelay, MaxFireDelay));
        }


        /// <summary>
        /// delayed shot fired here
        /// </summary>
        private void FireBarrel()
        {
            // Runs the plain barrel effect once the random delay has passed.
            base.OnFire();
        }
    }
}
