/*
 * Runs a round's opening and tracks its enemies. StartSpawn creates enemies one at a time while
 * animating a list of loading names, then shows the ready and go texts and calls
 * GameManager.GameStart. Each enemy takes a free child spawn point, a random name and a level
 * drawn from a range set by the player's level, and is added to enemyList. EnemyRemoved compares
 * deaths with the spawned count to end the round, and ResetSpawnPoints must run before a new round
 * so the points are free again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject Enemy;
    public float SpawnTime = 0.8f;
    public int MaxEnemiesOnScreen = 10;

    /// <summary>
    /// Live enemies; both removal methods take entries out, and GameManager reads Count and element
    /// 0 to find a last survivor.
    /// </summary>
    public List<GameObject> enemyList = new List<GameObject>();
    public int deathEnemyCount;
    /// <summary>
    /// Number spawned this round, capped at MaxEnemiesOnScreen; EnemyRemoved compares
    /// deathEnemyCount against it.
    /// </summary>
    int currentEnemyCount;
    /// <summary>
    /// Name from the previous spawn, passed with the new one to the loading UI.
    /// </summary>
    string previousName = string.Empty;

    public IEnumerator StartSpawn()
    {
        deathEnemyCount = 0;
        float elapsedTime = 0.2f;
        float timer = 0f;

        previousName = string.Empty;
        UIManager.Instance.ShowLoadPlayerUI();
        for (int i = 0; i < MaxEnemiesOnScreen; i++)
        {
            SpawnEnemy();

            timer = 0f;
            Vector2 newPos0 = new Vector2(0f, 175f);
            Vector2 newPos1 = new Vector2(0f, 50f);
            UIManager.Instance.MoveLoadName0(newPos0, 1f);
            UIManager.Instance.MoveLoadName1(newPos1, 0f);

            // Each spawn animates for 0.2 s of frames. At timer 0.1 the ratio is 0.5, so the names
            // sit at y 242.5 and 117.5 and both second arguments are 0.5. Ten spawns take about 2
            // s.
            while (timer < elapsedTime)
            {
                timer += Time.deltaTime;

                newPos0 = new Vector2(0f, 175f + 135f * (timer / elapsedTime));
                newPos1 = new Vector2(0f, 50f + 135f * (timer / elapsedTime));

                UIManager.Instance.MoveLoadName0(newPos0, 1f - (timer / elapsedTime));
                UIManager.Instance.MoveLoadName1(newPos1, (timer / elapsedTime));

                yield return null;
            }
        }
        UIManager.Instance.HideLoadPlayerUI();
        // Only the ready text is awaited; the go text runs alongside GameStart.
        yield return StartCoroutine(UIManager.Instance.ShowReadyText());

        StartCoroutine(UIManager.Instance.ShowGoText());
        GameManager.Instance.GameStart();
    }
    public void StopSpawnAndRemoveAll()
    {
        CancelInvoke();
        RemoveEnemyAll();
    }
    public void StopSpawn()
    {
        CancelInvoke();
    }

    void RemoveEnemyAll()
    {
        int count = enemyList.Count;
        // The count is read first and index 0 is used on every pass, so this depends on
        // OnDeadNoEffect removing that enemy from enemyList before the next pass.
        for (int i = 0; i < count; i++)
        {
            enemyList[0].GetComponent<EnemyCtrl>().OnDeadNoEffect();
        }
        currentEnemyCount = 0;
    }
    public void EnemyRemoved(GameObject obj)
    {
        enemyList.Remove(obj);
        deathEnemyCount++;
        // With the player already dead, the one enemy left is the winner.
        if (GameManager.Instance.player.isDead && enemyList.Count == 1)
        {
            GameManager.Instance.GameOverEnemyWin();
        }
        // With 10 spawned, the tenth removal ends the round as a player win.
        if (deathEnemyCount >= currentEnemyCount)
        {
            GameManager.Instance.GameOverWin();
        }
    }
    public void EnemyRemovedAfterOver(GameObject obj)
    {
        // Same bookkeeping without the end checks, for removals after the result is decided.
        enemyList.Remove(obj);
        deathEnemyCount++;
    }

    void SpawnEnemy()
    {
        if (currentEnemyCount >= MaxEnemiesOnScreen)
            return;

        currentEnemyCount++;
        Vector2 spawnPos = GetSpawnPoint();
        GameObject enemy = Instantiate(Enemy, spawnPos, Quaternion.identity);
        enemy.transform.Rotate(0f, 0f, Random.Range(0f, 360f));

        string username = DataManager.Instance.GetComponent<UserNameData>().GetRandomUserName();
        //level 은 플레이어 레벨에 따라 달라짐
        int level = 0;
        // Below level 20 the range is 0–29. Below 73 it runs from 0 up to playerLevel+9, so level
        // 40 gives 0–49. Otherwise it is 0 to MAX_LEVEL-1, because integer Random.Range excludes
        // its upper bound.
        if (DataManager.Instance.playerLevel < 20)
        {
            level = Random.Range(0, 30);
        }
        else if (DataManager.Instance.playerLevel < 73)
        {
            level = Random.Range(0, DataManager.Instance.playerLevel + 10);
        }
        else
        {
            level = Random.Range(0, DataManager.MAX_LEVEL);
        }

        enemy.GetComponent<EnemyCtrl>().SetUserData(username, level);
        enemyList.Add(enemy);
        // currentEnemyCount is already incremented here, so the first enemy passes 2.
        UIManager.Instance.SetLoadPlayerNumAndName(currentEnemyCount + 1, previousName, username);
        previousName = username;
    }
    public void ResetSpawnPoints()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    public Vector2 GetSpawnPoint()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // The first inactive child is activated and used, so each point serves once until
            // ResetSpawnPoints.
            if (!transform.GetChild(i).gameObject.activeSelf)
            {
                transform.GetChild(i).gameObject.SetActive(true);
                return transform.GetChild(i).position;
            }
        }
        return GetRandomPointForPlayer();
    }
    public Vector2 GetRandomPointForPlayer()
    {
        // Needs at least MaxEnemiesOnScreen children, and the point picked may already be taken.
        int num = Random.Range(0, MaxEnemiesOnScreen);
        transform.GetChild(num).gameObject.SetActive(true);
        return transform.GetChild(num).position;
    }
}
