/*
 * Runs the potato scenes and three small play scenes in the engine harness. Each test builds its
 * objects inside the Load callback, then advances with Step or Run and drags between world points.
 * It checks scene names, last armature animation names, logged audio cues and the messages
 * gathered by Listen. Boned and Tool build the collider-plus-armature objects and the drag tools
 * that several setups share, and manager fields are filled by name through Engine.Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityArmatureComponent = DragonBones.UnityArmatureComponent;
using UnityEngine;
using Xunit;

/// <summary>The potato chain (whack-a-mole, plant, dig) and the small play pieces (rinse, mosquito, quilts).</summary>
public class PotatoTests : EngineTest
{
    /// <summary>An object with a box collider and an armature, as the plots, moles and quilts are.</summary>
    private static UnityArmatureComponent Boned(string name, Vector2 at, bool armatureOnChild = false)
    {
        Collider2D box = Add<Collider2D>(name);
        box.transform.position = at;
        // With armatureOnChild, the armature sits on a child named Armature under the collider
        // object, so callers reach the object that takes the controller through transform.parent;
        // otherwise collider and armature share one object.
        return armatureOnChild ? Add<UnityArmatureComponent>("Armature", box.transform) : box.gameObject.AddComponent<UnityArmatureComponent>();
    }

    /// <summary>A drag tool as ItemCtrlBase expects: a trigger box, an Animation and a child ParticleSystem.</summary>
    private static T Tool<T>(Vector2 at, UnityArmatureComponent[] targets) where T : ItemCtrlBase
    {
        T tool = new GameObject(typeof(T).Name, typeof(Collider2D), typeof(Animation), typeof(T)).GetComponent<T>();
        tool.GetComponent<Collider2D>().isTrigger = true;
        tool.transform.position = at;
        Add<ParticleSystem>("Ps", tool.transform);
        // Targets takes the armatures' own objects; for Boned objects built without
        // armatureOnChild these are also the collider objects.
        tool.Targets = targets.Select(t => t.gameObject).ToArray();
        return tool;
    }

    [Fact]
    public void WhackAMoleScoresEightHitsThenPlantsPotatoes()
    {
        Vector2[] slots = { new Vector2(-3, 0), new Vector2(0, 0), new Vector2(3, 0) };
        Load("打地鼠", () =>
        {
            Common();
            // The mole root carries the collider and HitMouseCtrl, with its armature on a child;
            // this root is registered with Engine.Prefab and set as the manager's _preMouse.
            GameObject mole = Boned("Mouse", Vector3.zero, true).transform.parent.gameObject;
            mole.AddComponent<HitMouseCtrl>();
            Engine.Prefab(mole);
            HitMouseMgr mgr = Add<HitMouseMgr>("HitMouseMgr");
            Engine.Set(mgr, "_preMouse", mole);
            Engine.Set(mgr, "_mousePos", slots.Select(s => { Transform t = new GameObject("Pos").transform; t.position = s; return t; }).ToArray());
        });
        Engine.Step();
        // One mole cue is expected after the first step and three by 1.6 s, with no score line
        // before any hit.
        Assert.Equal(1, Count("[Audio] 地鼠出现"));
        Engine.Run(1.6f);
        Assert.Equal(3, Count("[Audio] 地鼠出现"));
        Assert.False(Printed("计数计分"));
        // Round r expects a running total of 2r + 2 hits (2, 4, 6, 8), and each round is followed
        // by a 1.5 s wait.
        for (int round = 0; round < 4; round++)
        {
            // Two moles on different slots: pressing each slot once hits both.
            foreach (Vector2 slot in slots)
                Drag(slot, slot);
            Assert.Equal(2 * round + 2, Count("[Audio] 打中地鼠"));
            Engine.Run(1.5f);
        }
        Assert.Equal(8, Count("[Audio] 老鼠被打后"));
        Assert.Equal(8, Count("计数计分"));
        Assert.Equal("种土豆", Scene);
        // Each hit but the last two brought a mole: the load ends the pending one.
        Assert.Equal(9, Count("[Audio] 地鼠出现"));
    }

    [Fact]
    public void SeedsThenWaterGrowPotatoesThenDigging()
    {
        // Plot i and plant i share x = 3i - 6 (-6, -3, 0, 3); plots lie at y = -2 and plants at y
        // = 1.
        UnityArmatureComponent[] plots = new UnityArmatureComponent[4];
        UnityArmatureComponent[] plants = new UnityArmatureComponent[4];
        SeedBagCtrl bag = null;
        DropWaterCtrl can = null;
        Load("种土豆", () =>
        {
            Common();
            for (int i = 0; i < 4; i++)
            {
                plots[i] = Boned("Plot", new Vector2(3 * i - 6, -2));
                plants[i] = Boned("Plant", new Vector2(3 * i - 6, 1));
                SeedGrownUp plant = plants[i].gameObject.AddComponent<SeedGrownUp>();
                plant.AnimNames = new[] { "苗1", "苗2" };
                plant.AnimNames2 = new[] { "长1", "长2" };
            }
            bag = Tool<SeedBagCtrl>(new Vector2(6, -4), plots);
            bag.AnimNames = new[] { "种", "埋" };
            can = Tool<DropWaterCtrl>(new Vector2(6, 4), plants);
            can.gameObject.SetActive(false);
            foreach (ItemCtrlBase tool in new ItemCtrlBase[] { bag, can })
            {
                tool.PsDelayTime = 0.5f;
                tool.DelayTime = 2;
                tool.AudioEffect = "闪亮2";
                tool.FailAE = "失败";
            }
            // Only the can's success cue changes, so the 闪亮2 count tracks the bag and the 闪亮3
            // count tracks the can.
            can.AudioEffect = "闪亮3";
            PotatoesMgr mgr = Add<PotatoesMgr>("PotatoesMgr");
            Engine.Set(mgr, "_dropSeed", bag.gameObject);
            Engine.Set(mgr, "_dropWater", can.gameObject);
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 种土豆1"));
        // A plant is not among the bag's targets: the drop logs the fail cue, and 1.2 s later the
        // plant has played no animation.
        Drag(bag.transform.position, plants[0].transform.position);
        Assert.True(Printed("[Audio] 失败"));
        Engine.Run(1.2f);
        Assert.Null(plants[0].animation.lastAnimationName);
        // Per plot, the first name shows 1.2 s after the drop and the second by 2.0 s, with one
        // 闪亮2 per plot; each pass takes 1.2 + 0.8 + 0.6 = 2.6 s. The bag is still active after the
        // fourth plot and is replaced by the can within 1.5 s.
        for (int i = 0; i < 4; i++)
        {
            Drag(bag.transform.position, plots[i].transform.position);
            Engine.Run(1.2f);
            Assert.Equal("种", plots[i].animation.lastAnimationName);
            Engine.Run(0.8f);
            Assert.Equal("埋", plots[i].animation.lastAnimationName);
            Assert.Equal(i + 1, Count("[Audio] 闪亮2"));
            Engine.Run(0.6f);
        }
        Assert.True(bag.gameObject.activeSelf);
        Engine.Run(1.5f);
        Assert.False(bag.gameObject.activeSelf);
        Assert.True(can.gameObject.activeSelf);
        // Two passes water the plants 2.6 s apart; after pass 0 every plant last played 苗1, and
        // after pass 1 长1, the first entries of AnimNames and AnimNames2. Each watering adds one
        // 闪亮3 and one growth cue, 2 × 4 = 8 of each.
        for (int set = 0; set < 2; set++)
        {
            foreach (UnityArmatureComponent plant in plants)
            {
                Drag(can.transform.position, plant.transform.position);
                Engine.Run(2.6f);
            }
            Assert.All(plants, p => Assert.Equal(set == 0 ? "苗1" : "长1", p.animation.lastAnimationName));
            Engine.Run(2.1f);
        }
        Assert.Equal(8, Count("[Audio] 闪亮3"));
        Assert.Equal(8, Count("[Audio] 长大一个级别"));
        Assert.Equal("挖土豆", Scene);
    }

    [Fact]
    public void DiggingFourPlotsSortsPotatoes()
    {
        UnityArmatureComponent[] plots = new UnityArmatureComponent[4];
        DigPotatoCtrl spade = null;
        Load("挖土豆", () =>
        {
            Common();
            for (int i = 0; i < 4; i++)
                plots[i] = Boned("Plot", new Vector2(3 * i - 6, -2));
            spade = Tool<DigPotatoCtrl>(new Vector2(6, 3), plots);
            spade.AnimNames = new[] { "挖", "翻", "出" };
        });
        Engine.Step();
        for (int i = 0; i < 4; i++)
        {
            // The spade hides at the drop and, except after the fourth plot, is back 3.1 s later;
            // each plot adds two 挖1 cues, giving the running total 2i + 2.
            Drag(spade.transform.position, plots[i].transform.position);
            Assert.False(spade.gameObject.activeSelf);
            Assert.Equal("挖", plots[i].animation.lastAnimationName);
            Engine.Run(2.1f);
            Assert.Equal("出", plots[i].animation.lastAnimationName);
            Engine.Run(1);
            Assert.Equal(2 * i + 2, Count("[Audio] 挖1"));
            if (i < 3)
                Assert.True(spade.gameObject.activeSelf);
        }
        Assert.Equal("土豆分类", Scene);
    }

    [Fact]
    public void RinsingFourSecondsFinishesTheWaterOnce()
    {
        PenShuiCtrl hose = null;
        SpriteRenderer water = null;
        List<string> finished = Listen("FinishWater");
        Load("洗土豆", () =>
        {
            Common();
            hose = new GameObject("PenShui", typeof(Collider2D), typeof(PenShuiCtrl)).GetComponent<PenShuiCtrl>();
            Add<ParticleSystem>("Ps", hose.transform);
            water = Add<SpriteRenderer>("Water");
            water.color = new Color(1, 1, 1, 0);
            Engine.Set(hose, "_srWater", water);
        });
        Engine.Step();
        ParticleSystem ps = hose.GetComponentInChildren<ParticleSystem>();
        // The press lands on the hose at the origin; GameObject.Find sees only active objects, so
        // the Finger object must be inactive or gone once the press starts.
        Engine.Press(Vector3.zero);
        Assert.Null(GameObject.Find("Finger"));
        Assert.True(Printed("[Audio] 冲水"));
        Engine.Run(2);
        Assert.True(ps.isPlaying);
        Assert.Equal(0.5f, water.color.a, 2);
        // Two seconds of spraying leave the water at alpha 0.5, and the release stops the
        // particles. The second press adds 2.1 s, for 4.1 s in total, after which FinishWater has
        // come once and the particles are stopped.
        Engine.Release(Vector3.zero);
        Assert.False(ps.isPlaying);
        Assert.True(Printed("停止冲洗土豆音效"));
        Engine.Press(Vector3.zero);
        Engine.Run(2.1f);
        Assert.Single(finished);
        Assert.False(ps.isPlaying);
    }

    [Fact]
    public void MosquitoDiesOnTheThirdHit()
    {
        UnityArmatureComponent bone = null;
        List<string> died = Listen("MosquitoDie");
        Load("打蚊子", () =>
        {
            Common();
            bone = Boned("Mosquito", Vector3.zero, true);
            bone.transform.parent.gameObject.AddComponent<MosquitoCtrl>();
        });
        Transform mosquito = bone.transform.parent;
        HashSet<int> ways = new HashSet<int>();
        // Each step compares the x movement with the facing: moving right (+1) needs a negative
        // localScale.x, and moving left a positive one. Steps without x movement skip the check
        // but still add 0 to the set.
        for (int i = 0; i < 500; i++)
        {
            float x = mosquito.position.x;
            Engine.Step();
            int way = Math.Sign(mosquito.position.x - x);
            if (way != 0)
                Assert.Equal(way, -Math.Sign(mosquito.localScale.x));
            ways.Add(way);
        }
        // xUnit's Subset takes the superset first, so both -1 and 1 must be among the directions
        // seen.
        Assert.Subset(ways, new HashSet<int> { -1, 1 });
        // Each hit is a drag that starts and ends on the mosquito, 0.3 s apart, and only the third
        // sets Hit. Unity's overloaded == makes the destroyed transform equal null by 1.0 s after
        // the third hit, with MosquitoDie sent once.
        for (int hit = 1; hit <= 3; hit++)
        {
            Drag(mosquito.position, mosquito.position);
            Assert.Equal(hit, Count("[Audio] 拍打"));
            Assert.Equal(hit == 3 ? "Hit" : null, bone.animation.lastAnimationName);
            Engine.Run(0.3f);
        }
        Assert.Empty(died);
        Engine.Run(0.7f);
        Assert.True(mosquito == null);
        Assert.Single(died);
    }

    [Fact]
    public void QuiltsMoveOnlyAfterAllQuiltDropAndFoldOnTheirBed()
    {
        UnityArmatureComponent quilt = null;
        Collider2D bed = null, otherBed = null;
        List<string> finished = Listen("FinishOne"), folded = Listen("FoldQuilt");
        Load("叠被子", () =>
        {
            Common();
            bed = Add<Collider2D>("Bed");
            bed.transform.position = new Vector2(-4, 0);
            otherBed = Add<Collider2D>("OtherBed");
            quilt = Boned("Quilt", new Vector2(4, -3), true);
            quilt.transform.parent.GetComponent<Collider2D>().isTrigger = true;
            QuiltCtrl ctrl = quilt.transform.parent.gameObject.AddComponent<QuiltCtrl>();
            ctrl.Target = bed.gameObject;
            ctrl.Offset = new Vector3(0, 0.5f, 0);
            ctrl.RoleName = "Bear";
            ctrl.AudioEffect = "闪亮3";
            ctrl.FailAE = "失败";
        });
        Transform t = quilt.transform.parent;
        Vector3 home = t.position;
        Engine.Step();
        // Before AllQuiltDrop, even a drop on the right bed sends the quilt home and sends no
        // FinishOne.
        Drag(home, bed.transform.position);
        Engine.Run(0.4f);
        Assert.Equal(home, t.position);
        Assert.Empty(finished);
        MessageCenter.DispatchMessage("AllQuiltDrop");
        Drag(home, otherBed.transform.position);
        Assert.True(Printed("[Audio] 失败"));
        Engine.Run(0.4f);
        Assert.Equal(home, t.position);
        // The right drop plays Unfold and parents the quilt to the bed at once. 0.3 s later it
        // rests at bed plus Offset, (-4, 0) + (0, 0.5) = (-4, 0.5, 0), with After played,
        // FinishOne carrying the object name Quilt and FoldQuilt carrying the RoleName Bear.
        Drag(home, bed.transform.position);
        Assert.Equal("Unfold", quilt.animation.lastAnimationName);
        Assert.Same(bed.transform, t.parent);
        Engine.Run(0.3f);
        Assert.Equal(new Vector3(-4, 0.5f, 0), t.position);
        Assert.Equal("After", quilt.animation.lastAnimationName);
        Assert.True(Printed("[Audio] 闪亮3"));
        Assert.Equal(new[] { "Quilt" }, finished);
        Assert.Equal(new[] { "Bear" }, folded);
    }
}
