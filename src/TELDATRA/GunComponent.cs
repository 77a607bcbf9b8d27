using UnityEngine;

namespace TELDATRA
{
    /// <summary>
    /// base class for all specific gun script we can create based on effect shootings etc
    /// </summary>
    public abstract class GunComponent : MonoBehaviour
    {

        /// <summary>
        /// called when player grabs the gun
        /// </summary>
        public abstract void OnPickup();
        /// <summary>
        /// called when player drops the gun
        /// </summary>
        public abstract void OnDrop();
    }
}
