/*
 * Tests persistence: a DataManager added to a bare GameObject loads saved values or defaults;
 * SaveObject and LoadObject round-trip a serializable object; UserNameData draws distinct names
 * from the ids CSV; and a rebuilt scene keeps name, money, skin and sound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Holds an array and a List so both kinds of collection are checked in one round trip.
    /// </summary>
    [Serializable]
    public class Progress
    {
        public int wins;
        public string[] names;
        public List<string> tags;
    }

    /// <summary>
    /// Each call makes a new DataManager that reads prefs by itself, so a second call sees what the
    /// first saved.
    /// </summary>
    static DataManager LoneDataManager()
    {
        var go = new GameObject("DataManager");
        return go.AddComponent<DataManager>();
    }

    [Fact]
    public void DataManagerSavesAndLoadsBackItsValuesWithDefaultsForMissingKeys()
    {
        var fresh = LoneDataManager();
        Assert.Equal("Player", (string)fresh.playerName);
        Assert.Equal(0, (int)fresh.money);
        Assert.True(fresh.soundOn);
        Assert.True(fresh.skinArr[0] && !fresh.skinArr[1]);
        // isData is false because nothing was saved yet; the values above come from defaults.
        Assert.False(fresh.isData("money"));

        fresh.playerName = "Pingu";
        fresh.money = 1234;
        fresh.playerLevel = 17;
        fresh.skinArr[4] = true;
        fresh.selectedSkin = 4;
        fresh.soundOn = false;
        fresh.totalKill = 9;
        fresh.totalDistance = 56.5f;
        // Only after SaveData does a new instance read these values back.
        fresh.SaveData();

        var loaded = LoneDataManager();
        Assert.Equal("Pingu", (string)loaded.playerName);
        Assert.Equal(1234, (int)loaded.money);
        Assert.Equal(17, (int)loaded.playerLevel);
        Assert.True(loaded.skinArr[4]);
        Assert.Equal(4, (int)loaded.selectedSkin);
        Assert.False(loaded.soundOn);
        Assert.Equal(9, (int)loaded.totalKill);
        Assert.Equal(56.5f, (float)loaded.totalDistance);
    }

    [Fact]
    public void SaveObjectAndLoadObjectRestoreASerializableObject()
    {
        DataManager.SaveObject("progress", new Progress { wins = 3, names = new[] { "a", "b" }, tags = new List<string> { "c" } });
        var back = DataManager.LoadObject<Progress>("progress");
        Assert.Equal(3, back.wins);
        Assert.Equal(new[] { "a", "b" }, back.names);
        Assert.Equal(new[] { "c" }, back.tags);

        // A missing key gives an object with default fields; a stored string that is not valid
        // base64 throws FormatException from LoadObject.
        Assert.Equal(0, DataManager.LoadObject<Progress>("missing").wins);
        ObscuredPrefs.SetString("broken", "not base64!");
        Assert.Throws<FormatException>(() => DataManager.LoadObject<Progress>("broken"));
    }

    [Fact]
    public void NamesFileGivesDistinctIdsThroughUserNameData()
    {
        var go = new GameObject("names");
        go.SetActive(false);
        var names = go.AddComponent<UserNameData>();
        var file = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "userIdData.csv"));
        // The text is rewritten with CRLF endings and trailing blank lines so parsing must handle
        // both. Setting idCSV while the object is inactive ensures it is in place when the object
        // is activated.
        names.idCSV = new TextAsset(file.Replace("\n", "\r\n") + "\r\n\r\n");
        go.SetActive(true);

        // Expected ids: header skipped and empty lines dropped.
        var ids = file.Split('\n').Skip(1).Where(l => l.Length > 0).ToArray();
        var ten = names.GetRandomUserName(10);
        Assert.Equal(10, ten.Distinct().Count());
        Assert.All(ten, n => Assert.Contains(n, ids));
        Assert.Contains(names.GetRandomUserName(), ids);
    }

    [Fact]
    public void GameDataPersistsAcrossARebuiltScene()
    {
        ObscuredPrefs.SetInt("money", 2500);
        Build();
        host.Type("UI/menu/playerNameInput", "Pingu");
        Click("UI/menu/btn_sound");
        Click("UI/menu/btn_shop");
        Wait(0.6f);
        Click("UI/shop/itemList/Viewport/Content/item1");
        Click("UI/shop/btn_buy");

        // Only Engine.Reset runs between the builds, so prefs written by the first scene are still
        // there.
        Engine.Reset();
        Build();
        Assert.Equal("Pingu", Text("UI/inGame/playersInfo/name0"));
        // Skin 1 costs 2000, leaving 500 of 2500.
        Assert.Equal("500", Text("UI/top/money/txt"));
        Assert.True(Data.skinArr[1]);
        Assert.False(Data.soundOn);
        Assert.False(Get<AudioSource>("SoundManager/bgm").isPlaying);
    }
}
