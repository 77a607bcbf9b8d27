/*
 * Empty component whose attributes make Unity add EnemyCtrl and EnemyMovement alongside it.
 */
using UnityEngine;

namespace TELDATRA
{
    [RequireComponent(typeof(EnemyCtrl))]
    [RequireComponent(typeof(EnemyMovement))]
    public class DamageAnimationController : MonoBehaviour
    {
    }
}
