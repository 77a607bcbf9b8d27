/*
 * Swings a fighter's Weapon child. Attack starts a coroutine that plays the attack animation and
 * enables the box collider on Weapon's first child. It then turns Weapon until its local z angle
 * reaches 180, then resets the rotation and disables the collider.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A rival's swing, as PlayerCtrl swings: the blade is on while the weapon turns to 180 degrees.
/// </summary>
public class AutoAttack : MonoBehaviour
{
    public bool isAttacking = false;

    Transform weapon;
    CustomAnim anim;

    void Awake()
    {
        weapon = transform.Find("Weapon");
        anim = GetComponent<CustomAnim>();
    }

    public void Attack()
    {
        StartCoroutine(Swing());
    }

    IEnumerator Swing()
    {
        isAttacking = true;
        anim.Play(eAnimState.attack, true);
        weapon.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

        Vector3 swingVector = Vector3.zero;
        // At 900 degrees a second and 1/60 s frames, each step is 15 degrees, so the swing takes
        // twelve frames.
        while (weapon.localEulerAngles.z < 180)
        {
            swingVector.z = 900f * Time.deltaTime;
            weapon.Rotate(swingVector);
            yield return null;
        }
        weapon.localRotation = Quaternion.identity;
        weapon.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        isAttacking = false;
    }
}
