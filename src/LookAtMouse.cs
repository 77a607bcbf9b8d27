/*
 * Steers and pushes a 2D rigidbody with a drag gesture that acts like a floating joystick. Awake
 * caches the Rigidbody2D, the PlayerCtrl on this object and a MoveArrow found under the parent,
 * and gives the arrow this transform as its target. Each frame, unless the player is dead, Update
 * runs the mouse version. MoveTouch holds the same steps for the first touch, but without the
 * arrow, the playing check or the velocity cap. Both methods share the drag anchor, the current
 * point and the touchStart flag.
 */
using UnityEngine;

public class LookAtMouse : MonoBehaviour
{
    /// <summary>
    /// Force is only added while speed is below MaxSpeed. maxDist caps the drag length in screen
    /// pixels, and minDist is a dead zone under which nothing turns or moves.
    /// </summary>
    private float MoveSpeed = 2.3f;
    private float MaxSpeed = 3;
    float maxDist = 100;
    float minDist = 10;
    private Rigidbody2D body;
    private bool touchStart = false;
    private Vector2 pointA;
    private Vector2 pointB;

    private MoveArrow arrow;
    PlayerCtrl playerCtrl;

    public void Awake()
    {
        Screen.SetResolution(720, 1280, false);
        body = transform.GetComponent<Rigidbody2D>();
        arrow = transform.parent.GetComponentInChildren<MoveArrow>();
        arrow.SetTarget(transform);
        playerCtrl = GetComponent<PlayerCtrl>();
    }


    private void Update()
    {
        if (playerCtrl.isDead) return;
        EditorTouchV();
    }


    public void MoveTouch()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                pointA = touch.position;
            }
            if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                touchStart = true;
                pointB = touch.position;
            }
            else
            {
                touchStart = false;
            }

            if (touchStart)
            {
                Vector2 offset = pointB - pointA;
                float distance = offset.magnitude;
                if (distance > maxDist)
                {
                    // This drags the anchor behind the pointer so the offset never exceeds
                    // maxDist. For example, with the anchor at (0,0) and the pointer at (150,0),
                    // the anchor moves 50 to (50,0), leaving an offset of (100,0).
                    pointA = pointA + offset.normalized * (distance - maxDist);
                }

                // The offset is measured again because the anchor may have just moved.
                offset = pointB - pointA;
                distance = offset.magnitude;

                Vector3 normalized = offset / distance;
                if (distance > minDist)
                {
                    float h = Mathf.Atan2(normalized.y, normalized.x);
                    float interpolation = 7;
                    Vector2 direction = Vector2.ClampMagnitude(offset, 1);
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, h * Mathf.Rad2Deg), interpolation * Time.deltaTime);

                    if (body.velocity.magnitude < MaxSpeed)
                    {
                        body.AddForce(direction * MoveSpeed * Time.deltaTime * 30);
                    }
                }
            }
        }
    }

    public void EditorTouchV()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pointA = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            touchStart = true;
            pointB = Input.mousePosition;
        }
        else
        {
            touchStart = false;
        }

        if (touchStart)
        {
            Vector2 offset = pointB - pointA;
            float distance = offset.magnitude;
            if (distance > maxDist)
            {
                // This does the same anchor pull as the touch path. A drag of 150 pixels moves the
                // anchor by 50, so the offset stays at 100.
                pointA = pointA + offset.normalized * (distance - maxDist);
            }

            offset = pointB - pointA;
            distance = offset.magnitude;

            Vector3 normalized = offset.normalized;
            if (distance > minDist)
            {
                float h = Mathf.Atan2(normalized.y, normalized.x);
                float interpolation = 8;
                // Because distance is over minDist, clamping to 1 yields a unit vector, so the
                // push strength does not depend on drag length.
                Vector2 direction = Vector2.ClampMagnitude(offset, 1);

                arrow.RotateArrow(Quaternion.Euler(0, 0, h * Mathf.Rad2Deg));
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, h * Mathf.Rad2Deg), interpolation * Time.deltaTime);
                // Before play starts, the body and the arrow still turn, but no force is applied.
                if (!GameManager.Instance.isPlaying)
                    return;
                if (body.velocity.magnitude < MaxSpeed)
                {
                    body.AddForce(direction * MoveSpeed * Time.deltaTime * 30);
                }
                // AddForce stops at MaxSpeed 3, but collisions or other forces can push speed
                // higher, so velocity is hard-capped at 5.
                body.velocity = Vector3.ClampMagnitude(body.velocity, 5);
            }
        }
    }
}
