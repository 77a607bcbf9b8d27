/*
 * Tests a round from the start button to the result screen and back, using timed waits to step
 * through fade, loading, ready and go. Rivals moved off the floe by PushOff count as fallen and
 * raise the player's place, which decides money, level changes, ad bonus buttons and
 * interstitials. Ad calls are counted from console lines that GameTest redirects into log.
 */
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    /// <summary>
    /// The first line of the CSV is a header; every other line is a name rivals may get.
    /// </summary>
    static readonly string[] ids = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "userIdData.csv")).Skip(1).ToArray();

    [Fact]
    public void StartButtonFadesSpawnsNamedRivalsThenReadyGoAndFloeShrinks()
    {
        Build();
        Click("UI/menu/btn_start");
        // The fade shows at once; 0.7 s later the game canvas is up with only part of the field
        // loaded.
        Assert.True(Active("UI/popup/img_fade"));
        Wait(0.7f);
        Assert.True(Shown("inGame") && !Shown("menu"));
        // One digit from 2 to 9 means some, but not all, of the ten are loaded at 0.7 s.
        Assert.Matches(@"^[2-9] / 10$", Text("UI/inGame/txt_playerNum"));
        Assert.Contains(Text("UI/inGame/txt_loadPlayerName1"), ids);
        Assert.True(Player.gameObject.activeSelf);

        // At 2.5 s all ten are in and "ready" shows, but play starts only after 4.5 s in total,
        // the same wait StartRound uses.
        Wait(1.8f);
        Assert.Equal("10 / 10", Text("UI/inGame/txt_playerNum"));
        Assert.True(Active("UI/inGame/img_ready"));
        Assert.False(GameManager.Instance.isPlaying);
        Assert.Equal(9, Rivals.Length);
        Assert.All(Rivals, r => Assert.Contains(r.GetUserName(), ids));

        Wait(2f);
        Assert.True(GameManager.Instance.isPlaying);
        Assert.True(Active("UI/inGame/img_go"));
        var ice = scene.Find("GameManager/Map/iceMap");
        float scale = ice.localScale.x;
        Wait(1f);
        Assert.True(ice.localScale.x < scale);
    }

    [Fact]
    public void StopButtonEndsRoundAtOnceWithPlayerRanked()
    {
        ObscuredPrefs.SetInt("playerLevel", 5);
        Build();
        StartRound();
        Click("UI/inGame/btn_stop");

        Assert.True(Shown("result"));
        Assert.False(GameManager.Instance.isPlaying);
        Assert.True(Player.isDead);
        Assert.Empty(Rivals);
        Assert.Equal("Player", Text("UI/result/rank/row0/name/txt_name"));
        // Stopping at once leaves the player at place 0, so level 5 drops to 4, which is shown as
        // "Plankton 5".
        Assert.Equal(4, (int)Data.playerLevel);
        Assert.Equal("Plankton 5", Text("UI/result/rank/row0/txt_level"));
        Assert.Equal(1, (int)Data.totalPlay);
        Wait(1.1f);
        Assert.True(Active("UI/result/btn_restart"));
        // With no rival fallen no ad bonus button appears.
        Assert.False(Active("UI/result/btn_ads2") || Active("UI/result/btn_ads3") || Active("UI/result/btn_ads5"));
    }

    [Fact]
    public void AdBonusPaysItsMultipleWithPlusOnMenu()
    {
        Build();
        StartRound();
        // Four fallen rivals put the player in row 4, which pays 40.
        foreach (var rival in Rivals.Take(4)) PushOff(rival);
        Click("UI/inGame/btn_stop");
        Assert.Equal("+ 40", Text("UI/result/rank/row4/txt_money"));
        Assert.Equal(40, (int)Data.money);

        Wait(1.1f);
        // Exactly one bonus button shows, named after adsRewardMultiple; with multiple 3, money
        // goes from 40 to 40 + 120 = 160 and the menu shows "+ 120".
        string bonus = new[] { "btn_ads2", "btn_ads3", "btn_ads5" }.Single(b => Active("UI/result/" + b));
        int multiple = GameManager.Instance.adsRewardMultiple;
        Assert.Equal("btn_ads" + multiple, bonus);
        Click("UI/result/" + bonus);

        Assert.Equal(40 + 40 * multiple, (int)Data.money);
        Assert.True(Shown("menu"));
        Assert.True(Active("UI/menu/txt_addReward"));
        Assert.Equal("+ " + 40 * multiple, Text("UI/menu/txt_addReward/txt"));
        Assert.False(Player.isDead);
    }

    /// <summary>
    /// Counts console lines that read exactly "ad: video".
    /// </summary>
    int Interstitials { get { return log.ToString().Split('\n').Count(l => l.Trim() == "ad: video"); } }

    /// <summary>
    /// The fallen count sets the player's place; 3.1 s is enough for the restart button to show.
    /// </summary>
    void PlayToRestart(int fallen)
    {
        StartRound();
        foreach (var rival in Rivals.Take(fallen)) PushOff(rival);
        Click("UI/inGame/btn_stop");
        Wait(3.1f);
        Click("UI/result/btn_restart");
        Wait(0.5f);
        Assert.True(Shown("menu"));
    }

    [Fact]
    public void RestartShowsInterstitialOnlyForHighPlaceUnlessAdsBoughtOff()
    {
        Build();
        // A place reached with no fallen rival shows no interstitial, three fallen show one; after
        // no-ads is bought, the same place adds none, so the count stays 1.
        PlayToRestart(0);
        Assert.Equal(0, Interstitials);
        PlayToRestart(3);
        Assert.Equal(1, Interstitials);

        Services.Store.AnswerPaidForTest(true);
        Click("UI/menu/btn_noAds");
        Wait(0.6f);
        PlayToRestart(3);
        Assert.Equal(1, Interstitials);
    }

    [Fact]
    public void LevelStepsDownForLowPlacesUpForHighOnesWithinZeroAndTopTitle()
    {
        Build();
        var game = GameManager.Instance;
        // Each tuple is (place, starting level, expected level): place 2 drops 10 to 9, place 5
        // keeps 10 and place 7 raises 10 to 11, while level 0 cannot go lower and 98 cannot go
        // higher.
        foreach (var (place, level, expected) in new[] { (0, 0, 0), (2, 10, 9), (5, 10, 10), (7, 10, 11), (9, 98, 98) })
        {
            game.playerRanking = place;
            Data.playerLevel = level;
            game.CheckResult();
            Assert.Equal(expected, (int)Data.playerLevel);
        }
        // The two clamped cases change nothing, so each counter is 1 and the best level is 11.
        Assert.Equal(1, (int)Data.totallevelDown);
        Assert.Equal(1, (int)Data.totallevelUp);
        Assert.Equal(11, (int)Data.bestLevel);
        Assert.Equal("Shark 9", GameData.GetLevelString(98));
    }

    [Fact]
    public void QuestSkinWhoseGoalIsMetUnlocksWithPopup()
    {
        // 100 kills meet skin 8's goal, while skin 6's goal of ten wins stays unmet.
        ObscuredPrefs.SetInt("totalKill", 100);
        Build();
        StartRound();
        Click("UI/inGame/btn_stop");

        Assert.True(Data.skinArr[8]);
        Assert.False(Data.skinArr[6]);
        Assert.True(Active("UI/popup/newSkin"));
        Assert.Equal("skin8_move0", Get<Image>("UI/popup/newSkin/img_skin").sprite.name);
        // The new-skin popup closes by itself within 2.1 s.
        Wait(2.1f);
        Assert.False(Active("UI/popup/newSkin"));
    }

    [Fact]
    public void NameLabelsFollowFightersAndClearWhenTheyGo()
    {
        Build();
        StartRound();
        var rival = Rivals[0];
        // Finds, among the ten labels, the single one following this rival.
        var label = Enumerable.Range(0, 10).Select(i => Get<ObjectNameUI>("UI/inGame/playersInfo/name" + i)).Single(l => l.target == rival.transform);
        Assert.Equal(rival.GetUserName(), label.GetComponent<Text>().text);

        rival.transform.position = new Vector3(1f, -1.5f, 0);
        Wait(0.2f);
        var screen = Camera.main.WorldToScreenPoint(rival.transform.position);
        Assert.Equal(screen.x, label.transform.position.x, 3);
        // After moving, the label sits at the rival's screen x and 80 pixels lower.
        Assert.Equal(screen.y - 80f, label.transform.position.y, 3);

        Click("UI/inGame/btn_stop");
        Wait(0.1f);
        // Stopping the round hides the label and clears its text.
        Assert.False(label.gameObject.activeSelf);
        Assert.Equal("", label.GetComponent<Text>().text);
    }
}
