/*
 * Gun component that only holds a knockback force value. Its pickup and drop handlers do nothing.
 */
using UnityEngine;

namespace TELDATRA
{
    public class GunStock : GunComponent
    {

        public float KnockBackForce = 50.0f;


        public override void OnPickup()
        {
            
        }

        public override void OnDrop()
        {
            
        }

    }
}
