/*
 * Drives three bee scenes, 做蜜蜂, 拼蜜蜂 and 保护蜜蜂, through simulated presses, drags, messages and timed
 * frames. Each test checks logged audio, object activity, positions and which scene loads next.
 * Each test hands Load a builder that creates the scene's objects and writes them into the
 * scripts' private fields by name through Set and Field. The test then steps once more so the
 * scripts' start-up runs before any input. The two 保护蜜蜂 tests share BuildProtect, which refills
 * the instance fields the assertions read, so after a reload those fields point at the rebuilt
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Armature = DragonBones.UnityArmatureComponent;

public class BeeTests : EngineTest
{
    static Vector2 V(float x, float y) => new Vector2(x, y);

    /// <summary>
    /// The Transform position converts to a Vector2 and drops z, so only x and y count, within 0.1
    /// units.
    /// </summary>
    static bool At(Transform t, float x, float y) => Vector2.Distance(t.position, V(x, y)) < 0.1f;

    /// <summary>
    /// Field names are plain strings, so they must match the scripts' private field names exactly.
    /// </summary>
    static void Set(object target, string field, object value) => Engine.Set(target, field, value);

    /// <summary>
    /// Returns the same component, so a placement can wrap an Add call inline.
    /// </summary>
    static T Place<T>(T c, float x, float y) where T : Component
    {
        c.transform.position = V(x, y);
        return c;
    }

    /// <summary>A new object with a T, set on the owner's field of the same name.</summary>
    static T Field<T>(Component owner, string field, Transform parent = null) where T : Component
    {
        T c = Add<T>(field, parent);
        Set(owner, field, c);
        return c;
    }

    /// <summary>
    /// Starts inactive, so a test can catch the moment a script turns it on; SetParent with false
    /// keeps its local coordinates.
    /// </summary>
    static GameObject Hidden(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }


    [Fact]
    public void MakeTheBeeColoursFiveStepsThenCutsTheWings()
    {
        // These are assigned inside the builder lambda, which runs only when Load steps the scene,
        // so they start as null here.
        GameObject finger = null, tube = null, cutWing = null, cutRight = null;
        GameObject[] colours = new GameObject[4], wings = new GameObject[2];
        CutDrawMask mask = null;
        SpriteRenderer sprite = null;
        Load("做蜜蜂", () =>
        {
            // The mask sits on the camera, with a brush prefab it stamps and a handler object.
            mask = Add<Camera>("Main Camera").gameObject.AddComponent<CutDrawMask>();
            Engine.Prefab(mask.brush = new GameObject("brush"));
            mask.objHandler = new GameObject("handler");
            Add<VoiceManager>("VoiceManager");
            finger = Finger();
            MakeTheBeesMgr mgr = Add<MakeTheBeesMgr>("MakeTheBeesMgr");
            // Four colours start hidden; the loop below expects one to appear per finished step.
            for (int i = 0; i < 4; i++)
                colours[i] = Hidden("colour" + i);
            Set(mgr, "_goColors", colours);
            Set(mgr, "_goZhiTong", tube = new GameObject("tube"));
            Set(mgr, "_goColor", new GameObject("colour"));
            Set(mgr, "_goCutWing", cutWing = Hidden("CutWing"));
            CutWingMgr cut = cutWing.AddComponent<CutWingMgr>();
            sprite = Field<SpriteRenderer>(cut, "_sr", cutWing.transform);
            // The wing sprite starts with alpha 0, so the final alpha check shows that something
            // raised it.
            sprite.material.color = new Color(1, 1, 1, 0);
            Set(cut, "_cutRight", cutRight = Hidden("cutRight", cutWing.transform));
            Set(cut, "_wingLeft", wings[0] = Hidden("wingLeft", cutWing.transform));
            Set(cut, "_wingRight", wings[1] = Hidden("wingRight", cutWing.transform));
        });
        // Load already ran the building frame; after this next frame, voice 做蜜蜂1 has played and
        // the finger shows at (0, 1).
        Engine.Step();
        Assert.True(Printed("[Audio] 做蜜蜂1") && finger.activeSelf && At(finger.transform, 0, 1));

        // The handler follows the pointer: a move of 2 stamps 5 brushes from the last point to it.
        int drawn = 0;
        // Counts the drawing events the mask raises during the stroke.
        mask.drawing += p => drawn++;
        Engine.Press(V(0, 0));
        Assert.False(finger.activeSelf);
        // The first move sits on the press point, so the stroke runs from (0, 0) to (2, 0): five
        // brushes, the first at 0 and the last at 2.
        Engine.Move(V(0, 0));
        Engine.Move(V(2, 0));
        // Reads the stamped brushes from the mask's children in child order.
        Transform[] brushes = Enumerable.Range(0, mask.transform.childCount).Select(mask.transform.GetChild).ToArray();
        Assert.Equal(5, brushes.Length);
        Assert.True(At(brushes[0], 0, 0) && At(brushes[4], 2, 0));
        // They went back to the pool once the camera rendered.
        Assert.DoesNotContain(brushes, b => b.gameObject.activeSelf);
        // After the stroke ends, the drawing event has fired exactly once.
        Engine.Release(V(2, 0));
        Assert.Equal(1, drawn);

        // Each FINISH_STEP shows the next colour between 0.96 and 1.02 s later and moves the
        // finger down 2: y is 3, 1, -1, -3 for i = 0 to 3.
        for (int i = 0; i < 4; i++)
        {
            MessageCenter.DispatchMessage("FINISH_STEP");
            Engine.Run(0.96f);
            Assert.False(colours[i].activeSelf);
            Engine.Run(0.06f);
            Assert.True(colours[i].activeSelf && finger.activeSelf && finger.transform.position.y == 3 - 2 * i);
        }
        // The fifth step destroys the tube within 2.02 s, which Unity's null check on a destroyed
        // object shows, while the cut-wing group stays hidden; it appears within the next second.
        MessageCenter.DispatchMessage("FINISH_STEP");
        Engine.Run(2.02f);
        Assert.True(tube == null && !cutWing.activeSelf);
        Engine.Run(1);
        Assert.True(cutWing.activeSelf);
        Engine.Step();
        // The first FinishSewing shows the right cut but not the left wing; the second shows both
        // wings.
        MessageCenter.DispatchMessage("FinishSewing");
        Assert.True(cutRight.activeSelf && !wings[0].activeSelf);
        MessageCenter.DispatchMessage("FinishSewing");
        Assert.True(wings[0].activeSelf && wings[1].activeSelf);
        // One frame later the wing sprite has faded in and 拼蜜蜂 is the active scene.
        Engine.Step();
        Assert.True(sprite.material.color.a > 0);
        Assert.Equal("拼蜜蜂", Scene);
    }

    [Fact]
    public void BeePuzzleTakesSixPartsThenTheBeeFliesOff()
    {
        GameObject finger = null, head = null, body = null;
        BeeItemCtrl[] parts = new BeeItemCtrl[6];
        Load("拼蜜蜂", () =>
        {
            finger = Common();
            BeePuzzleMgr mgr = Add<BeePuzzleMgr>("BeePuzzleMgr");
            Set(mgr, "_beeHead", head = new GameObject("head"));
            // The body starts hidden at y -2, so a later y above -2 shows it rising.
            Set(mgr, "_beeBody", body = Hidden("body"));
            body.transform.position = V(0, -2);
            // Part i and its trigger target share x = 2i - 5, so i = 0 gives -5 and i = 5 gives 5;
            // parts wait at y -4 and targets sit at y 0 under the head.
            for (int i = 0; i < 6; i++)
            {
                Collider2D target = Place(Add<Collider2D>("target" + i, head.transform), 2 * i - 5, 0);
                target.isTrigger = true;
                // Part 0 takes the name 蜜蜂触角, and the wrong-spot check uses it; the others are
                // named part1 to part5.
                parts[i] = Place(Add<BeeItemCtrl>(i == 0 ? "蜜蜂触角" : "part" + i), 2 * i - 5, -4);
                parts[i].gameObject.AddComponent<SpriteRenderer>();
                parts[i].gameObject.AddComponent<Collider2D>();
                // Each part accepts only its own target, shows its tip while held, and names the
                // clips for a correct and a failed drop.
                parts[i].Targets = new[] { target.gameObject };
                parts[i].Tips = new[] { Add<SpriteRenderer>("tip" + i).gameObject };
                parts[i].AudioEffect = "放置标签";
                parts[i].FailAE = "失败";
            }
        });
        Engine.Step();
        // The hint finger starts on part 0 at (-5, -4).
        Assert.True(finger.activeSelf && At(finger.transform, -5, -4));

        // The antenna dropped on another part's spot goes back home.
        SpriteRenderer tip = parts[0].Tips[0].GetComponent<SpriteRenderer>();
        // Pressing part 0 brings its tip to full alpha; dropping it on target 1 at x -3 fails, and
        // within 0.32 s it plays 失败, returns to (-5, -4), hides the tip and falls back to sorting
        // order 0.
        Engine.Press(V(-5, -4));
        Assert.Equal(1, tip.color.a);
        Engine.Move(V(-3, 0));
        Engine.Release(V(-3, 0));
        Engine.Run(0.32f);
        Assert.True(Printed("[Audio] 失败") && At(parts[0].transform, -5, -4) && tip.color.a == 0);
        Assert.Equal(0, parts[0].GetComponent<SpriteRenderer>().sortingOrder);

        for (int i = 0; i < 6; i++)
        {
            // Each part dropped at y 0.3 near its target settles at y 0 within 0.52 s.
            Drag(V(2 * i - 5, -4), V(2 * i - 5, 0.3f));
            Engine.Run(0.52f);
            Assert.True(At(parts[i].transform, 2 * i - 5, 0));
        }
        // Six correct drops log the place sound six times; after the last, the body shows and the
        // hint hides.
        Assert.Equal(6, Count("[Audio] 放置标签"));
        Assert.True(body.activeSelf && !finger.activeSelf);
        Engine.Run(1.5f);
        // The head came to rest at (0, 2.3), shrunk, and flies up with the body.
        Assert.True(head.transform.parent == body.transform && body.transform.position.y > -2);
        // Reparented while the body was still at y -2, the head at world y 2.3 gets local y 2.3 -
        // (-2) = 4.3, and keeps it as the body rises.
        Assert.Equal(4.3f, head.transform.localPosition.y, 2);
        Assert.Equal(0.6f, head.transform.localScale.x, 3);
        // Two more seconds and the scene has changed to 保护蜜蜂.
        Engine.Run(2);
        Assert.Equal("保护蜜蜂", Scene);
    }

    // The protect-the-bee scene's objects, filled again on each load.
    Button _start, _shield, _shockWave, _back, _retry;
    Text _score, _level, _curLevel, _record, _shields, _waves, _overScore, _best;
    GameObject _bottom, _panel, _beeShield;
    Transform _clouds;
    Armature _bee;
    CreateCloudCtrl _cloudCtrl;

    /// <summary>
    /// The last animation the bee's armature played; the tests read it for Idle, Shield and Hit.
    /// </summary>
    string Clip => _bee.animation.lastAnimationName;

    /// <summary>
    /// Creates an object with a sprite, a 2D collider, a rigid body and T, passes it to
    /// Engine.Prefab and places it at (x, y); isTrigger decides whether its collider is a trigger.
    /// </summary>
    static T Item<T>(string name, float x, float y, bool isTrigger) where T : Component
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(Collider2D), typeof(Rigidbody2D), typeof(T));
        go.GetComponent<Collider2D>().isTrigger = isTrigger;
        Engine.Prefab(go);
        return Place(go.GetComponent<T>(), x, y);
    }

    /// <summary>
    /// The scene builder for 保护蜜蜂; it runs again on every reload, so the fields it sets always
    /// refer to the newest objects.
    /// </summary>
    void BuildProtect()
    {
        Common();
        // A 40-wide collider tagged Wall lies at y -6, below every falling item.
        Collider2D wall = Place(Add<Collider2D>("Wall4"), 0, -6);
        wall.gameObject.tag = "Wall";
        wall.size = V(40, 1);
        // The hand, tagged Player, starts at (-5, -3), away from the bee at (0, -3).
        GameObject hand = Place(Add<HandCtrl>("Hand"), -5, -3).gameObject;
        hand.tag = "Player";
        hand.AddComponent<Collider2D>();
        Add<Armature>("bones", hand.transform);
        // The cloud spawner sits at y 8 and clones a trigger cloud prefab.
        _clouds = Place(_cloudCtrl = Add<CreateCloudCtrl>("Clouds"), 0, 8).transform;
        Set(_cloudCtrl, "_preCloud", Item<CloudCtrl>("Cloud", 0, 0, true).gameObject);

        BeeCtrl bee = Place(Add<BeeCtrl>("Bee"), 0, -3);
        bee.gameObject.AddComponent<Collider2D>();
        _bee = Add<Armature>("bones", bee.transform);
        // The shield stays hidden until a shield is used.
        Set(bee, "_goShield", _beeShield = Hidden("shield", bee.transform));
        GameObject wave = new GameObject("ShockWave");
        Engine.Prefab(wave);
        Set(bee, "_preShockWave", wave);
        Set(bee, "_createCloud", _cloudCtrl);

        ProtectTheBeeMgr mgr = Add<ProtectTheBeeMgr>("ProtectTheBeeMgr");
        Set(mgr, "_goBottom", _bottom = new GameObject("bottom"));
        _start = Field<Button>(mgr, "_btnStart");
        Add<Image>("点击开始游戏", _start.transform);
        // Rewards find their buttons by these names.
        Set(mgr, "_btnShield", _shield = Add<Button>("btnShield"));
        Set(mgr, "_btnShockWave", _shockWave = Add<Button>("btnShockWave"));
        _level = Field<Text>(mgr, "_txtLevel");
        _curLevel = Field<Text>(mgr, "_txtCurLevel");
        _score = Field<Text>(mgr, "_txtScore");
        _record = Field<Text>(mgr, "_txtNewRecord");
        _shields = Field<Text>(mgr, "_txtShield");
        _waves = Field<Text>(mgr, "_txtShockWave");
        // Stones and rewards fall at the bee, showers beside it.
        GameObject stones = new GameObject("stones", typeof(FallingItemParent));
        // The stone starts at x 0.3, y 5, close above the bee's x of 0; the five entries all reuse
        // the one stones prefab.
        Item<FallingItemCtrl>("stone", 0.3f, 5, false).transform.SetParent(stones.transform);
        Engine.Prefab(stones);
        Set(mgr, "_preGo2", Enumerable.Repeat(stones, 5).ToArray());
        // A shower is an animated spawner whose point sits 5 above it and which drops copies of a
        // non-trigger drop; PosX is given as (3, 4).
        CloudCreateObjBase shower = new GameObject("shower", typeof(Animation), typeof(CloudCreateObjBase)).GetComponent<CloudCreateObjBase>();
        shower.PreGo = Item<FallingItemCtrl>("drop", 0, 0, false).gameObject;
        (shower.Point = new GameObject("point").transform).SetParent(shower.transform, false);
        shower.Point.localPosition = V(0, 5);
        shower.PosX = V(3, 4);
        Engine.Prefab(shower.gameObject);
        Set(mgr, "_preGo1", new[] { shower.gameObject, shower.gameObject });
        // Both rewards are triggers starting just left of the bee's x; only the first is flagged
        // IsShield.
        RewardCtrl shieldReward = Item<RewardCtrl>("shieldReward", -0.3f, 5, true);
        shieldReward.IsShield = true;
        Set(mgr, "_preReward", new[] { shieldReward.gameObject, Item<RewardCtrl>("waveReward", -0.3f, 5, true).gameObject });

        // The game-over panel stays hidden until the game fails.
        GameOverMgr over = Add<GameOverMgr>("GameOverMgr");
        Set(over, "_goAll", _panel = Hidden("all", over.transform));
        Field<Image>(over, "_img", _panel.transform);
        _overScore = Field<Text>(over, "_txtScore", _panel.transform);
        _best = Field<Text>(over, "_txtBestScore", _panel.transform);
        _back = Field<Button>(over, "_btnBack", _panel.transform);
        _retry = Field<Button>(over, "_btnRetry", _panel.transform);
    }

    [Fact]
    public void ProtectTheBeeScoresLevelsRewardsAndEndsWhenTheBeeIsHit()
    {
        // Counts arrivals of NEXT_ITEM, one per new wave.
        List<string> next = Listen("NEXT_ITEM");
        // With a stored best of 2, the first score of 3 is a new record.
        PlayerPrefs.SetInt("BestScore", 2);
        Load("保护蜜蜂", BuildProtect);
        Engine.Step();
        Assert.True(Printed("[Audio] 保护蜜蜂1"));
        Transform hand = GameObject.Find("Hand").transform;
        // Before start, dragging does not move the hand.
        Drag(V(-5, -3), V(0, -1.5f));
        Assert.True(At(hand, -5, -3));

        _start.onClick.Invoke();
        Assert.True(!_start.gameObject.activeSelf && Clip == "Idle");
        // The hand now guards the bee.
        Drag(V(-5, -3), V(0, -1.5f));
        // One second after start there are two clouds; by two seconds the bottom is hidden and a
        // stone group exists; by 3.1 s the score reads 3.
        Engine.Run(1);
        Assert.Equal(2, _clouds.childCount);
        Engine.Run(1);
        Assert.True(!_bottom.activeSelf && Object.FindObjectOfType<FallingItemParent>() != null);
        Engine.Run(1.1f);
        Assert.Equal("3", _score.text);
        Assert.True(_record.gameObject.activeSelf && _record.text == "新纪录！");

        // By the second NEXT_ITEM the level reads 2 of 9 and the record label is hidden; the next
        // 1.02 s add 2 points.
        RunUntil(() => next.Count == 2);
        Assert.True(_level.gameObject.activeSelf && _level.text == "Level 2" && _curLevel.text == "2 / 9");
        Assert.False(_record.gameObject.activeSelf);
        int score = int.Parse(_score.text);
        Engine.Run(1.02f);
        Assert.Equal(score + 2, int.Parse(_score.text));

        // Rewards fall on the hand and fly to their buttons; a shield locks both buttons for 3 s.
        RunUntil(() => _waves.text == "1");
        Assert.Equal("1", _shields.text);
        // Using the shield sets its count to 0, shows the bee's shield, speeds up the clouds and
        // plays Shield; the wave button is locked, so its click leaves the count at 1.
        _shield.onClick.Invoke();
        Assert.True(_shields.text == "0" && _beeShield.activeSelf && _cloudCtrl.IsSpeedUp && Printed("[Audio] 获得盾牌"));
        Assert.Equal("Shield", Clip);
        _shockWave.onClick.Invoke();
        Assert.Equal("1", _waves.text);
        // During the lock, the newest cloud falls with gravity scale 3; after 3 s in total the
        // shield, the speed-up and the clip are back to normal.
        Engine.Run(1.02f);
        Assert.Equal(3, _clouds.GetChild(_clouds.childCount - 1).GetComponent<Rigidbody2D>().gravityScale);
        Engine.Run(2);
        Assert.True(!_beeShield.activeSelf && !_cloudCtrl.IsSpeedUp && Clip == "Idle");
        _shockWave.onClick.Invoke();
        Assert.True(_waves.text == "0" && GameObject.Find("ShockWave(Clone)") != null && Printed("[Audio] 发射冰球"));
        // A second wave in flight: each wave goes when its own move ends.
        MessageCenter.DispatchMessage("SHOCKWAVE");
        Engine.Run(3.02f);
        Assert.True(GameObject.Find("ShockWave(Clone)") == null && !Printed("失败了"));

        // Guarded, the bee was never hit; unguarded, it is: the game ends and the clouds stop.
        Drag(V(0, -1.5f), V(-5, -3));
        RunUntil(() => Printed("失败了"));
        Assert.True(Printed("[Audio] 晕倒") && Clip == "Hit");
        score = int.Parse(_score.text);
        // Within 3.5 s the clouds are cleared and the frozen score is saved as the best, so both
        // panel texts equal it.
        Engine.Run(3.5f);
        Assert.Equal(0, _clouds.childCount);
        Assert.True(_score.text == score.ToString() && PlayerPrefs.GetInt("BestScore") == score);
        Assert.True(_panel.activeSelf && _overScore.text == _score.text && _best.text == _score.text);
        // Back leads, one frame later, to 游戏入口.
        _back.onClick.Invoke();
        Engine.Step();
        Assert.Equal("游戏入口", Scene);
    }

    [Fact]
    public void FailuresAlternateThePanelAndTheComicAndRetryReplays()
    {
        // This listener is added before the first load and stays across the reload, so its count
        // carries over from round to round.
        List<string> comics = Listen("PLAY_GAMEOVER_ANIM");
        Load("保护蜜蜂", BuildProtect);
        // In round 0 the panel shows and no comic message arrives; in round 1 no panel shows and
        // one message arrives between 0.98 and 1.02 s after the failure.
        for (int round = 0; round < 2; round++)
        {
            Engine.Step();
            _start.onClick.Invoke();
            RunUntil(() => Count("失败了") > round);
            Assert.Equal(round == 0, _panel.activeSelf);
            Engine.Run(0.98f);
            Assert.Empty(comics);
            Engine.Run(0.04f);
            Assert.Equal(round, comics.Count);
            // Retry reloads 保护蜜蜂 between 0.48 and 0.52 s after the click; BuildProtect then
            // rebinds _start and the others for the next round.
            _retry.onClick.Invoke();
            Engine.Run(0.48f);
            Assert.Equal(round + 1, Count("[Scene] 保护蜜蜂"));
            Engine.Run(0.04f);
        }
    }
}
