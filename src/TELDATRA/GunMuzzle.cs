using UnityEngine;

namespace TELDATRA
{
    /// <summary>
    /// script for flash at each gun shot event
    /// the object starts disabled and is enabled for the flash effect
    /// </summary>
    [RequireComponent(typeof(Animator))] //need to be attached to Gameojbect with attached script and Animator with
    // animation
    public class GunMuzzle : GunComponent
    {

        private Animator animator;
        public float FlashAnimationSpeed = 1.0f;

        /// <summary>
        /// sets the flash animation speed and disables the object from start,
        /// on drop disables it again
        /// </summary>
        private void Awake()
        {
            animator = GetComponent<Animator>();
            // Speed is read once in Awake, so later changes to FlashAnimationSpeed have no effect.
            animator.speed = FlashAnimationSpeed;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Pickup leaves the flash hidden; it shows only when enabled for a shot.
        /// </summary>
        public override void OnPickup()
        {

        }

        public override void OnDrop()
        {
            this.gameObject.SetActive(false);
        }
    }
}
