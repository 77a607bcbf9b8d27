/*
 * Drives the player character: Update attacks on button release and, during play, adds travelled
 * distance and fills a power gauge that landed attacks and hits also feed. Attack restarts the
 * Swing coroutine, which spins the weapon with its hitbox enabled until a half turn is done. At a
 * full gauge ShowPowerEffect arms a one-shot triple-strength attack that GetPowerAttack spends
 * through UsePower. OnDead and StopForWin submit the kill count to the ranking, and Init or Spawn
 * restore scale, counters and velocity for the next round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{
    public float MoveSpeed = 2.5f;
    public AudioClip[] OnHitSounds;
    //敵に当たった時の音
    public AudioClip[] OnAttackSounds;
    //即死亡した時の音
    public AudioClip plungeSound;
    public AudioClip swingSounds;
    //死亡時のアニメを入れる
    public GameObject[] OnDeadAnimation;
    //死亡時のスプライトを入れる
    public GameObject[] OnDeadSprites;
    public bool isDead;
    public KillCount killCount;
    private AudioSource _audioSource;

    //武器
    private Transform weapon;
    //剣を振るコルーチン
    private Coroutine swingCoroutine;
    public CustomAnim anim;
    /// <summary>
    /// Awake overwrites this with the starting X scale, which ResetSize then applies to both X and
    /// Y.
    /// </summary>
    private float defaultSize = 0.4f;

    [HideInInspector]
    public Transform lastAttackPlayer;
    private string lastAttackPlayerName;
    private Camera mainCamera;
    private Vector2 lastPos;
    public void Awake()
    {
        weapon = transform.Find("Weapon");
        anim = GetComponent<CustomAnim>();
        mainCamera = Camera.main;
        _audioSource = GetComponent<AudioSource>();
        defaultSize = transform.localScale.x;

        // Both effect children must exist under this object; they start hidden and only the power
        // methods show them.
        powerFullEffect = transform.Find("powerFullEffect");
        powerIdleEffect = transform.Find("powerIdleEffect");
        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(false);
    }
    public void Start()
    {
        anim.SetSpriteData(DataManager.Instance.selectedSkin);
    }
    void Update()
    {
        if (isDead) return;

        // Attacks respond to the button release even when GameManager reports no play in progress;
        // only the distance and power updates below are gated.
        if (Input.GetButtonUp("Fire1"))
        {
            Attack();
        }

        if (!GameManager.Instance.isPlaying) return;

        // Init and Spawn reset lastPos, so the jump to the spawn point is not counted as travelled
        // distance.
        DataManager.Instance.totalDistance += Vector2.Distance(transform.position, lastPos);
        lastPos = transform.position;

        // At 0.05 per second the gauge fills on its own in 20 seconds; landed attacks and hits add
        // 0.05 each on top.
        powerValue += 0.05f * Time.deltaTime;
        
        if (powerValue > 1)
        {
            powerValue = 1;
            ShowPowerEffect();
        }
        UIManager.Instance.SetPowerSlider();
    }
    public void Init()
    {
        // Drops any pending Deactive from a previous death and any pending
        // HideFullAndShowIdleEffect so neither fires after the restart.
        CancelInvoke();
        // ResetSize also stops every coroutine, including an unfinished swing or camera zoom.
        ResetSize();
        killCount.ResetKilled();
        transform.position = Vector2.zero;
        lastPos = transform.position;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        isDead = false;
        anim.Play(eAnimState.move, true);
        gameObject.SetActive(true);

        onPower = false;
        powerValue = 0;
        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(false);
    }
    public void Spawn()
    {
        ResetSize();
        killCount.ResetKilled();
        // Unlike Init, Spawn leaves pending Invoke calls and the power state as they are.
        transform.position = GameManager.Instance.enemySpawner.GetRandomPointForPlayer();
        lastPos = transform.position;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        isDead = false;

        gameObject.SetActive(true);
    }
    //死亡
    public void OnDead()
    {
        // Clears power first so a charged attack does not carry over and its effects are hidden.
        UsePower();

        StopAllCoroutines();
        isDead = true;
        // The integer Range excludes its maximum, so deadNum is a valid index; 0 and 1 choose
        // different dead animation modes and deactivation delays.
        int deadNum = UnityEngine.Random.Range(0, OnDeadAnimation.Length);
        if (OnDeadAnimation[0])
        {
            if (deadNum == 0)
            {
                anim.Play(eAnimState.dead, true);

            }else if(deadNum == 1)
            {
                anim.Play(eAnimState.dead, false);
            }
            PlayPlungSound();
            Instantiate(OnDeadAnimation[deadNum], transform.position, Quaternion.identity);
        }

        UserData _data = new UserData();
        _data.username = DataManager.Instance.playerName;
        _data.level = DataManager.Instance.playerLevel;
        _data.kills = killCount.GetKillCount();

        GameManager.Instance.AddRank(_data);

        // Stores the index of the last ranking entry as the player's place.
        GameManager.Instance.playerRanking = GameManager.Instance.ranking.Count - 1;

        if(deadNum == 0)
        {
            Invoke("Deactive", 3);
        }else if(deadNum == 1)
        {
            Invoke("Deactive", 0.5f);
        }

        StopSwing();

        GameManager.Instance.GameOverPlayerDead();
        // Keeps 20% of the current velocity so the body drifts briefly instead of stopping at
        // once.
        GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity * 0.2f;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
    }
    public void Deactive()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Submits the same ranking data as OnDead but leaves isDead false and stops all motion.
    /// </summary>
    public void StopForWin()
    {
        StopAllCoroutines();
        UserData _data = new UserData();
        _data.username = DataManager.Instance.playerName;
        _data.level = DataManager.Instance.playerLevel;
        _data.kills = killCount.GetKillCount();

        GameManager.Instance.AddRank(_data);

        StopSwing();
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
    }
    //攻撃（剣を振る）
    public void Attack()
    {
        // Stopping first returns the weapon to its rest angle, so each press restarts the swing
        // from zero and two swings never run at once.
        StopSwing();
        swingCoroutine = StartCoroutine(Swing());
    }
    IEnumerator Swing()
    {
        anim.Play(eAnimState.attack, true);
        weapon.GetChild(0).GetComponent<BoxCollider2D>().enabled = true;

        Vector3 swingVector = Vector3.zero;
        // At 900 degrees per second the half turn takes about 0.2 seconds, and the hitbox stays
        // enabled for all of it.
        while (weapon.localEulerAngles.z < 180)
        {
            swingVector.z = 900f * Time.deltaTime;
            weapon.Rotate(swingVector);
            yield return null;
        }
        weapon.localRotation = Quaternion.identity;
        weapon.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
    }
    public void StopSwing()
    {
        if (swingCoroutine != null)
        {
            StopCoroutine(swingCoroutine);
        }
        // Restores the rest pose and disables the hitbox even when no swing was running.
        weapon.localRotation = Quaternion.identity;
        weapon.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
    }
    void PlayHitSound()
    {
        int index = UnityEngine.Random.Range(0, OnHitSounds.Length);
        _audioSource.PlayOneShot(OnHitSounds[index]);
    }
    //攻撃したときの音
    public void PlayAttackSound()
    {
        // Each landed attack adds 0.05, so 20 of them fill an empty gauge; the check at 1 then
        // clamps it and arms the power effect.
        if(powerValue < 1)
        {
            powerValue += 0.05f;
        }

        if (powerValue >= 1)
        {
            powerValue = 1;
            ShowPowerEffect();
        }

        DataManager.Instance.totalHit++;
        int index = UnityEngine.Random.Range(0, OnAttackSounds.Length);
        _audioSource.PlayOneShot(OnAttackSounds[index]);
    }
    //即死亡の音
    public void PlayPlungSound()
    {
        _audioSource.PlayOneShot(plungeSound);
    }
    public void PlaySwingSound()
    {
        _audioSource.PlayOneShot(swingSounds);
    }
    public void OnHit(float damageAmount, Transform _player)
    {
        if (powerValue < 1)
        {
            powerValue += 0.05f;
        }

        if (powerValue >= 1)
        {
            powerValue = 1;
            ShowPowerEffect();
        }

        DataManager.Instance.totalHitByEnemy++;

        // The EnemyCtrl component on the attacker is required here, as in OnCollisionEnter2D, to
        // read its name.
        lastAttackPlayer = _player;
        lastAttackPlayerName = lastAttackPlayer.GetComponent<EnemyCtrl>().GetUserName();

        PlayHitSound();
        anim.Play(eAnimState.hit, true);
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isDead) return;
        if (coll.gameObject.CompareTag("Enemy"))
        {
            lastAttackPlayer = coll.transform;
            lastAttackPlayerName = lastAttackPlayer.GetComponent<EnemyCtrl>().GetUserName();
        }
    }
    public void PlusKillCount(int _sizeValue = 1)
    {
        DataManager.Instance.totalKill++;
        killCount.EnemyKilled();
        SizeUp(_sizeValue);
    }
    public void SizeUp(int _sizeValue = 1)
    {
        // Returns early because a coroutine cannot be started on an inactive object.
        if (gameObject.activeSelf == false) return;
        // Each size unit adds 0.1 to X and Y; for example PlusKillCount(2) turns a 0.4 scale into
        // 0.6.
        transform.localScale += new Vector3(0.1f * _sizeValue, 0.1f * _sizeValue, 0);
        StartCoroutine(DoSizeUpCamera());
    }
    public void ResetSize()
    {
        transform.localScale = new Vector3(defaultSize, defaultSize, 1);
        StopAllCoroutines();
    }
    IEnumerator DoSizeUpCamera()
    {
        // Twenty steps of 0.01 widen the orthographic camera by 0.2 per size-up, spread over at
        // least 0.2 seconds.
        for (int i = 0; i < 20; i++)
        {
            mainCamera.orthographicSize += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        yield return null;
    }

    [HideInInspector]
    public float powerValue;
    Transform powerFullEffect; 
    Transform powerIdleEffect;
    bool onPower;
    public float GetPowerAttack()
    {
        if(onPower)
        {
            UsePower();
            // A charged attack deals triple strength and is spent at once; otherwise the
            // multiplier is 1.
            return 3;
        }
        return 1;
    }
    public void ShowPowerEffect()
    {
        // Update and the hit handlers call this every time the gauge is at 1, so the guard plays
        // the burst only once per charge.
        if (onPower) return;
        onPower = true;
        powerFullEffect.gameObject.SetActive(true);
        powerFullEffect.GetComponent<Animator>().Play("powerFullEffect", -1, 0);
        // After 0.42 seconds the burst gives way to the idle effect; UsePower cancels this if the
        // power is spent first.
        Invoke("HideFullAndShowIdleEffect", 0.42f);
    }

    public void HideFullAndShowIdleEffect()
    {
        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(true);
    }

    public void UsePower()
    {
        onPower = false;
        powerValue = 0;
        CancelInvoke("HideFullAndShowIdleEffect");
        UIManager.Instance.SetPowerSlider();

        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(false);
    }
}
