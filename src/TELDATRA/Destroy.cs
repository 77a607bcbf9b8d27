/*
 * Destroys the GameObject this component is attached to whenever Execute is called.
 */
using UnityEngine;

namespace TELDATRA
{
    public class Destroy : MonoBehaviour
    {
        public void Execute()
        {
            Destroy(gameObject);
        }
    }
}
