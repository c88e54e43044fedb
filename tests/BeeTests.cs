using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Armature = DragonBones.UnityArmatureComponent;

public class BeeTests : EngineTest
{
    static bool At(Transform t, float x, float y) => Vector2.Distance(t.position, new Vector2(x, y)) < 0.1f;

    static GameObject Hidden(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(false);
        return go;
    }

    /// <summary>The hint object of a scene that gives hints.</summary>
    static GameObject Finger()
    {
        GameObject finger = Hidden("finger");
        Engine.Set(Add<Finger_Tips>("Finger_Tips"), "_goFinger", finger);
        return finger;
    }

    [Fact]
    public void MakeTheBeeColoursFiveStepsThenCutsTheWings()
    {
        GameObject finger = null, tube = null, colour = null, cutWing = null, cutRight = null, wingLeft = null, wingRight = null;
        GameObject[] colours = new GameObject[4];
        Transform handler = null, canvas = null;
        CutDrawMask mask = null;
        SpriteRenderer sprite = null;
        Load("做蜜蜂", () =>
        {
            mask = Add<Camera>("Main Camera").gameObject.AddComponent<CutDrawMask>();
            canvas = mask.transform;
            mask.brush = new GameObject("brush");
            Engine.Prefab(mask.brush);
            handler = new GameObject("handler").transform;
            mask.objHandler = handler.gameObject;
            Add<VoiceManager>("VoiceManager");
            finger = Finger();
            MakeTheBeesMgr mgr = Add<MakeTheBeesMgr>("MakeTheBeesMgr");
            for (int i = 0; i < 4; i++)
                colours[i] = Hidden("colour" + i);
            Engine.Set(mgr, "_goColors", colours);
            Engine.Set(mgr, "_goZhiTong", tube = new GameObject("tube"));
            Engine.Set(mgr, "_goColor", colour = new GameObject("colour"));
            cutWing = Hidden("CutWing");
            CutWingMgr cut = cutWing.AddComponent<CutWingMgr>();
            sprite = Add<SpriteRenderer>("bee", cutWing.transform);
            sprite.material.color = new Color(1, 1, 1, 0);
            Engine.Set(cut, "_sr", sprite);
            Engine.Set(cut, "_cutRight", cutRight = Hidden("cutRight", cutWing.transform));
            Engine.Set(cut, "_wingLeft", wingLeft = Hidden("wingLeft", cutWing.transform));
            Engine.Set(cut, "_wingRight", wingRight = Hidden("wingRight", cutWing.transform));
            Engine.Set(mgr, "_goCutWing", cutWing);
        });
        Engine.Step();
        Assert.True(Printed("[Audio] 做蜜蜂1"));
        Assert.True(finger.activeSelf && At(finger.transform, 0, 1));

        // A stroke: the handler follows the pointer; each move stamps along the curve, one radius apart.
        int drawn = 0;
        mask.drawing += p => drawn++;
        Engine.Press(new Vector2(0, 0));
        Assert.False(finger.activeSelf);
        Engine.Move(new Vector2(0, 0));
        handler.position = new Vector3(2, 0);
        Engine.Move(new Vector2(2, 0));
        Assert.Equal(5, canvas.childCount);
        Assert.True(At(canvas.GetChild(0), 0, 0) && At(canvas.GetChild(4), 2, 0));
        handler.position = new Vector3(2, 2);
        Engine.Move(new Vector2(2, 2));
        // The pool gave the same five back, now along the new curve, and took them back after rendering.
        Assert.Equal(5, canvas.childCount);
        Assert.Contains(Enumerable.Range(0, 5), i => At(canvas.GetChild(i), 2, 2));
        Assert.All(Enumerable.Range(0, 5), i => Assert.False(canvas.GetChild(i).gameObject.activeSelf));
        Engine.Release(new Vector2(2, 2));
        handler.position = new Vector3(5, 5);
        Engine.Press(new Vector2(5, 5));
        Engine.Move(new Vector2(5, 5));
        Engine.Release(new Vector2(5, 5));
        Assert.Equal(2, drawn);

        for (int i = 0; i < 4; i++)
        {
            MessageCenter.DispatchMessage("FINISH_STEP");
            Engine.Run(0.96f);
            Assert.False(colours[i].activeSelf);
            Engine.Run(0.06f);
            Assert.True(colours[i].activeSelf && finger.activeSelf);
            Assert.Equal(3 - 2 * i, finger.transform.position.y, 3);
        }
        MessageCenter.DispatchMessage("FINISH_STEP");
        Engine.Run(2.02f);
        Assert.True(tube == null && colour == null);
        Assert.False(cutWing.activeSelf);
        Engine.Run(1);
        Assert.True(cutWing.activeSelf);
        Engine.Step();

        MessageCenter.DispatchMessage("FinishSewing");
        Assert.True(cutRight.activeSelf);
        Assert.False(wingLeft.activeSelf);
        MessageCenter.DispatchMessage("FinishSewing");
        Assert.True(wingLeft.activeSelf && wingRight.activeSelf);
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
            Add<Camera>("Main Camera");
            Add<AudioManager>("AudioManager");
            finger = Finger();
            BeePuzzleMgr mgr = Add<BeePuzzleMgr>("BeePuzzleMgr");
            Engine.Set(mgr, "_beeHead", head = new GameObject("head"));
            Engine.Set(mgr, "_beeBody", body = Hidden("body"));
            body.transform.position = new Vector3(0, -2);
            for (int i = 0; i < 6; i++)
            {
                Collider2D target = Add<Collider2D>("target" + i, head.transform);
                target.isTrigger = true;
                target.transform.localPosition = new Vector3(2 * i - 5, 0);
                parts[i] = Add<BeeItemCtrl>(i == 0 ? "蜜蜂触角" : "part" + i);
                parts[i].gameObject.AddComponent<SpriteRenderer>();
                parts[i].gameObject.AddComponent<Collider2D>();
                parts[i].transform.position = new Vector3(2 * i - 5, -4);
                parts[i].Targets = new[] { target.gameObject };
                SpriteRenderer tip = Add<SpriteRenderer>("tip" + i);
                tip.color = new Color(1, 1, 1, 0);
                parts[i].Tips = new[] { tip.gameObject };
                parts[i].AudioEffect = "放置标签";
                parts[i].FailAE = "失败";
            }
        });
        Engine.Step();
        Assert.True(finger.activeSelf && At(finger.transform, -5, -4));

        // The antenna dropped on the wrong spot goes back home.
        SpriteRenderer tip0 = parts[0].Tips[0].GetComponent<SpriteRenderer>();
        Engine.Press(new Vector2(-5, -4));
        Assert.Equal(1, tip0.color.a);
        Engine.Move(new Vector2(-3, 0));
        Engine.Release(new Vector2(-3, 0));
        Assert.True(Printed("[Audio] 失败"));
        Engine.Run(0.32f);
        Assert.True(At(parts[0].transform, -5, -4));
        Assert.Equal(0, tip0.color.a);
        Assert.Equal(0, parts[0].GetComponent<SpriteRenderer>().sortingOrder);

        for (int i = 0; i < 6; i++)
        {
            Engine.Press(new Vector2(2 * i - 5, -4));
            Engine.Move(new Vector2(2 * i - 5, 0.3f));
            Engine.Release(new Vector2(2 * i - 5, 0.3f));
            Engine.Run(0.52f);
            Assert.True(At(parts[i].transform, 2 * i - 5, 0));
            Assert.Equal(i + 1, Engine.Log.Count(l => l == "[Audio] 放置标签"));
        }
        Assert.False(finger.activeSelf);
        Assert.True(body.activeSelf);
        Engine.Run(1.5f);
        // The head came to rest at (0, 2.3) and now flies up with the body.
        Assert.True(head.transform.parent == body.transform && body.transform.position.y > -2);
        Assert.Equal(4.3f, head.transform.localPosition.y, 2);
        Assert.Equal(0.6f, head.transform.localScale.x, 3);
        Engine.Run(1.9f);
        Assert.Equal("拼蜜蜂", Scene);
        Engine.Run(0.2f);
        Assert.Equal("保护蜜蜂", Scene);
    }
}
