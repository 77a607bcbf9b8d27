using UnityEngine;

/// <summary>
/// The player's kills in the current round.
/// </summary>
public class KillCount : MonoBehaviour
{
    int killed = 0;

    public void ResetKilled()
    {
        killed = 0;
    }

    public void EnemyKilled()
    {
        killed++;
    }

    public int GetKillCount()
    {
        return killed;
    }
}
