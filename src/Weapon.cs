using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour
{
    Transform parentsObject;
    int skinNum;
    eHitEffect effectNum;
    PlayerCtrl playerCtrl;
    EnemyCtrl enemyCtrl;
    bool isPlayer;
    float attackMultiple = 1f;

    //==============================
    void Awake()
    {
        // The owner is two levels up; an owner tagged Player must carry PlayerCtrl, and any other
        // owner must carry EnemyCtrl.
        parentsObject = this.transform.parent.parent;
        isPlayer = parentsObject.CompareTag("Player");
        if (isPlayer)
        {
            playerCtrl = parentsObject.GetComponent<PlayerCtrl>();
        }
        else
        {
            enemyCtrl = parentsObject.GetComponent<EnemyCtrl>();
        }
    }
    //==============================
    // 상대를 때렸을 때의 메서드
    void OnTriggerEnter2D(Collider2D other)
    {
        // 적과 충돌했을 때
        if (other.CompareTag("Enemy"))
        {
            // 상대가 이미 쓰러진 상태라면 리턴
            if (other.GetComponent<EnemyCtrl>().isDead)
            {
                // A downed target gets no sound, force or effect.
                return;
            }
            // Sound and power multiplier come from whichever controller owns this weapon, so
            // attackMultiple only holds the latest hit's value.
            if (isPlayer)
            {
                playerCtrl.PlayAttackSound();
                attackMultiple = playerCtrl.GetPowerAttack();
            }
            else
            {
                enemyCtrl.PlayAttackSound();
                attackMultiple = enemyCtrl.GetPowerAttack();
            }
            // 피격한 플레이어의 OnHit메서드 호출
            other.GetComponent<EnemyCtrl>().OnHit(0, this.transform.parent.parent);
            // 피격한 플레이어에게 비틀거리게 하기 위한 되튕기는 힘 값
            other.GetComponent<Rigidbody2D>().AddForce(parentsObject.right * 1.2f * attackMultiple, ForceMode2D.Impulse);
            // 피격 이펙트 인스턴트화
            GameManager.Instance.effect.ShowHitEffect(other.transform.position, GetHitEffect());
        }
        // 플레이어와 충돌했을 때
        else if (other.CompareTag("Player"))
        {
            // 상대가 이미 쓰러진 상태라면 리턴
            if (other.GetComponent<PlayerCtrl>().isDead)
            {
                return;
            }
            // Players are pushed with 1 instead of 1.2; with a multiplier of 2 the impulse is 2
            // along the owner's right, against 2.4 for enemies and objects.
            if (isPlayer)
            {
                playerCtrl.PlayAttackSound();
                attackMultiple = playerCtrl.GetPowerAttack();
            }
            else
            {
                enemyCtrl.PlayAttackSound();
                attackMultiple = enemyCtrl.GetPowerAttack();
            }
            // 피격한 플레이어의 OnHit메서드 호출
            other.GetComponent<PlayerCtrl>().OnHit(0, this.transform.parent.parent);
            // 피격한 플레이어에게 비틀거리게 하기 위한 되튕기는 힘 값
            other.GetComponent<Rigidbody2D>().AddForce(parentsObject.right * 1f * attackMultiple, ForceMode2D.Impulse);
            // 피격 이펙트 인스턴트화
            GameManager.Instance.effect.ShowHitEffect(other.transform.position, GetHitEffect());
        }
        else if (other.CompareTag("OnObject"))
        {
            // 상대가 이미 쓰러진 상태라면 리턴
            if (other.GetComponent<OnObjectCtrl>().isDead)
            {
                return;
            }
            // Objects are pushed and show the effect but get no OnHit call.
            if (isPlayer)
            {
                playerCtrl.PlayAttackSound();
                attackMultiple = playerCtrl.GetPowerAttack();
            }
            else
            {
                enemyCtrl.PlayAttackSound();
                attackMultiple = enemyCtrl.GetPowerAttack();
            }
            // 피격한 플레이어에게 비틀거리게 하기 위한 되튕기는 힘 값
            other.GetComponent<Rigidbody2D>().AddForce(parentsObject.right * 1.2f * attackMultiple, ForceMode2D.Impulse);
            // 피격 이펙트 인스턴트화
            GameManager.Instance.effect.ShowHitEffect(other.transform.position, GetHitEffect());
        }
    }

    //=====================================
    // 때렸을 때의 Hit이펙트 넘버 Get 메서드
    public eHitEffect GetHitEffect()
    {
        // The owner's current character number picks the effect, and any number not listed below
        // gets the basic one.
        skinNum = 0;
        if (isPlayer)
        {
            skinNum = playerCtrl.anim.curCharNum;
        }
        else
        {
            skinNum = enemyCtrl.anim.curCharNum;
        }
        // 상위권 술사 스킨을 사용중이면
        if (skinNum == 12)
        {
            return eHitEffect.parade;
        }
        // 새해북극곰스킨을 사용중이면
        else if(skinNum == 22)
        {
            // 눈꽃 타격이펙트
            return eHitEffect.polarBear;
        }
        // 스컬 스킨을 사용중이면
        else if (skinNum == 23)
        {
            return eHitEffect.skul;
        }
        else
        {
            // 평타시 타격이펙트
            return eHitEffect.basic;
        }
    }
}
