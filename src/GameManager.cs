/*
 * Central round controller reached through a lazy singleton. It finds the player, spawner, map and
 * effect children by name and drives each round in order. GamePlayerLoad starts spawning, the
 * spawner calls GameStart, and one of the GameOver methods settles the result, rewards and stats.
 * GoMain returns to the lobby. isSpawning blocks a second load while enemies are still being
 * created, and isPlaying marks a live round.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance = null;

    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Looked up once on first access and cached after that.
                _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }
            return _instance;
        }
    }

    public PlayerCtrl player;
    public EnemySpawner enemySpawner;
    public EffectMaker effect;
    public bool isPlaying = false;
    public bool isSpawning = false;
    public int playerRanking;
    public List<UserData> ranking = new List<UserData>();
    public readonly int playerMaxNum = 10;
    public MapCtrl map;
    public int adsRewardMultiple = 1;
    public bool isTry = false;

    Camera mainCam;
    float lobbyCamSize = 3.0f;
    float defaultCamSize = 5.0f;

    private void Awake()
    {
        // Requires child objects named Player, Spawners, Map and Effect.
        player = transform.Find("Player").GetComponent<PlayerCtrl>();
        enemySpawner = transform.Find("Spawners").GetComponent<EnemySpawner>();
        map = transform.Find("Map").GetComponent<MapCtrl>();
        effect = transform.Find("Effect").GetComponent<EffectMaker>();
        mainCam = Camera.main;
        mainCam.orthographicSize = lobbyCamSize;
    }

    private void Start()
    {
        GameInit();
        // GameInit sets the play camera size, so the lobby size is applied again afterwards.
        mainCam.orthographicSize = lobbyCamSize;
    }
    public void GameInit()
    {
        playerRanking = 0;
        ResetCamSize();
        enemySpawner.ResetSpawnPoints();
        ranking.Clear();
        UIManager.Instance.SetLevelUI();
        map.ResetMap();
        UIManager.Instance.SetPowerSlider();
    }

    public void GamePlayerLoad()
    {
        // isTry is set before the guard, so even an ignored call updates it.
        isTry = false;
        if (isSpawning)
            return;

        isSpawning = true;
        GameInit();
        player.Spawn();
        UIManager.Instance.ShowUI(eGameState.ingame);

        StartCoroutine(enemySpawner.StartSpawn());
    }
    public void GamePlayerLoadTry()
    {
        // Marks a trial round so that GoMain restores the selected skin.
        isTry = true;
        if (isSpawning)
            return;
        isSpawning = true;
        GameInit();
        player.Spawn();
        UIManager.Instance.ShowUI(eGameState.ingame);

        StartCoroutine(enemySpawner.StartSpawn());
    }

    public void GameStart()
    {
        if (isPlaying)
            return;

        // Clears the spawn lock that was set in GamePlayerLoad.
        isSpawning = false;
        isPlaying = true;
        map.StartScaleDown();
    }
    public void GameOver()
    {
        Debug.Log("Over");
        isPlaying = false;

        player.OnDead();
        enemySpawner.StopSpawnAndRemoveAll();
        UIManager.Instance.SetLevelUI();
        map.StopScaleDown();
    }
    public void GameOverWin()
    {
        isPlaying = false;

        player.StopForWin();
        enemySpawner.StopSpawnAndRemoveAll();
        // The player's rank is the last index in ranking.
        playerRanking = ranking.Count - 1;
        CheckResult();
        CheckSkinQuest();
        GiveReward(1);
        UIManager.Instance.SetLevelUI();
        DataManager.Instance.totalPlay++;
        DataManager.Instance.totalWin++;
        map.StopScaleDown();
        UIManager.Instance.ShowResultEffect(true);
        UIManager.Instance.ShowUI(eGameState.result);
    }
    public void GameOverPlayerDead()
    {
        enemySpawner.StopSpawn();
        CheckResult();
        CheckSkinQuest();
        GiveReward(1);
        DataManager.Instance.totalPlay++;
        UIManager.Instance.SetLevelUI();

        UIManager.Instance.ShowResultEffect(false);
        UIManager.Instance.ShowUI(eGameState.result);
        // If exactly one enemy is left, the round also ends as an enemy win.
        if (enemySpawner.enemyList.Count == 1)
        {
            GameOverEnemyWin();
            return;
        }
    }
    public void GameOverEnemyWin()
    {
        // Relies on exactly one enemy remaining in enemyList.
        enemySpawner.enemyList[0].GetComponent<EnemyCtrl>().StopForWin();
        isPlaying = false;
        map.StopScaleDown();
        UIManager.Instance.ShowResultRankAndPlayerDead();
    }

    public int GetRandomAdsRewardMultiple()
    {
        float p = Random.Range(0f, 1f);

        // The chances are 50% for 2, 35% for 3 and 15% for 5. Float Random.Range can return 1, and
        // the last branch covers that value.
        if (p < 0.5f)
        {
            adsRewardMultiple = 2;
        }
        else if (p < 0.85f)
        {
            adsRewardMultiple = 3;
        }
        else if (p <= 1f)
        {
            adsRewardMultiple = 5;
        }
        return adsRewardMultiple;
    }
    public void CheckResult()
    {
        // A higher playerRanking counts as better here: 0–2 loses a level (floored at 0), and 7
        // and above gains one (capped at MAX_LEVEL), updating bestLevel.
        if (playerRanking <= 2)
        {
            if (DataManager.Instance.playerLevel > 0)
            {
                DataManager.Instance.playerLevel--;
                DataManager.Instance.totallevelDown++;
            }
        }
        else if (playerRanking >= 7)
        {
            if (DataManager.Instance.playerLevel < DataManager.MAX_LEVEL)
            {
                if(playerRanking == 0)
                {
                    if (DataManager.Instance.playerLevel + 2 < DataManager.MAX_LEVEL)
                    {
                        DataManager.Instance.playerLevel += 2;
                        DataManager.Instance.totallevelUp += 2;
                    }
                    else
                    {
                        DataManager.Instance.playerLevel++;
                        DataManager.Instance.totallevelUp++;
                    }
                }
                else
                {
                    DataManager.Instance.playerLevel++;
                    DataManager.Instance.totallevelUp++;
                }
                if (DataManager.Instance.playerLevel > DataManager.Instance.bestLevel)
                {
                    DataManager.Instance.bestLevel = DataManager.Instance.playerLevel;
                }
            }
        }
    }
    public void CheckSkinQuest()
    {
        // SKIN_NUM is the length of GameData.skinCosts. Skins already owned are skipped, so each
        // unlock popup shows once.
        for (int i = 0; i < DataManager.SKIN_NUM; i++)
        {
            if (DataManager.Instance.skinArr[i] == true)
                continue;
            if (GameData.skinCosts[i] < 100)
            {
                // The value below 100 is passed as the quest number.
                if (DataManager.Instance.GetSkinQuestClear(GameData.skinCosts[i]) == true)
                {
                    DataManager.Instance.skinArr[i] = true;
                    UIManager.Instance.ShowPopupNewSkin(i);
                }
            }
        }
    }
    public void GiveReward(int multiple = 1)
    {
        // Each rank step and each kill is worth 10, then the total is multiplied by the given
        // factor and doubled for VIP. For example, rank 9 with 3 kills at multiple 1 gives
        // (90+30)=120, or 240 for VIP.
        DataManager.Instance.MoneyAdd((10 * playerRanking + 10 * player.killCount.GetKillCount()) * multiple * (DataManager.Instance.isVIP ? 2 : 1));
    }
    public void GiveRewardWithUI(int multiple = 1)
    {
        DataManager.Instance.MoneyAdd((10 * playerRanking + 10 * player.killCount.GetKillCount()) * multiple * (DataManager.Instance.isVIP ? 2 : 1));
        // Shows the same amount that was just added.
        UIManager.Instance.ShowAddReward((10 * playerRanking + 10 * player.killCount.GetKillCount()) * multiple * (DataManager.Instance.isVIP ? 2 : 1));
    }
    public void GoMain(bool isSoundOn = true)
    {
        if(isTry)
        {
            // Restores the selected skin after a trial round.
            Instance.player.anim.SetSpriteData(DataManager.Instance.selectedSkin);
            isTry = false;
        }
        map.StopScaleDown();
        isPlaying = false;
        enemySpawner.StopSpawnAndRemoveAll();
        GameInit();
        player.Init();
        mainCam.orthographicSize = lobbyCamSize;
        if (isSoundOn)
            SoundManager.Instance.PlayBGMRandomStart();
    }

    public void AddRank(UserData _userData)
    {
        ranking.Add(_userData);
    }
    public void ResetRank()
    {
        ranking.Clear();
    }

    public void ResetCamSize()
    {
        mainCam.orthographicSize = defaultCamSize;
    }
}
