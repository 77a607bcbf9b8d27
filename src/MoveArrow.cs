/*
 * Puts the arrow on its target and applies the given rotation; SetTarget must be called first.
 */
using UnityEngine;

public class MoveArrow : MonoBehaviour
{
    Transform target;

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    public void RotateArrow(Quaternion _angle)
    {
        transform.position = target.position;
        transform.rotation = _angle;
    }
}
