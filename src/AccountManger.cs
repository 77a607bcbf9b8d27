/*
 * Buys the store's "noads" and "vip" items. Each callback returns at once unless the store reports
 * the item as paid. A paid no-ads purchase sets AdsManager.isNoAds and hides the no-ads button; a
 * paid VIP purchase sets DataManager.isVIP and shows the VIP UI. Instance finds the scene's
 * component on first use and caches it.
 */
using UnityEngine;
using Services;

/// <summary>
/// Purchases through the store: no-ads and VIP unlock only when the store answers paid.
/// </summary>
public class AccountManger : MonoBehaviour
{
    private static AccountManger _instance = null;
    public static AccountManger Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AccountManger)) as AccountManger;
            }
            return _instance;
        }
    }

    public void Purchase()
    {
        Store.Purchase("noads", (bool _paid) =>
        {
            if (!_paid)
                return;
            AdsManager.Instance.isNoAds = true;
            UIManager.Instance.SetActiveNoAdsBtn(false);
        });
    }

    public void PurchaseVIP()
    {
        Store.Purchase("vip", (bool _paid) =>
        {
            if (!_paid)
                return;
            DataManager.Instance.isVIP = true;
            UIManager.Instance.SetActiveVIPUI(true);
        });
    }
}
