using UnityEngine;

namespace TELDATRA
{
    /// <summary>
    /// base gunbarrel basic shot script
    /// for custom effects like combat effect shoot the gun
    /// </summary>
    public class GunBarrel : MonoBehaviour
    {

        private void Awake()
        {
           
        }


        /// <summary>
        /// Subclasses override this; GunBarrelDelayedFire calls it after a delay.
        /// </summary>
        public virtual void OnFire()
        {
           
        }
    }
}
