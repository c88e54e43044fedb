/*
 * Runs the school chain of scenes in the engine harness, from packing the bag through name
 * stickers and queueing for the bus to driving it. Each test lays out objects with Point and Box
 * inside Load and wires manager fields by name with Engine.Set. It then drags and runs simulated
 * time, checking audio cues, activity, parents, camera size and the scene name. The constructor
 * starts listening for PLAY_GAMEOVER_ANIM before each test loads, so _comics counts the closing
 * comic in the sticker and bus tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class SchoolTests : EngineTest
{
    private readonly List<string> _comics;

    /// <summary>The education comic that PLAY_GAMEOVER_ANIM asks for is in no file: the test listens.</summary>
    public SchoolTests() => _comics = Listen("PLAY_GAMEOVER_ANIM");

    /// <summary>
    /// With no parent, the point stays at the root, so its local position is also its world
    /// position; under a parent, x and y are relative to it.
    /// </summary>
    private static Transform Point(string name, float x, float y, Transform parent = null)
    {
        Transform point = new GameObject(name).transform;
        point.SetParent(parent);
        point.localPosition = new Vector3(x, y);
        return point;
    }

    private static GameObject Box(string name, float x, float y, Transform parent = null)
    {
        GameObject box = Point(name, x, y, parent).gameObject;
        box.AddComponent<Collider2D>().isTrigger = true;
        return box;
    }

    private static void Drag(Component item, Vector2 to) => Drag(item.transform.position, to);

    private static int Played(string sound) => Count("[Audio] " + sound);

    [Fact]
    public void PackTheBag()
    {
        GameObject[] all = new GameObject[6];
        Load("整理书包", () =>
        {
            Common();
            for (int i = 0; i < 6; i++)
            {
                // Item i lies at x = 2i - 5 (-5 to 5) on y = -3. Items 0 to 3 get a hidden target
                // straight above at y = 3, item 4 is the car toy and item 5 the other toy.
                all[i] = Box("Item" + i, 2 * i - 5, -3);
                if (i < 4)
                {
                    GameObject target = Box("Target" + i, 2 * i - 5, 3);
                    target.AddComponent<SpriteRenderer>().enabled = false;
                    all[i].AddComponent<ShouShiCtrl>().Target = target;
                    continue;
                }
                all[i].AddComponent<UnityArmatureComponent>();
                all[i].AddComponent<ToyCtrl>().IsCar = i == 4;
                all[i].GetComponent<ToyCtrl>().AudioEffect = "拍打";
            }
            // Everything starts inactive; after one step, item 2 is expected active and item 3
            // not.
            Array.ForEach(all, go => go.SetActive(false));
            Engine.Set(Add<ShouShiMgr>("ShouShiMgr"), "_goArr", all);
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 整理书包1") && all[2].activeSelf && !all[3].activeSelf);
        ShouShiCtrl[] items = all.Take(4).Select(go => go.GetComponent<ShouShiCtrl>()).ToArray();

        // Dropped away from its target, whose outline shows while dragging, an item goes home.
        Engine.Press(all[0].transform.position);
        Engine.Move(new Vector2(0, 0));
        Assert.True(items[0].Target.GetComponent<SpriteRenderer>().enabled);
        Engine.Release(new Vector2(0, 0));
        Engine.Run(0.4f);
        Assert.Equal(-5, all[0].transform.position.x);
        // all[5] is expected active only from the fourth pass on, once three items are placed;
        // each placed item ends up parented to its target.
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i > 2, all[5].activeSelf);
            Drag(items[i], items[i].Target.transform.position);
            Engine.Run(0.4f);
            Assert.Equal(items[i].Target.transform, items[i].transform.parent);
        }

        // The teddy walks off in six seconds and does not count; the car takes three, once however tapped.
        Drag(all[5].transform, all[5].transform.position);
        Assert.True(Printed("[Audio] 整理书包3") && Printed("[Audio] 拍打"));
        Engine.Run(6);
        Assert.False(all[5].activeSelf || Printed("[Audio] 闪亮2"));
        // The second tap adds no 整理书包2 cue. 闪亮2 comes by 3 s after the taps, and the scene changes
        // between 6.9 and 7.1 s after them.
        Drag(all[4].transform, all[4].transform.position);
        Drag(all[4].transform, all[4].transform.position);
        Assert.Equal(1, Played("整理书包2"));
        Engine.Run(3);
        Assert.Equal(1, Played("闪亮2"));
        Engine.Run(3.9f);
        Assert.Equal("整理书包", Scene);
        Engine.Run(0.2f);
        Assert.Equal("名字贴", Scene);
    }

    [Fact]
    public void NameStickers()
    {
        GameObject[] bags = new GameObject[2];
        Load("名字贴", () =>
        {
            Common();
            GameObject[] clothes = new GameObject[2], sewing = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                // Each bag starts at (0, -8). It holds a spot at local (2, 0) with a transparent
                // label, a pocket tagged PosCol at (-1, 0), and a sticker at (-4, -3) that targets
                // the spot.
                bags[i] = Point("Bag" + i, 0, -8).gameObject;
                GameObject spot = Box("Spot", 2, 0, bags[i].transform);
                Add<SpriteRenderer>("Label", spot.transform).color = new Color(1, 1, 1, 0);
                Box("Pocket", -1, 0, bags[i].transform).tag = "PosCol";
                Box("Sticker", -4, -3, bags[i].transform).AddComponent<MingZiTieCtrl>().Target = spot;
                Engine.Prefab(clothes[i] = new GameObject("Clothe"));
                Engine.Prefab(sewing[i] = new GameObject("Sewing"));
            }
            MingZiTieMgr mgr = Add<MingZiTieMgr>("MingZiTieMgr");
            Engine.Set(mgr, "_targets", bags.ToArray());
            Engine.Set(mgr, "_clothes", clothes);
            Engine.Set(mgr, "_preTarget", sewing);
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 名字贴1"));
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(1);
            // Each second, one of the bags not yet destroyed is expected at y = 1; b != null uses
            // Unity's overloaded comparison, so the bag destroyed in the previous pass is skipped.
            GameObject bag = bags.Single(b => b != null && b.transform.position.y == 1);
            MingZiTieCtrl sticker = bag.GetComponentInChildren<MingZiTieCtrl>();
            Drag(sticker, bag.transform.Find("Pocket").position);
            // A pocket drop fails with one of two prompts. The spot drop counts 放置标签, the label is
            // opaque 1.1 s later, and the bag is destroyed 1.3 s after that.
            Assert.True(Printed("[Audio] 失败") && (Printed("[Audio] 名字贴2") || Printed("[Audio] 名字贴3")));
            Engine.Run(0.4f);
            Drag(sticker, sticker.Target.transform.position);
            Assert.Equal(i + 1, Played("放置标签"));
            Engine.Run(1.1f);
            Assert.Equal(1, sticker.Target.GetComponentInChildren<SpriteRenderer>().color.a);
            Engine.Run(1.3f);
            Assert.True(bag == null);
        }
        // Two seconds after the second bag, the camera is zoomed in to size 1.
        Engine.Run(2);
        Assert.Equal(1, Camera.main.orthographicSize);
        // The sewing part sends FinishSewing: the camera zooms out, the pair goes and the next comes.
        for (int i = 0; i < 2; i++)
        {
            Assert.NotNull(GameObject.Find("Sewing(Clone)"));
            MessageCenter.DispatchMessage("FinishSewing");
            Engine.Run(1.1f);
            Assert.Equal(5.3f, Camera.main.orthographicSize);
            // Two seconds pass before the next FinishSewing. After the second one, the clothes
            // clone is gone, one 闪亮2 is logged, and the comic comes between 2.1 and 2.6 s later.
            Engine.Run(2 - i);
        }
        Assert.True(GameObject.Find("Clothe(Clone)") == null && Played("闪亮2") == 1 && _comics.Count == 0);
        Engine.Run(0.5f);
        Assert.Single(_comics);
    }

    [Fact]
    public void QueueAndBoard()
    {
        RoleSortCtrl[] roles = new RoleSortCtrl[6];
        GameObject[] sides = new GameObject[6];
        UnityArmatureComponent bus = null;
        GameObject finger = null;
        Load("排队", () =>
        {
            finger = Common();
            bus = Add<UnityArmatureComponent>("Bus");
            // Door (-9, 1) and Step (-7, 1) are the walk points handed to every side object. The
            // queue spots lie at x = 2i - 5 on y = -3 and the slots above them on y = 1, while the
            // roles start on y = -6 with their colliders off.
            Transform[] points = { Point("Door", -9, 1), Point("Step", -7, 1) }, spots = new Transform[6];
            for (int i = 0; i < 6; i++)
            {
                spots[i] = Point("Spot" + i, 2 * i - 5, -3);
                GameObject number = new GameObject("Number"), role = Box("浣熊" + (i + 1), 2 * i - 5, -6);
                number.SetActive(false);
                role.GetComponent<Collider2D>().enabled = false;
                role.AddComponent<UnityArmatureComponent>();
                roles[i] = role.AddComponent<RoleSortCtrl>();
                roles[i].Target = Box("Slot" + i, 2 * i - 5, 1);
                roles[i].AudioEffect = "拍打";
                roles[i].FailAE = "失败";
                Engine.Set(roles[i], "_goTipsNum", number);
                RoleSideParent side = Add<RoleSideParent>("Side" + i);
                side.Name = role.name;
                side.Index = 2;
                sides[i] = Add<UnityArmatureComponent>("RoleSide", side.transform).gameObject;
                sides[i].SetActive(false);
                Engine.Set(side, "_goRoleSide", sides[i]);
                Engine.Set(side, "_goTipsNum", number);
                Engine.Set(side, "_trans", points);
            }
            RoleSortMgr mgr = Add<RoleSortMgr>("RoleSortMgr");
            Engine.Set(mgr, "_roles", roles.Select(r => r.gameObject).ToArray());
            Engine.Set(mgr, "_trans", spots);
            Engine.Set(mgr, "_busBone", bus);
        });
        Engine.Run(1.1f);
        Assert.True(Printed("[Audio] 排队1") && Printed("[Audio] 打散") && finger.activeSelf);
        // Sorting lets any order pass, but the six roles must stand on six distinct spot x values.
        Assert.Equal(new float[] { -5, -3, -1, 1, 3, 5 }, roles.Select(r => r.transform.position.x).OrderBy(x => x));

        // Released after touching another role's slot, a role plays its fail sound and goes back.
        Drag(roles[0], roles[1].Target.transform.position);
        Assert.True(Printed("[Audio] 失败"));
        Engine.Run(0.4f);
        // Each correct drop adds one 拍打; 0.4 s later the role is inactive and its side object
        // active.
        for (int i = 0; i < 6; i++)
        {
            Drag(roles[i], roles[i].Target.transform.position);
            Assert.Equal(i + 1, Played("拍打"));
            Engine.Run(0.4f);
            Assert.True(!roles[i].gameObject.activeSelf && sides[i].activeSelf);
        }
        Assert.True(!finger.activeSelf && bus.animation.lastAnimationName == "Open");
        // A second later the roles walk to the door, pausing a second on the way.
        Engine.Run(4.5f);
        // All side objects are active 4.5 s after the last drop and all hidden 1.4 s later, when
        // the bus has played Close. 车启动 follows after 1 s, and the next scene after another
        // second.
        Assert.True(sides.All(s => s.activeSelf));
        Engine.Run(1.4f);
        Assert.True(sides.All(s => !s.activeSelf) && bus.animation.lastAnimationName == "Close");
        Engine.Run(1);
        Assert.True(Printed("[Audio] 车启动"));
        Engine.Run(1);
        Assert.Equal("开校巴", Scene);
    }

    [Fact]
    public void DriveTheBus()
    {
        Transform[] bgs = new Transform[3];
        Transform bus = null;
        GameObject finger = null, car = null;
        Load("开校巴", () =>
        {
            finger = Common();
            // Bg0 starts at x = 0, Bg1 at -20 and Bg2 at 0. Only the first two are BgMoveCtrl and
            // listed in _goBgs, while the TestMove one gets the same reset and origin points.
            Transform reset = Point("Reset", 20, 0), origin = Point("Origin", -20, 0);
            GameObject prop = Box("Prop", 0, 0), school = Box("YouErYuan", 0, 0);
            for (int i = 0; i < 3; i++)
            {
                Component move = Point("Bg" + i, -20 * (i % 2), 0).gameObject.AddComponent(i < 2 ? typeof(BgMoveCtrl) : typeof(TestMove));
                Engine.Set(move, "ResetPoint", reset);
                Engine.Set(move, "OriginPoint", origin);
                bgs[i] = move.transform;
            }
            // The bus lane is y = 0.86 and the other lane y = -3.2. The first cone lies in the bus
            // lane, the second in the lower lane and the car in the upper lane, all on Bg0.
            Box("Cone", -6, 0.86f, bgs[0]).tag = "ItemCol";
            Box("Cone", -12, -3.2f, bgs[0]).tag = "ItemCol";
            car = Box("Car", -16, 0.86f, bgs[0]);
            car.tag = "CarCol2";
            prop.tag = "ItemCol";
            prop.AddComponent<SpriteRenderer>();
            school.tag = "YouErYuan";
            school.GetComponent<Collider2D>().size = new Vector2(4, 10);
            Engine.Prefab(prop);
            Engine.Prefab(school);
            BgManager mgr = Add<BgManager>("BgManager");
            mgr._goBgs = bgs.Take(2).Select(b => b.gameObject).ToArray();
            Engine.Set(mgr, "_preItem", new[] { prop });
            Engine.Set(mgr, "_points", new[] { Point("P0", -5, -3.2f), Point("P1", -12, -3.2f) });
            Engine.Set(mgr, "_srYouErYuan", school);
            bus = Box("Bus", -3, 0.86f).transform;
            bus.gameObject.AddComponent<UnityArmatureComponent>();
            bus.gameObject.AddComponent<BusCtrl>();
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 开校巴1") && Printed("[Audio] 2_BGM") && finger.activeSelf);

        // At a cone the backgrounds stop and the swipe hint shows, the first time only; a swipe drives on.
        for (int i = 0; i < 2; i++)
        {
            // Pass i waits for the (i + 1)th brake cue; half a second later Bg0 has not moved, and
            // the hint shows at the bus's x = -3 on pass 0 only. Swiping down, then up, moves the
            // bus from 0.86 to -3.2 and back, and the backgrounds scroll on toward +x.
            RunUntil(() => Played("刹车声") > i);
            float x = bgs[0].position.x;
            Engine.Run(0.5f);
            Assert.Equal(x, bgs[0].position.x);
            Assert.Equal(i == 0, finger.activeSelf && finger.transform.position.x == -3);
            Drag(bus, bus.position + new Vector3(0, i == 0 ? -2 : 2));
            Engine.Run(0.3f);
            Assert.Equal(i == 0 ? -3.2f : 0.86f, bus.position.y);
            Assert.True(bgs[0].position.x > x && !finger.activeSelf);
        }
        // Beside the car no swipe counts.
        RunUntil(() => car.transform.position.x > -3.5f);
        // The 甩1 count stays at the two lane changes made at the cones.
        Drag(bus, bus.position + new Vector3(0, -2));
        Assert.Equal(2, Played("甩1"));

        // At a lower frame rate a frame's step passes over the reset point.
        Time.timeScale = 1.75f;
        // Bg0 scrolls toward +x from 0, so a negative x means it passed the reset point at 20 and
        // wrapped toward the origin point at -20. Afterwards the TestMove background is also
        // expected at negative x, and Bg0 keeps one or two of the three children placed on it.
        RunUntil(() => bgs[0].position.x < 0);
        Time.timeScale = 1;
        Assert.InRange(bgs[0].childCount, 1, 2);
        Assert.True(bgs[2].position.x < 0);
        // The comic is expected between 2.4 and 2.6 s after the 闪亮3 cue.
        RunUntil(() => Printed("[Audio] 闪亮3"));
        Engine.Run(2.4f);
        Assert.Empty(_comics);
        Engine.Run(0.2f);
        Assert.Single(_comics);
    }
}
