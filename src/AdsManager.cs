using UnityEngine;
using Services;

/// <summary>
/// Shows rewarded and interstitial ads with the sound off, then gives the reward.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private static AdsManager _instance = null;
    public static AdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
            }
            return _instance;
        }
    }

    public bool isNoAds = false;

    /// <summary>
    /// money pays the result's reward times adsRewardMultiple and goes back to the menu, where the
    /// "+ N" panel shows; trySkin starts a round with the skin shown in the shop.
    /// </summary>
    public void ShowRewardAds(eReward _reward)
    {
        SoundManager.Instance.SoundOffForAds();
        AdService.Show("rewardedVideo", (bool _finished) =>
        {
            SoundManager.Instance.SoundOnForAds();
            if (!_finished)
                return;

            switch (_reward)
            {
                case eReward.money:
                    GameManager.Instance.GiveRewardWithUI(GameManager.Instance.adsRewardMultiple);
                    GameManager.Instance.GoMain(DataManager.Instance.soundOn);
                    UIManager.Instance.ShowUI(eGameState.menu);
                    break;
                case eReward.trySkin:
                    UIManager.Instance.TrySkin();
                    break;
            }
        });
    }

    public void ShowInterstitial()
    {
        if (isNoAds)
            return;

        SoundManager.Instance.SoundOffForAds();
        AdService.Show("video", (bool _finished) =>
        {
            SoundManager.Instance.SoundOnForAds();
        });
    }
}
