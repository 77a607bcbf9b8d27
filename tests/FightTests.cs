/*
 * Fight tests build the scene, start a round with the GameTest helpers and then step the engine
 * frame by frame, setting keys with Input.SetKey, moving bodies by hand and pushing fighters off.
 * They check the results in GameManager, Data, the audio sources, the particle effects and the
 * result screen. ReadyWithRivalInFront lines the player up facing the first rival during the Ready
 * pause. SwingAt then fires once and runs until that rival records the player as its last
 * attacker, so it must be called after the setup is done.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    /// <summary>Starts a round and stops in the Ready pause, while the rivals stand on their spawn points.</summary>
    EnemyCtrl ReadyWithRivalInFront(float rivalDistanceFromCentre = 2.5f)
    {
        Build();
        Click("UI/menu/btn_start");
        Wait(2.3f);
        Assert.False(GameManager.Instance.isPlaying);
        var rival = Rivals[0];
        // The unit direction from the centre through the rival. For a rival at (3, 4) it is (0.6,
        // 0.8), which puts the rival at (1.5, 2.0) and the player at 2.05 along it, (1.23, 1.64).
        // The player is turned to atan2(0.8, 0.6) ≈ 53.1° so that it faces the rival.
        Vector2 outward = ((Vector2)rival.transform.position).normalized;
        rival.transform.position = outward * rivalDistanceFromCentre;
        Player.transform.position = outward * (rivalDistanceFromCentre - 0.45f);
        Player.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(outward.y, outward.x) * Mathf.Rad2Deg);
        return rival;
    }

    /// <summary>Fires and plays until the swing meets the rival; returns the rival's speed then.</summary>
    float SwingAt(EnemyCtrl rival)
    {
        // Clearing the last attacker first means the loop's exit and Assert.Same can only be met
        // by a hit from this swing.
        rival.lastAttackPlayer = null;
        // The key is held for exactly one frame and then released, so this is a single press.
        Input.SetKey(KeyCode.LeftControl, true);
        Engine.Frame(Host.FrameTime);
        Input.SetKey(KeyCode.LeftControl, false);
        // The loop gives the swing up to 30 more frames and stops on the frame the hit lands. If
        // it never lands, Assert.Same fails against null.
        for (int i = 0; i < 30 && rival.lastAttackPlayer == null; i++) Engine.Frame(Host.FrameTime);
        Assert.Same(Player.transform, rival.lastAttackPlayer);
        return rival.GetComponent<Rigidbody2D>().velocity.magnitude;
    }

    [Fact]
    public void DragTurnsPlayerAndArrowButPushesOnlyWhilePlaying()
    {
        Build();
        // Before the round starts, a drag only turns the player: it turns to about 90° and the
        // arrow to 90°, while the position stays at the origin to 3 decimals.
        host.Drag(0, 100, 0.5f);
        Assert.InRange(Player.transform.rotation.eulerAngles.z, 85f, 90.5f);
        Assert.Equal(90f, scene.Find("GameManager/MoveArrow").rotation.eulerAngles.z, 1);
        Assert.Equal(0f, Player.transform.position.magnitude, 3);

        StartRound();
        var start = Player.transform.position;
        // Once playing, a rightward drag of one second moves the player more than 0.3 along x and
        // adds to the distance total.
        host.Drag(100, 0, 1f);
        Assert.True(Player.transform.position.x > start.x + 0.3f);
        Assert.True(Data.totalDistance > 0.3f);
    }

    [Fact]
    public void SwingThatMeetsRivalPushesItPlaysHitShowsEffectAndFillsMeter()
    {
        var rival = ReadyWithRivalInFront();
        float speed = SwingAt(rival);

        Assert.InRange(speed, 1.1f, 1.25f);
        Assert.Equal("enemyHit", rival.GetComponent<AudioSource>().lastOneShot.name);
        Assert.Equal("attack", Player.GetComponent<AudioSource>().lastOneShot.name);
        // Exactly one of the four hit effects hit0–hit3 may be playing; Single throws if there are
        // none or more than one.
        var effect = Enumerable.Range(0, 4).Select(i => Get<ParticleSystem>("GameManager/Effect/hit/hit" + i)).Single(p => !p.isStopped);
        Assert.Equal("basic", effect.GetComponent<ParticleSystemRenderer>().material.name);
        Assert.InRange(Player.powerValue, 0.05f, 0.2f);
        Assert.Equal(1, (int)Data.totalHit);
    }

    [Fact]
    public void FullMeterTriplesTheNextPushAndEmpties()
    {
        var rival = ReadyWithRivalInFront();
        Player.anim.SetSpriteData(23);
        // With 0.96 already stored, one hit's fill (0.05–0.2 in the test above) takes the meter to
        // 1.01–1.16.
        Player.powerValue = 0.96f;
        float speed = SwingAt(rival);

        // This is about three times the 1.1–1.25 range of a plain push in the test above.
        Assert.InRange(speed, 3.3f, 3.65f);
        // The ?. lets a renderer without a material count as no match instead of throwing; the
        // check passes if any of the four shows "skul".
        Assert.Contains(Enumerable.Range(0, 4), i => Get<ParticleSystemRenderer>("GameManager/Effect/hit/hit" + i).material?.name == "skul");
        Assert.True(Player.powerValue < 0.05f);
        Assert.False(Player.transform.Find("powerIdleEffect").gameObject.activeSelf);
    }

    [Fact]
    public void RivalsWanderInsideFloeChaseAFighterThatComesNearAndSwing()
    {
        Build();
        StartRound();
        Assert.All(Rivals, r => Assert.True(r.GetComponent<EnemyMovement>().targetPos.magnitude <= 3.5f));
        var rival = Rivals[0];
        var movement = rival.GetComponent<EnemyMovement>();
        // The player is placed 0.6 to the right of the rival. The flags are set with |=, so the
        // chase and the swing may be seen on different frames within the 180-frame limit.
        Player.transform.position = rival.transform.position + new Vector3(0.6f, 0);

        bool chased = false, swung = false;
        for (int i = 0; i < 180 && !(chased && swung); i++)
        {
            Engine.Frame(Host.FrameTime);
            chased |= Vector2.Distance(movement.targetPos, Player.transform.position) < 0.01f;
            swung |= rival.GetComponent<AutoAttack>().isAttacking;
        }
        Assert.True(chased);
        Assert.True(swung);
        Assert.NotNull(rival.GetComponentInChildren<DetectEnemy>().target);
    }

    [Fact]
    public void RivalPushedOffDiesAndPlayerWhoHitItGetsKillGrowthAndWiderCamera()
    {
        // At 3.6 from the centre, further out than the default 2.5, the push from one swing
        // carries the rival off, and the 1.5 s wait lets the fall finish.
        var rival = ReadyWithRivalInFront(3.6f);
        SwingAt(rival);
        Wait(1.5f);

        Assert.True(rival.isDead);
        Assert.Equal(1, Player.killCount.GetKillCount());
        Assert.Equal(1, (int)Data.totalKill);
        Assert.Equal(0.5f, Player.transform.localScale.x, 3);
        Assert.Equal(5.2f, Camera.main.orthographicSize, 3);
        Assert.Equal(rival.GetUserName(), GameManager.Instance.ranking[0].username);
        Assert.DoesNotContain(rival, Rivals);
        // After another second the rival is destroyed, so its implicit bool is false even though
        // the reference is still held.
        Wait(1f);
        Assert.False(rival);
    }

    [Fact]
    public void RivalThatBumpedAnotherGetsTheKillWhenItFalls()
    {
        Build();
        StartRound();
        EnemyCtrl bumper = Rivals[0], bumped = Rivals[1];
        // Placed 0.3 to the right of the other rival, one fixed step is enough for the contact to
        // record the bumper as the bumped rival's last attacker.
        bumper.transform.position = bumped.transform.position + new Vector3(0.3f, 0);
        Wait(Engine.FixedStep);
        Assert.Same(bumper.transform, bumped.lastAttackPlayer);

        PushOff(bumped);
        Assert.Equal(0.5f, bumper.transform.localScale.x, 3);
        Assert.Equal(0, Player.killCount.GetKillCount());
    }

    [Fact]
    public void ObjectPushedOffIsRemovedAndComesBackAtNextRound()
    {
        Build();
        var obj = Get<OnObjectCtrl>("GameManager/Map/onObject/object0");
        PushOff(obj);
        Assert.True(obj.isDead);
        Assert.Equal("objectPlunge", Camera.main.GetComponent<AudioSource>().lastOneShot.name);
        Wait(1.6f);
        Assert.False(obj.gameObject.activeSelf);

        StartRound();
        Assert.True(obj.gameObject.activeSelf && !obj.isDead);
        Assert.True(obj.transform.position.magnitude <= 2.5f);
        Assert.Equal(0.5f, obj.transform.localScale.x);
    }

    [Fact]
    public void PlayerFallingOffEndsRoundWithRankingCoinsAndLevelDown()
    {
        // The level is stored before Build so that the built game starts at level 3; one fall
        // brings it to 2.
        ObscuredPrefs.SetInt("playerLevel", 3);
        Build();
        StartRound();
        var fallen = Rivals.Take(2).ToArray();
        foreach (var rival in fallen) PushOff(rival);
        PushOff(Player);

        Assert.True(Player.isDead);
        Assert.True(Shown("result"));
        // The second rival to fall is in row1, and the player, who fell third, is in row2.
        Assert.Equal(fallen[1].GetUserName(), Text("UI/result/rank/row1/name/txt_name"));
        Assert.Equal("Player", Text("UI/result/rank/row2/name/txt_name"));
        Assert.True(Active("UI/result/rank/row2/img_levelDown"));
        Assert.Equal(2, (int)Data.playerLevel);
        Assert.Equal(20, (int)Data.money);
        // The round is still playing after the player's fall, because rivals are left standing.
        Assert.True(GameManager.Instance.isPlaying);
    }

    [Fact]
    public void LastRivalStandingWinsAfterPlayerFell()
    {
        Build();
        StartRound();
        PushOff(Player);
        // Rivals[8] is the one left standing, so at least nine rivals exist; with the player that
        // makes the ten ranking rows checked below.
        var winner = Rivals[8];
        foreach (var rival in Rivals.Take(8)) PushOff(rival);

        Assert.False(GameManager.Instance.isPlaying);
        Assert.False(winner.isDead);
        Assert.Equal(10, GameManager.Instance.ranking.Count);
        Assert.Equal(winner.GetUserName(), Text("UI/result/rank/row9/name/txt_name"));
        // The player fell first and is in row0; the last one standing is in row9.
        Assert.Equal("Player", Text("UI/result/rank/row0/name/txt_name"));
    }

    [Fact]
    public void PlayerWinsWhenEveryRivalFell()
    {
        Build();
        StartRound();
        foreach (var rival in Rivals) PushOff(rival);

        Assert.False(GameManager.Instance.isPlaying);
        Assert.True(Shown("result"));
        Assert.Equal("Player", Text("UI/result/rank/row9/name/txt_name"));
        Assert.Equal(1, (int)Data.totalWin);
        Assert.Equal(1, (int)Data.playerLevel);
        Assert.Equal(90, (int)Data.money);
        Assert.True(Active("UI/result/img_win"));
        // Exactly one of the three win effects is active.
        Assert.Single(Enumerable.Range(0, 3), i => Active("UI/result/winEffects/winEffects" + i));
    }

    [Fact]
    public void DriftingObjectsArePushedByEffectorAndComeBackOnAnEdge()
    {
        Build();
        var effector = Get<AreaEffector2D>("GameManager/Map/moveEffector");
        // At 90° the push points along +y (cos 0, sin 1), with a magnitude of 0.5 ± 0.1, so
        // 0.4–0.6 each step. After one second the drift should move up with almost no x velocity.
        effector.forceAngle = 90;
        effector.forceMagnitude = 0.5f;
        effector.forceVariation = 0.1f;
        var drift = Get<Rigidbody2D>("GameManager/Map/subObject/drift0");
        drift.transform.position = new Vector3(8, 0, 0);
        drift.velocity = Vector2.zero;
        Wait(1f);
        Assert.True(drift.velocity.y > 0.2f && System.Math.Abs(drift.velocity.x) < 0.01f);

        drift.velocity = new Vector2(3, 0);
        Vector2 last = drift.transform.position;
        // The loop stops at the first frame in which the drift jumps 1 or more. last keeps its
        // position just before the jump, past x = 11.4, and the new position lies on the square
        // where max(|x|, |y|) = 11, within 2 decimals.
        for (int i = 0; i < 120 && Vector2.Distance(last, drift.transform.position) < 1; i++)
        {
            last = drift.transform.position;
            Engine.Frame(Host.FrameTime);
        }
        Assert.True(last.x > 11.4f);
        var back = drift.transform.position;
        Assert.Equal(11f, System.Math.Max(System.Math.Abs(back.x), System.Math.Abs(back.y)), 2);
    }

    [Fact]
    public void WalkAnimationSpeedFollowsMovement()
    {
        Build();
        StartRound();
        var animator = Player.GetComponent<Animator>();
        int speed = Animator.StringToHash("speed");
        Player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Wait(0.1f);
        // With the body at rest for 0.1 s, the animator's speed parameter is exactly 0.
        Assert.Equal(0f, animator.GetFloat(speed));

        Player.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
        Wait(0.05f);
        // At a velocity of 2, the speed parameter reaches 1.5–2.1 within 0.05 s.
        Assert.InRange(animator.GetFloat(speed), 1.5f, 2.1f);
    }
}
