/*
 * Tests the TELDATRA weapon components on bare GameObjects without a scene. Where fields must be
 * set before startup, the object is made inactive, the component added and set, then the object
 * activated, because Awake runs on activation. Time is advanced directly with Engine.Play or
 * Engine.Frame, and key presses go through a Host with no scene.
 */
using System.IO;
using System.Linq;
using TELDATRA;
using TELDATRA.Demo;
using UnityEngine;
using Xunit;

public class WeaponKitTests : GameTest
{
    /// <summary>
    /// A Host with no scene, used only to send one key press.
    /// </summary>
    static void Press(KeyCode key) { new Host(null, TextWriter.Null).Key(key); }

    [Fact]
    public void DelayedBarrelFiresAfterItsRandomDelay()
    {
        var barrel = new GameObject("barrel").AddComponent<GunBarrelDelayedFire>();
        barrel.OnFire();
        // Just before MinFireDelay the call is still pending; the two waits add up to MaxFireDelay
        // + 0.02, by which time it has fired.
        Engine.Play(barrel.MinFireDelay - 0.02f);
        Assert.True(barrel.IsInvoking("FireBarrel"));
        Engine.Play(barrel.MaxFireDelay - barrel.MinFireDelay + 0.04f);
        Assert.False(barrel.IsInvoking("FireBarrel"));
        // Without this message in the log, the delayed call found its method.
        Assert.DoesNotContain("couldn't be called", log.ToString());
    }

    [Fact]
    public void MuzzleFlashStartsHiddenWithItsSpeedAndHidesOnDrop()
    {
        var go = new GameObject("muzzle");
        go.SetActive(false);
        var muzzle = go.AddComponent<GunMuzzle>();
        // The speed is set before activation; once activated, the component hides its own object
        // and copies 2 to the Animator.
        muzzle.FlashAnimationSpeed = 2f;
        go.SetActive(true);
        Assert.False(go.activeSelf);
        Assert.Equal(2f, go.GetComponent<Animator>().speed);

        go.SetActive(true);
        muzzle.OnPickup();
        Assert.True(go.activeSelf);
        muzzle.OnDrop();
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void DestroyAndDisableRunTheirExecute()
    {
        var doomed = new GameObject("doomed").AddComponent<Destroy>();
        doomed.Execute();
        // Destroy removes the object only after a frame, while Disable acts at once.
        Assert.True(doomed.gameObject);
        Engine.Frame(Host.FrameTime);
        Assert.False(doomed.gameObject);

        var hidden = new GameObject("hidden").AddComponent<Disable>();
        hidden.Execute();
        Assert.False(hidden.gameObject.activeSelf);
    }

    [Fact]
    public void EnableParentMovementFindsParentMovementOrReportsItMissing()
    {
        var parent = new GameObject("parent");
        parent.SetActive(false);
        var child = new GameObject("child");
        child.transform.SetParent(parent.transform);
        var enable = child.AddComponent<EnableParentMovement>();
        enable.EnableMovement();
        // A parent without EnemyMovement is reported on the console; once one is added, the log
        // stays empty.
        Assert.Contains("Parent transform should have 'EnemyMovement' script", log.ToString());

        parent.AddComponent<EnemyMovement>();
        log.GetStringBuilder().Clear();
        enable.EnableMovement();
        Assert.Equal("", log.ToString());
    }

    [Fact]
    public void DamageAnimationControllerBringsEnemyCtrlAndEnemyMovement()
    {
        var go = new GameObject("enemy");
        go.SetActive(false);
        // Adding this component alone is enough for the three others to be present.
        go.AddComponent<DamageAnimationController>();
        Assert.NotNull(go.GetComponent<EnemyCtrl>());
        Assert.NotNull(go.GetComponent<EnemyMovement>());
        Assert.NotNull(go.GetComponent<Rigidbody2D>());
    }

    [Fact]
    public void WeaponSpawnerSpawnsAtPlayerAndNAndPCycleThroughPrefabs()
    {
        var player = new GameObject("player");
        player.transform.position = new Vector3(1, 2, 0);
        // Three gun prefabs with GunStock, so spawned clones can be found.
        var prefabs = Enumerable.Range(0, 3).Select(i => Engine.MakePrefab(new GameObject("gun" + i))).ToArray();
        foreach (var prefab in prefabs) prefab.AddComponent<GunStock>();
        var go = new GameObject("spawner");
        go.SetActive(false);
        var spawner = go.AddComponent<WeaponSpawner>();
        spawner.Player = player.transform;
        spawner.WeaponPrefabs = prefabs;
        go.SetActive(true);

        string[] Spawned() { return Object.FindObjectsOfType(typeof(GunStock)).Select(o => o.name).ToArray(); }
        Engine.Frame(Host.FrameTime);
        // The first frame spawns gun1, at the player's position.
        Assert.Equal(new[] { "gun1(Clone)" }, Spawned());
        Assert.Equal(new Vector3(1, 2, 0), ((Component)Object.FindObjectOfType(typeof(GunStock))).transform.position);

        Press(KeyCode.N);
        Press(KeyCode.N);
        Press(KeyCode.P);
        Press(KeyCode.P);
        // Each press spawns another gun and keeps the earlier ones: N goes 1 to 2 then wraps to 0,
        // P wraps back to 2 and then goes to 1.
        Assert.Equal(new[] { "gun1(Clone)", "gun2(Clone)", "gun0(Clone)", "gun2(Clone)", "gun1(Clone)" }, Spawned());
    }

    [Fact]
    public void LaserSightShowsOnPickupAndStopsAtFirstObstacleOffDefaultLayer()
    {
        var laser = new GameObject("laser").AddComponent<GunLaserSight>();
        var line = laser.GetComponent<LineRenderer>();
        // The line stays hidden until pickup.
        Assert.False(line.enabled);
        laser.OnPickup();
        Assert.True(line.enabled);

        var onDefault = new GameObject("onDefault");
        onDefault.AddComponent<CircleCollider2D>();
        onDefault.transform.position = new Vector3(0, 1.5f, 0);
        Engine.Frame(Host.FrameTime);
        // A collider on the default layer at y 1.5 is ignored, so the line runs its full 5 units.
        Assert.Equal(new Vector3(0, 5, 0), line.GetPosition(1));

        foreach (float y in new[] { 4f, 3f })
        {
            var wall = new GameObject("wall") { layer = 8 };
            wall.AddComponent<CircleCollider2D>();
            wall.transform.position = new Vector3(0, y, 0);
        }
        Engine.Frame(Host.FrameTime);
        // The walls at y 4 and 3 have the default radius 0.5, so the nearer one stops the line at
        // 3 - 0.5 = 2.5.
        Assert.Equal(2.5f, line.GetPosition(1).y, 3);

        laser.OnDrop();
        Assert.False(line.enabled);
    }
}
