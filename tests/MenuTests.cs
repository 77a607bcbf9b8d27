/*
 * Tests the start menu by writing saved values through ObscuredPrefs before Build, driving the UI
 * with host clicks, typed text and key presses, then reading back texts, canvas visibility, audio
 * sources and DataManager fields. The base constructor clears prefs for each test, so every value
 * a test relies on is set inside it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartLoadsSavedDataIntoMenuAndTopBarAndStartsMusic()
    {
        // These values must be written before Build so the scene starts from them.
        ObscuredPrefs.SetInt("money", 350);
        ObscuredPrefs.SetString("playerName", "Pingu");
        Build();

        Assert.True(Shown("menu") && Shown("top"));
        Assert.Equal("350", Text("UI/top/money/txt"));
        // No level is saved here, so level 0 is shown as "Plankton 1".
        Assert.Equal("Plankton 1", Text("UI/top/level/txt"));
        var label = Get<ObjectNameUI>("UI/inGame/playersInfo/name0");
        Assert.Equal("Pingu", Text("UI/inGame/playersInfo/name0"));
        Assert.Same(Player.transform, label.target);
        // The label is placed under the player's screen point, not on it.
        Assert.True(label.transform.position.y < Camera.main.WorldToScreenPoint(Player.transform.position).y);
        // Music plays because sound is on when nothing was saved.
        Assert.True(Get<AudioSource>("SoundManager/bgm").isPlaying);
    }

    [Fact]
    public void MusicStaysOffWhenSoundWasSavedOff()
    {
        ObscuredPrefs.SetBool("soundOn", false);
        Build();
        Assert.False(Get<AudioSource>("SoundManager/bgm").isPlaying);
    }

    [Fact]
    public void RenameSetsNameAndLabel()
    {
        Build();
        // Typing the name also plays the "click" sound. Only label 0 is active, because no rivals
        // exist on the menu.
        host.Type("UI/menu/playerNameInput", "Waddles");

        Assert.Equal("Waddles", (string)Data.playerName);
        Assert.Equal("Waddles", Text("UI/inGame/playersInfo/name0"));
        Assert.False(Active("UI/inGame/playersInfo/name1"));
        Assert.Equal("click", Get<AudioSource>("SoundManager/fx").lastOneShot.name);
    }

    [Fact]
    public void SoundButtonMutesAndUnmutesAndSwapsIcon()
    {
        Build();
        // The UIManager is looked up only to compare the icon against its two sound sprites.
        var ui = Object.FindObjectOfType(typeof(UIManager)) as UIManager;
        // Each click toggles sound: off sets volume 0, stops bgm and shows soundOffSpr, and the
        // second click undoes all three.
        Click("UI/menu/btn_sound");
        Assert.False(Data.soundOn);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Get<AudioSource>("SoundManager/bgm").isPlaying);
        Assert.Same(ui.soundOffSpr, Get<Image>("UI/menu/btn_sound").sprite);

        Click("UI/menu/btn_sound");
        Assert.True(Data.soundOn);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Get<AudioSource>("SoundManager/bgm").isPlaying);
        Assert.Same(ui.soundOnSpr, Get<Image>("UI/menu/btn_sound").sprite);
    }

    [Fact]
    public void StatsScreenShowsTotals()
    {
        ObscuredPrefs.SetInt("totalPlay", 12);
        ObscuredPrefs.SetInt("totalWin", 3);
        ObscuredPrefs.SetInt("bestLevel", 20);
        // 12.34 is shown as "12.3m", one decimal, and best level 20 as "Sardine 3".
        ObscuredPrefs.SetFloat("totalDistance", 12.34f);
        Build();
        Click("UI/menu/btn_stat");
        // The 0.6 s waits give the screen time to open or close before its canvas is checked.
        Wait(0.6f);

        Assert.True(Shown("stat"));
        Assert.Equal("12", Text("UI/stat/right/totalPlay"));
        Assert.Equal("3", Text("UI/stat/right/totalWin"));
        Assert.Equal("Sardine 3", Text("UI/stat/right/bestLevel"));
        Assert.Equal("12.3m", Text("UI/stat/right/totalDistance"));

        Click("UI/stat/btn_exit");
        Wait(0.6f);
        Assert.False(Shown("stat"));
    }

    [Fact]
    public void BackKeyClosesShopAndStatsAndQuitsFromMenu()
    {
        Build();
        Click("UI/menu/btn_shop");
        Wait(0.6f);
        // Escape first closes whichever of shop or stat is open; only on the bare menu does it
        // request quitting, so the order of these steps matters.
        host.Key(KeyCode.Escape);
        Assert.False(Shown("shop"));
        Assert.False(Application.quitRequested);

        Click("UI/menu/btn_stat");
        Wait(0.6f);
        host.Key(KeyCode.Escape);
        Assert.False(Shown("stat"));
        Assert.False(Application.quitRequested);

        host.Key(KeyCode.Escape);
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackKeyIsIgnoredDuringRound()
    {
        Build();
        StartRound();
        host.Key(KeyCode.Escape);
        Assert.False(Application.quitRequested);
        Assert.True(Shown("inGame"));
    }

    [Fact]
    public void StartButtonIgnoresSecondClickWithinLock()
    {
        Build();
        Click("UI/menu/btn_start");
        Click("UI/menu/btn_start");
        Wait(4.5f);
        Assert.Equal(9, Rivals.Length);
    }
}
