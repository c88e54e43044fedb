using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using Xunit;

public class SchoolTests : EngineTest
{
    /// <summary>Camera, voices, sounds and the hint finger, as each school scene holds them.</summary>
    private static GameObject Common()
    {
        Add<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);
        Add<VoiceManager>("VoiceManager");
        Add<AudioManager>("AudioManager");
        Finger_Tips tips = Add<Finger_Tips>("Finger_Tips");
        GameObject finger = new GameObject("Finger");
        finger.transform.SetParent(tips.transform);
        finger.SetActive(false);
        Engine.Set(tips, "_goFinger", finger);
        return finger;
    }

    private static Collider2D Box(string name, float x, float y, Transform parent = null)
    {
        Collider2D box = Add<Collider2D>(name, parent);
        box.transform.localPosition = new Vector3(x, y);
        box.isTrigger = true;
        return box;
    }

    private static void Drag(Component item, Vector2 to)
    {
        Engine.Press(item.transform.position);
        Engine.Move(to);
        Engine.Release(to);
    }

    private static void Until(Func<bool> done)
    {
        for (int i = 0; i < 2000 && !done(); i++)
            Engine.Step();
    }

    private static int Played(string sound) => Engine.Log.Count(l => l == "[Audio] " + sound);

    [Fact]
    public void PackTheBag()
    {
        ShouShiCtrl[] items = new ShouShiCtrl[4];
        ToyCtrl[] toys = new ToyCtrl[2];
        Load("整理书包", () =>
        {
            Common();
            GameObject[] all = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                Collider2D box = Box("Item" + i, 2 * i - 5, -3);
                all[i] = box.gameObject;
                if (i < 4)
                {
                    items[i] = all[i].AddComponent<ShouShiCtrl>();
                    items[i].Target = Box("Target" + i, 2 * i - 5, 3).gameObject;
                    items[i].Target.AddComponent<SpriteRenderer>().enabled = false;
                    continue;
                }
                all[i].AddComponent<UnityArmatureComponent>();
                toys[i - 4] = all[i].AddComponent<ToyCtrl>();
                toys[i - 4].IsCar = i == 4;
                toys[i - 4].AudioEffect = "拍打";
                all[i].SetActive(false);
            }
            all[3].SetActive(false);
            Engine.Set(Add<ShouShiMgr>("ShouShiMgr"), "_goArr", all);
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 整理书包1"));
        Assert.False(items[3].gameObject.activeSelf);

        // Dropped away from its target (shown while dragging), an item goes home.
        Engine.Press(items[0].transform.position);
        Engine.Move(new Vector2(0, 0));
        Assert.True(items[0].Target.GetComponent<SpriteRenderer>().enabled);
        Engine.Release(new Vector2(0, 0));
        Engine.Run(0.4f);
        Assert.Equal(-5, items[0].transform.position.x);
        Assert.False(items[0].Target.GetComponent<SpriteRenderer>().enabled);

        for (int i = 0; i < 3; i++)
        {
            Assert.False(toys[0].gameObject.activeSelf);
            Drag(items[i], items[i].Target.transform.position);
            Engine.Run(0.4f);
            Assert.Equal(items[i].Target.transform, items[i].transform.parent);
        }
        Assert.True(toys[0].gameObject.activeSelf && toys[1].gameObject.activeSelf);
        Drag(items[3], items[3].Target.transform.position);
        Engine.Run(0.4f);

        // The teddy walks off in six seconds and does not count; the car takes three and does.
        Drag(toys[1], toys[1].transform.position);
        Assert.True(Printed("[Audio] 整理书包3") && Printed("[Audio] 拍打"));
        Engine.Run(6);
        Assert.False(toys[1].gameObject.activeSelf);
        Assert.False(Printed("[Audio] 闪亮2"));
        // A second tap on the car on its way counts nothing more.
        Drag(toys[0], toys[0].transform.position);
        Drag(toys[0], toys[0].transform.position);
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
                bags[i] = new GameObject("Bag" + i);
                bags[i].transform.position = new Vector3(0, -8);
                Collider2D spot = Box("Spot", 2, 0, bags[i].transform);
                Add<SpriteRenderer>("Label", spot.transform).color = new Color(1, 1, 1, 0);
                Box("Pocket", -1, 0, bags[i].transform).gameObject.tag = "PosCol";
                Box("Sticker", -4, -3, bags[i].transform).gameObject.AddComponent<MingZiTieCtrl>().Target = spot.gameObject;
                Engine.Prefab(clothes[i] = new GameObject("Clothe"));
                Engine.Prefab(sewing[i] = new GameObject("Sewing"));
            }
            MingZiTieMgr mgr = Add<MingZiTieMgr>("MingZiTieMgr");
            Engine.Set(mgr, "_targets", bags.ToArray());
            Engine.Set(mgr, "_clothes", clothes);
            Engine.Set(mgr, "_preTarget", sewing);
        });
        int comics = 0;
        MessageCenter.MsgHandler comic = m => comics++;
        MessageCenter.AddMsgListener("PLAY_GAMEOVER_ANIM", comic);
        Engine.Step();
        Assert.True(Printed("[Audio] 名字贴1"));
        GameObject first = null;
        for (int i = 0; i < 2; i++)
        {
            Engine.Run(1);
            GameObject bag = bags.Single(b => b != null && b.transform.position.y == 1);
            Assert.NotEqual(first, bag);
            first = bag;
            MingZiTieCtrl sticker = bag.GetComponentInChildren<MingZiTieCtrl>();
            Drag(sticker, bag.transform.Find("Pocket").position);
            Assert.True(Printed("[Audio] 失败") && (Printed("[Audio] 名字贴2") || Printed("[Audio] 名字贴3")));
            Engine.Run(0.4f);
            Drag(sticker, sticker.Target.transform.position);
            Assert.Equal(i + 1, Played("放置标签"));
            Engine.Run(1.1f);
            Assert.Equal(1, sticker.Target.GetComponentInChildren<SpriteRenderer>().color.a);
            Engine.Run(1.3f);
            Assert.True(bag == null);
        }
        Assert.NotNull(GameObject.Find("Clothe(Clone)"));
        Engine.Run(2);
        Assert.Equal(1, Camera.main.orthographicSize);
        // The sewing part sends FinishSewing: the camera zooms out, the pair goes and the next comes.
        for (int i = 0; i < 2; i++)
        {
            MessageCenter.DispatchMessage("FinishSewing");
            Engine.Run(1.1f);
            Assert.Equal(5.3f, Camera.main.orthographicSize);
            Assert.Equal(i, Played("闪亮2"));
            Assert.Equal(i == 0, GameObject.Find("Clothe(Clone)") != null);
            Engine.Run(2 - i);
        }
        Assert.Equal(1, Played("闪亮2"));
        Assert.Equal(0, comics);
        Engine.Run(0.5f);
        Assert.Equal(1, comics);
        MessageCenter.RemoveMsgListener("PLAY_GAMEOVER_ANIM", comic);
    }
}
