/*
 * Holds one computer-controlled fighter's health, sounds, power meter, kill count and growth, and
 * handles its death. The power meter rises on hits taken, on attack sounds and slowly over time.
 * At 1 it shows a two-stage effect, and GetPowerAttack spends it for a threefold multiplier.
 * OnDead gives the last attacker a kill and growth, reports to GameManager and the spawner, and
 * shrinks the object before destroying it. StopForWin and OnDeadNoEffect end the fighter's round
 * in other ways.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EnemyCtrl : MonoBehaviour
{
    /// <summary>
    /// OnHit subtracts damage from this field directly, so it holds the remaining health rather
    /// than a fixed maximum.
    /// </summary>
    public float MaxHealth = 10f;
    public AudioClip[] OnHitSounds;
    public AudioClip[] OnAttackSounds;
    public AudioClip swingSounds;
    public AudioClip plungeSound;
    public GameObject[] OnDeadAnimation;
    public GameObject[] OnDeadSprites;

    private EnemySpawner spawner;
    private AudioSource _audioSource;

    public bool isDead = false;
    


    public CustomAnim anim;

    [HideInInspector]
    public Transform lastAttackPlayer;

    private GameObject deadAnim;

    private UserData userData = new UserData();

    public float powerValue = 0;

    private Transform powerFullEffect;
    private Transform powerIdleEffect;
    private bool onPower = false;
    // Use this for initialization
    void Awake()
    {
        if (OnDeadSprites == null || OnDeadSprites.Length == 0)
        {
            Debug.LogError("Please set sprites to be shown when zombie dies");
        }

        GameObject spawnerObj = GameObject.FindGameObjectWithTag("Spawner");
        if (spawnerObj)
        {
            spawner = spawnerObj.GetComponent<EnemySpawner>();
        }

        _audioSource = transform.GetComponent<AudioSource>();
        anim = transform.GetComponent<CustomAnim>();

        powerFullEffect = transform.Find("powerFullEffect");
        powerIdleEffect = transform.Find("powerIdleEffect");

        // Both power effects start hidden; the children powerFullEffect and powerIdleEffect must
        // exist, or Find returns null and these lines throw.
        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(false);
    }

    void Start()
    {
        UIManager.Instance.SetOtherPlayersData(userData.username, transform);
        userData.kills = 0;

        // The integer Random.Range excludes its upper bound, giving 0-24.
        anim.SetSpriteData(Random.Range(0, DataManager.SKIN_NUM));

        onPower = false;
        powerValue = 0;
    }


    void PlayHitSound()
    {
        _audioSource.PlayOneShot(OnHitSounds[Random.Range(0, OnHitSounds.Length)]);
    }

    public void PlayAttackSound()
    {
        // Each attack adds 0.05, so about 20 attacks fill an empty meter; the cap and effect below
        // also run when the meter was already full.
        if (powerValue < 1f)
        {
            powerValue += 0.05f;
        }

        if (powerValue >= 1)
        {
            powerValue = 1f;
            ShowPowerEffect();
        }

        _audioSource.PlayOneShot(OnAttackSounds[Random.Range(0, OnAttackSounds.Length)]);
    }

    public void PlaySwingSound()
    {
        _audioSource.PlayOneShot(swingSounds);
    }

    public void PlayPlungSound()
    {
        _audioSource.PlayOneShot(plungeSound);
    }

    public void SetUserData(string _username, int _level)
    {
        userData.username = _username;
        userData.level = _level;
    }

    /// <summary>
    /// Adds power the same way as PlayAttackSound, remembers who struck, and subtracts the damage;
    /// it does not call OnDead itself.
    /// </summary>
    public void OnHit(float damageAmount, Transform _player)
    {
        if (powerValue < 1f)
        {
            powerValue += 0.05f;
        }

        if (powerValue >= 1)
        {
            powerValue = 1f;
            ShowPowerEffect();
        }

        lastAttackPlayer = _player;

        PlayHitSound();
        MaxHealth -= damageAmount;

        anim.Play(eAnimState.hit, true);
    }

    void Update()
    {
        // The passive gain of 0.05 per second fills an empty meter in about 20 s without any
        // fighting.
        powerValue += 0.05f * Time.deltaTime;

        if (powerValue >= 1f)
        {
            powerValue = 1f;
            ShowPowerEffect();
        }
    }

    public void OnDead()
    {
        isDead = true;

        UsePower();

        GetComponent<CircleCollider2D>().enabled = false;

        // Picks a death variant at random. Index 0 plays the dead animation with true and destroys
        // the object after 1.5 s; index 1 plays it with false and destroys after 0.5 s.
        int dropIndex = Random.Range(0, OnDeadAnimation.Length);


        if (OnDeadAnimation[0])
        {
            if (dropIndex == 0)
            {
                anim.Play(eAnimState.dead, true);
            }
            else if (dropIndex == 1)
            {
                anim.Play(eAnimState.dead, false);
            }
            deadAnim = Instantiate(OnDeadAnimation[dropIndex], transform.position, Quaternion.identity);

            PlayPlungSound();
        }

        if (lastAttackPlayer != null)
        {
            // The growth given to the killer scales with this fighter's kills: 5 kills gives 4,
            // and 0 to 2 kills give 1. Each unit adds 0.1 to the killer's x and y scale.
            int sizeValue = userData.kills > 2 ? userData.kills - 1 : 1;

            if (lastAttackPlayer.GetComponent<EnemyCtrl>())
            {
                lastAttackPlayer.GetComponent<EnemyCtrl>().PlusKillCount(sizeValue);                
            }
            else if (lastAttackPlayer.GetComponent<PlayerCtrl>())
            {
                lastAttackPlayer.GetComponent<PlayerCtrl>().PlusKillCount(sizeValue);
            }
        }

        GameManager.Instance.AddRank(userData);

        spawner.EnemyRemoved(gameObject);

        // Cuts the speed to a tenth and stops spin, so the body drifts briefly while ScaleDown
        // shrinks it by 0.1 per second on each axis.
        GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity * 0.1f;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
        StartCoroutine(ScaleDown());

        if (dropIndex == 0)
        {
            Destroy(gameObject, 1.5f);
        }
        else if(dropIndex == 1)
        {
            Destroy(gameObject, 0.5f);
        }

        // If the player has already died, this death brings up the rank result screen.
        if (GameManager.Instance.player.isDead)
        {
            UIManager.Instance.ShowResultRankAndPlayerDead();
        }
    }

    public void StopForWin()
    {
        // Halts ScaleDown and any other coroutine and freezes the body; the rank is recorded as on
        // death, but nothing is destroyed.
        StopAllCoroutines();

        GameManager.Instance.AddRank(userData);

        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Rigidbody2D>().angularVelocity = 0;
    }

    public IEnumerator ScaleDown()
    {
        float growFactor = 0.1f;
        while (transform.localScale.x > 0)
        {
            transform.localScale -= new Vector3(1f, 1f, 1f) * Time.deltaTime * growFactor;
            yield return null;
        }
    }

    /// <summary>
    /// Removes the fighter at once. It deletes any death animation left by an earlier OnDead,
    /// reports through EnemyRemovedAfterOver instead of EnemyRemoved, and destroys the object
    /// immediately.
    /// </summary>
    public void OnDeadNoEffect()
    {
        if (deadAnim != null)
        {
            Destroy(deadAnim);
        }

        isDead = true;
        spawner.EnemyRemovedAfterOver(gameObject);
        Destroy(gameObject);        
    }

    /// <summary>
    /// Any touch by an Enemy- or Player-tagged body makes that body the one credited if this
    /// fighter dies, even without a hit; touches are ignored once it is dead.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (isDead)
        {
            return;
        }

        if (coll.gameObject.CompareTag("Enemy"))
        {
            lastAttackPlayer = coll.transform;
        }
        else if (coll.gameObject.CompareTag("Player"))
        {
            lastAttackPlayer = coll.transform;
        }

    }

    public string GetUserName()
    {
        return userData.username;
    }

    public void PlusKillCount(int _sizeValue = 1)
    {
        // The kill count always rises by one; only the growth uses the size value.
        userData.kills = userData.kills + 1;
        SizeUp(_sizeValue);
    }


    public void SizeUp(int _sizeValue = 1)
    {
        // Grows x and y by 0.1 per unit and leaves z unchanged; a size value of 3 adds 0.3.
        transform.localScale += new Vector3(0.1f * _sizeValue, 0.1f * _sizeValue, 0);
    }


    /// <summary>
    /// powerValue
    /// </summary>
    public float GetPowerAttack()
    {
        // A full meter is spent for a 3x multiplier and reset through UsePower; otherwise the
        // multiplier is 1.
        if (powerValue >= 1)
        {
            UsePower();
            return 3;
        }
        return 1;
    }

    public void ShowPowerEffect()
    {
        // While onPower is set, repeated calls at full power do nothing until UsePower clears it,
        // so the effect starts once per fill.
        if(onPower) { return; }

        onPower = true;
        powerFullEffect.gameObject.SetActive(true);
        // Restarts the animation state from normalized time 0; after 0.42 s the burst is swapped
        // for the idle loop.
        powerFullEffect.GetComponent<Animator>().Play("powerFullEffect",-1 , 0);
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
        // Cancelling the pending swap stops the idle effect from reappearing after the meter has
        // been spent.
        CancelInvoke("HideFullAndShowIdleEffect");

        powerFullEffect.gameObject.SetActive(false);
        powerIdleEffect.gameObject.SetActive(false);
    }
}
