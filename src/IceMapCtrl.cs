using UnityEngine;

/// <summary>
/// The floe's edge: sits beside iceMap's trigger collider, and whatever leaves it falls into the sea.
/// </summary>
public class IceMapCtrl : MonoBehaviour
{
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
        {
            EnemyCtrl enemy = other.GetComponent<EnemyCtrl>();
            if (!enemy.isDead)
                enemy.OnDead();
        }
        else if (other.CompareTag("Player"))
        {
            PlayerCtrl player = other.GetComponent<PlayerCtrl>();
            if (!player.isDead)
                player.OnDead();
        }
        else if (other.CompareTag("OnObject"))
        {
            OnObjectCtrl obj = other.GetComponent<OnObjectCtrl>();
            if (!obj.isDead)
                obj.RemoveObj();
        }
    }
}
