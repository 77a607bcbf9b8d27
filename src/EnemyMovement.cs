/*
 * Moves an enemy with physics forces toward targetPos, which is either a roaming point near the
 * world origin or an enemy position set by DetectEnemy. The roaming radius starts at 3.5 and
 * shrinks by decreasValue every frame. While the game is playing, Update turns and pushes the
 * enemy toward the target unless AutoAttack is attacking. It starts an attack when the enemy is
 * close enough. It picks a new roaming point once the enemy arrives with no detected target.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class EnemyMovement : MonoBehaviour
{
    public float MoveSpeed;
    public Vector2 targetPos = Vector2.zero;
    
    private EnemyCtrl enemyCtrl;
    private Rigidbody2D body;
    private DetectEnemy detectEnemy;
    private AutoAttack autoAttack;

    private float timer;
    private float attackTime;
    private float scaleValue = 0;
    public float decreasValue = 0.0005f;

    private float startScaleValue = 3.5f;
    private float MaxSpeed = 3f;


    void Awake()
    {
        enemyCtrl = GetComponent<EnemyCtrl>();
        body = transform.GetComponent<Rigidbody2D>();
        detectEnemy = transform.GetComponentInChildren<DetectEnemy>();
        autoAttack = transform.GetComponent<AutoAttack>();
    }

    // Use this for initialization
    void Start()
    {
        SpawnComplete();
    }

    public void SpawnComplete()
    {
        scaleValue = startScaleValue;
        FindNewTargetPos();
    }

    public void FindNewTargetPos()
    {
        // The point lies within scaleValue of the world origin, not of the enemy, so roaming
        // closes in on the centre as the radius shrinks.
        targetPos = Random.insideUnitCircle * scaleValue;
    }

    public void SetNewTarget(Vector2 _newTargetPos)
    {
        targetPos = _newTargetPos;
    }

    // Update is called once per frame.
    void Update()
    {
        if (enemyCtrl.isDead)
        {
            return;
        }

        // The shrink is per frame, not per second: at 0.0005 the radius falls from 3.5 to 0 in
        // 7000 frames, about 117 s at 60 fps.
        scaleValue = Mathf.Max(scaleValue - decreasValue, 0);
        timer += Time.deltaTime;

        if (GameManager.Instance.isPlaying)
        {
            var toTargetVector = (targetPos - (Vector2)transform.position);
            var targetDistance = toTargetVector.magnitude;
            Vector2 toTargetVectorNormalized = toTargetVector.normalized;
            float rotateSpeed = 4f;
            // Gives full force when the target is a unit or more away and less when it is closer;
            // a target 0.4 units away gives 40%.
            Vector2 movePos = Vector2.ClampMagnitude(toTargetVector, 1);

            //회전값을 목표로 이동방향을 바라볼 수 있게
            float angle = Mathf.Atan2(toTargetVectorNormalized.y, toTargetVectorNormalized.x) * Mathf.Rad2Deg;

            

            if (!autoAttack.isAttacking)
            {
                //타겟방향 바라보기                
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, angle), rotateSpeed * Time.deltaTime);

                //월드 방향으로 나아가기. (로컬 방향일 때 큰 무기는 옆으로 밀리는 현상)
                if (body.velocity.magnitude < MaxSpeed)
                {
                    body.AddForce(movePos * MoveSpeed * Time.deltaTime * 30);
                }
            }


            // attackTime starts at 0, so the first attack can come as soon as the enemy is within
            // 1 unit; each attack then draws a new wait of 0.3 to 2 s.
            if (!autoAttack.isAttacking && targetDistance < 1 && timer > attackTime)
            {
                attackTime = Random.Range(0.3f, 2f);
                timer = 0;
                autoAttack.Attack();
            }

            if (targetDistance < 0.5f && detectEnemy.target == null)
            {
                //방향설정
                FindNewTargetPos();
            }


            // A hard cap of 5 applies on top of the speed-3 limit on adding force.
            body.velocity = Vector3.ClampMagnitude(body.velocity, 5f);
        }
    }
}
