/*
 * Drives the Animator's "speed" float from how far the object moved since the last physics step.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class WalkingAnimationController : MonoBehaviour
{
    private Animator _animator;
    Vector2 lastPosition;
    int speedHash = Animator.StringToHash("speed");

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        lastPosition = transform.position;
    }

    private void FixedUpdate()
    {
        float dist = ((Vector2)transform.position - lastPosition).magnitude;
        // Steps under 0.02 units count as standing still, which keeps tiny jitter from starting
        // the walk animation.
        if (dist > 0.02f)
        {
            // Inside FixedUpdate, deltaTime is the fixed step. A 0.05 step over 0.02 seconds gives
            // a speed of 2.5.
            float speed = Mathf.Abs(dist) / Time.deltaTime;
            _animator.SetFloat(speedHash, speed);
        }
        else
        {
            _animator.SetFloat(speedHash, 0);
        } 
        lastPosition = transform.position;
    }
}
