/*
 * Tracks objects that enter and leave a 2D trigger and steers the parent EnemyMovement toward
 * them. Entering objects join targetList and may replace the current target. At random intervals
 * of up to 0.2 s, Update sends the position of the nearest listed object to
 * EnemyMovement.SetNewTarget. It skips this when there is no target or the state is runAway.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetectEnemy : MonoBehaviour
{
    private EnemyMovement movement;
    private List<Transform> targetList = new List<Transform>();
    public Transform target;
    private float timer = 0;
    private float delayedTime = 0.2f;

    public eMoveState state;


    // Start is called before the first frame update
    void Start()
    {        
        movement = transform.GetComponentInParent<EnemyMovement>();
        state = eMoveState.attack;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        AddTarget(other.transform);
    }

	void OnTriggerExit2D(Collider2D other)
    {
        // Only drops the list entry and leaves target and the movement goal as they are;
        // RemoveTarget, by contrast, also picks a replacement or resets roaming.
        targetList.Remove(other.transform);
    }

	public void AddTarget(Transform _target)
    {
        targetList.Add(_target);

        // The first arrival becomes the target directly. Each later arrival has a 20% chance of
        // switching the target to a random list entry, which may be the current one.
        if (target == null)
        {
            target = targetList[0];
        }
        else
        {
            //랜덤하게 target 변경
            if (Random.Range(0f, 1f) < 0.2f)
            {
                target = targetList[Random.Range(0, targetList.Count)];
            }
        }
    }

    public void RemoveTarget(Transform _target)
    {
        targetList.Remove(_target);

        // When the list is empty, the target is cleared and the movement picks a new roaming
        // point; otherwise a random remaining entry becomes the target.
        if (targetList.Count == 0)
        {
            target = null;
            movement.FindNewTargetPos();
        }
        else
        {
            target = targetList[Random.Range(0, targetList.Count)];
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (timer > delayedTime)
        {
            timer = 0;

            // A new random delay after each check spreads the checks over irregular frames.
            delayedTime = Random.Range(0f, 0.2f);

            if (target == null)
                return;

            if (state == eMoveState.runAway)
                return;

            //설정된 시간마다 최근 적 추적
            movement.SetNewTarget(GetClosestEnemy());
        }
    }

    /// <summary>
    /// Picks attack with 90% chance and normal otherwise, then schedules itself again after 0.5 to
    /// 2 s; the CancelInvoke in OnDestroy ends the loop.
    /// </summary>
    void AutoSelectState()
    {
        float num = Random.Range(0f, 1f);
        if(num < 0.9)
            state = eMoveState.attack;
        else
            state = eMoveState.normal;

        Invoke("AutoSelectState", Random.Range(0.5f, 2f));
    }

    void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// 타겟 리스트에서 최근에 있는 타겟의 위치 리턴
    /// </summary>
    Vector3 GetClosestEnemy()
    {
        if (targetList.Count == 0)
        {
            return Vector3.zero;
        }
        // Compares squared XY distances against a starting bound of 5, so only targets closer than
        // about 2.24 units can win. If none is that close, index stays 0 and the first entry's
        // position is returned. For example, targets 1 and 3 units away give 1 and 9, so the first
        // one is chosen.
        float minDistance = 5f;
        float distance;
        int index = 0;
        Vector3 toTarget;        
        for (int i = 0; i < targetList.Count; ++i)
        {
            if (targetList[i] != null)
            {                
                toTarget = targetList[i].position - transform.position;
                distance = toTarget.x * toTarget.x + toTarget.y * toTarget.y;

                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = i;
                }
            }

        }
        if (targetList[index] != null)
        {            
            return targetList[index].position;
        }
        return Vector3.zero;
    }
}
