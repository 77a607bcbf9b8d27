using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, game time 0, no input, no saved prefs, a seeded Random and
/// a store that answers unpaid; Build makes the example's scene and plays its first frames.
/// </summary>
public abstract class GameTest
{
    protected GameScene scene;
    protected Host host;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Random.InitState(7);
        Services.Store.AnswerPaidForTest(false);
        System.Console.SetOut(log);
    }

    protected void Build()
    {
        scene = GameScene.Build();
        host = new Host(scene, TextWriter.Null);
        Wait(0.1f);
    }

    protected static void Wait(float seconds) { Engine.Play(seconds, Host.FrameTime); }
    protected void Click(string path) { Assert.True(host.Click(path), path + " is not shown"); }
    protected T Get<T>(string path) { return scene.Find(path).GetComponent<T>(); }
    protected string Text(string path) { return Get<Text>(path).text; }
    protected bool Shown(string canvas) { return Get<Canvas>("UI/" + canvas).enabled; }
    protected bool Active(string path) { return scene.Find(path).gameObject.activeInHierarchy; }
    protected static DataManager Data { get { return DataManager.Instance; } }
    protected static PlayerCtrl Player { get { return GameManager.Instance.player; } }
    protected static EnemyCtrl[] Rivals { get { return GameManager.Instance.enemySpawner.enemyList.Select(r => r.GetComponent<EnemyCtrl>()).ToArray(); } }

    /// <summary>Clicks start and plays until the round is on.</summary>
    protected void StartRound()
    {
        Click("UI/menu/btn_start");
        Wait(4.5f);
        Assert.True(GameManager.Instance.isPlaying);
    }

    /// <summary>Puts a fighter or object beyond the floe's edge; the next fixed step finds that it has left.</summary>
    protected static void PushOff(Component c)
    {
        c.transform.position = new Vector3(GameScene.FloeRadius + 1.5f, 0, 0);
        Wait(Engine.FixedStep);
    }
}
