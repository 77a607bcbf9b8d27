using UnityEngine;

namespace TELDATRA
{
    /// <summary>
    /// Script attached to a child gameobject that looks up the movement script of its parent
    /// </summary>
    public class EnableParentMovement : MonoBehaviour
    {

        private EnemyMovement movement;


        /// <summary>
        /// find the parents movement script and report when it is missing
        /// </summary>
        public void EnableMovement()
        {
            // The lookup repeats only until it succeeds; after that the cached reference is
            // reused.
            if (!movement)
            {
                // Needs a parent transform; a root object has none.
                movement = transform.parent.GetComponent<EnemyMovement>();
            }
            if (!movement)
            {
                Debug.LogError("Parent transform should have 'EnemyMovement' script");
            }
        }
    }
}
