/*
 * Tests the shop screen, where skins are items addressed by index under Items: buying, selecting,
 * greying the buy button when money is short, quest progress, trying a skin after an ad, the VIP
 * popup, and store purchases whose outcome is set with AnswerPaidForTest.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Items are addressed by appending the index to this path.
    /// </summary>
    const string Items = "UI/shop/itemList/Viewport/Content/item";

    void OpenShop()
    {
        Click("UI/menu/btn_shop");
        Wait(0.6f);
        Assert.True(Shown("shop"));
    }

    [Fact]
    public void ShopAnimatesBuysSelectsAndGreysBuyWhenShort()
    {
        ObscuredPrefs.SetInt("money", 2500);
        Build();
        OpenShop();
        var preview = Get<Image>("UI/shop/img_selectedSkin");
        string frame = preview.sprite.name;
        // The preview frame changes within 0.25 s.
        Wait(0.25f);
        Assert.NotEqual(frame, preview.sprite.name);

        Click(Items + "1");
        Assert.Equal("Boxer", Text("UI/shop/name/txt"));
        // Buying also selects the skin and puts it on the player.
        Click("UI/shop/btn_buy");
        Assert.True(Data.skinArr[1]);
        Assert.Equal(500, (int)Data.money);
        Assert.Equal(1, (int)Data.selectedSkin);
        Assert.Equal(1, Player.anim.curCharNum);
        Assert.True(Active(Items + "1/img_select") && !Active(Items + "1/img_lock") && !Active(Items + "0/img_select"));

        // With 500 left, skin 2 cannot be bought: the button is disabled, grey, and a host click
        // reports it as not clickable.
        Click(Items + "2");
        Assert.False(Get<Button>("UI/shop/btn_buy").enabled);
        Assert.Equal(Color.grey, Get<Image>("UI/shop/btn_buy").color);
        Assert.False(host.Click("UI/shop/btn_buy"));

        Click(Items + "0");
        // The select button hides once the shown skin is the selected one.
        Click("UI/shop/btn_select");
        Assert.Equal(0, (int)Data.selectedSkin);
        Assert.False(Active("UI/shop/btn_select"));

        Click("UI/shop/btn_exit");
        Wait(0.6f);
        Assert.False(Shown("shop"));
        Assert.True(Shown("menu"));
    }

    [Fact]
    public void QuestSkinShowsProgressAndVipSkinOpensVipPopup()
    {
        // Four wins against skin 6's goal of ten give "4 / 10" and a slider at 0.4; quest skins
        // offer try instead of buy.
        ObscuredPrefs.SetInt("totalWin", 4);
        Build();
        OpenShop();
        Click(Items + "6");
        Assert.Equal("win 10 times", Text("UI/shop/quest/txt_quest"));
        Assert.Equal("4 / 10", Text("UI/shop/quest/txt_progress"));
        Assert.Equal(0.4f, Get<Slider>("UI/shop/quest/Slider").value, 3);
        Assert.True(Active("UI/shop/btn_try") && !Active("UI/shop/btn_buy"));

        // Skin 12 opens the VIP popup.
        Click(Items + "12");
        Assert.True(Active("UI/popup/vip"));
        Assert.False(Active("UI/shop/btn_select"));
    }

    [Fact]
    public void TryPlaysAdThenRoundWithThatSkinAndSelectedSkinIsBackAfter()
    {
        Build();
        OpenShop();
        Click(Items + "3");
        // Trying logs a rewarded video and starts a round with skin 3; after restart the player is
        // back on skin 0 and skin 3 is still locked.
        Click("UI/shop/btn_try");
        Assert.Contains("ad: rewardedVideo", log.ToString());
        Wait(4.5f);
        Assert.True(GameManager.Instance.isPlaying);
        Assert.Equal(3, Player.anim.curCharNum);
        // Only the first ten characters are compared.
        Assert.Equal("skin3_move", Player.GetComponent<SpriteRenderer>().sprite.name.Substring(0, 10));

        Click("UI/inGame/btn_stop");
        Wait(1.1f);
        Click("UI/result/btn_restart");
        Wait(0.5f);
        Assert.Equal(0, Player.anim.curCharNum);
        Assert.False(Data.skinArr[3]);
    }

    [Fact]
    public void PurchasesUnlockNothingWhileStoreAnswersUnpaid()
    {
        Build();
        // While the store answers unpaid, neither purchase changes anything and the VIP popup just
        // closes.
        Click("UI/menu/btn_noAds");
        Assert.False(AdsManager.Instance.isNoAds);
        Assert.True(Active("UI/menu/btn_noAds"));
        Wait(0.6f);

        Click("UI/menu/btn_vip");
        Assert.True(Active("UI/popup/vip"));
        Click("UI/popup/vip/btn_buy");
        Assert.False(Active("UI/popup/vip"));
        Assert.False(Data.isVIP);
        Assert.False(Active("UI/menu/img_vip"));
        Assert.True(Active("UI/menu/btn_vip"));
    }

    [Fact]
    public void PaidPurchasesHideNoAdsShowVipMarkAndDoubleRewards()
    {
        Build();
        // The store is switched to paid after Build, before the purchases.
        Services.Store.AnswerPaidForTest(true);
        Click("UI/menu/btn_noAds");
        Assert.True(AdsManager.Instance.isNoAds);
        Assert.False(Active("UI/menu/btn_noAds"));
        Wait(0.6f);
        Click("UI/menu/btn_vip");
        Click("UI/popup/vip/btn_buy");
        Assert.True(Data.isVIP);
        Assert.True(Active("UI/menu/img_vip"));
        Assert.False(Active("UI/menu/btn_vip"));

        Wait(0.6f);
        StartRound();
        foreach (var rival in Rivals[..4]) PushOff(rival);
        Click("UI/inGame/btn_stop");
        // VIP doubles the row 4 payout from 40 to 80.
        Assert.Equal("+ 80", Text("UI/result/rank/row4/txt_money"));
        Assert.Equal(80, (int)Data.money);
        Wait(3.1f);
        Assert.False(Active("UI/result/btn_noAds"));
    }
}
