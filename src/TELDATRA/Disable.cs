using UnityEngine;

namespace TELDATRA
{
    ///wrapper for gameobject to deactivate it on runtime
    /// we make script command based so we could edit per object using unity Inspector
    public class Disable : MonoBehaviour
    {

        public void Execute()
        {
            // Deactivating stops every script and renderer on the object.
            gameObject.SetActive(false);
        }
    }
}
