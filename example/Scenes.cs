using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes of the front of the game, each built in code with just the objects that its scripts need,
/// as the scene file would hold them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Registers the loading scene, the entrance, the level select and the whack-a-mole level.
    /// </summary>
    public static void AddAll()
    {
        Engine.AddScene("加载", () => new GameObject("TestLoadScene", typeof(TestLoadScene)));
        Engine.AddScene("游戏入口", () => Entrance(false));
        Engine.AddScene("关卡选择", LevelSelect);
        Engine.AddScene("打地鼠", HitMouse);
    }

    public static void Entrance(bool english)
    {
        new GameObject("LanguageMgr", typeof(LanguageMgr)).GetComponent<LanguageMgr>().English = english;
        new GameObject("VoiceManager", typeof(VoiceManager));
        new GameObject("AudioManager", typeof(AudioManager));
        EntranceItemLangMgr root = new GameObject("Root", typeof(EntranceItemLangMgr)).GetComponent<EntranceItemLangMgr>();
        root.CNItems = new[] { Child("标题", root.transform) };
        root.ENGItems = new[] { Child("Title", root.transform) };
        GameStart gameStart = new GameObject("GameStart", typeof(GameStart)).GetComponent<GameStart>();
        Engine.Set(gameStart, "_btnStart", Button("开始按钮"));
    }

    /// <summary>
    /// Five items 500 apart in each language, the first in the centre.
    /// </summary>
    public static void LevelSelect()
    {
        GameSelectMgr mgr = new GameObject("GameSelectMgr", typeof(GameSelectMgr)).GetComponent<GameSelectMgr>();
        Engine.Set(mgr, "_btnPre", Button("上一个"));
        Engine.Set(mgr, "_btnNext", Button("下一个"));
        Engine.Set(mgr, "_btnConfirm", Button("确定"));
        mgr.ItemCN = Child("ItemCN", null);
        mgr.ItemENG = Child("ItemENG", null);
        mgr.ItemCNList = Items(mgr.ItemCN.transform, "");
        mgr.ItemENGList = Items(mgr.ItemENG.transform, "ENG");
        mgr.ItemCN.SetActive(false);
        mgr.ItemENG.SetActive(false);
    }

    public static void HitMouse()
    {
        GameObject mouse = new GameObject("地鼠", typeof(Collider2D), typeof(HitMouseCtrl));
        Child("地鼠骨骼", mouse.transform).AddComponent<UnityArmatureComponent>();
        Engine.Prefab(mouse);
        Transform[] holes = new Transform[4];
        for (int i = 0; i < holes.Length; i++)
        {
            holes[i] = Child("洞" + i, null).transform;
            holes[i].position = new Vector3(-3 + 2 * i, -2, 0);
        }
        HitMouseMgr mgr = new GameObject("HitMouseMgr", typeof(HitMouseMgr)).GetComponent<HitMouseMgr>();
        Engine.Set(mgr, "_preMouse", mouse);
        Engine.Set(mgr, "_mousePos", holes);
    }

    /// <summary>
    /// A child's tap on a UI button.
    /// </summary>
    public static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    private static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    private static Button Button(string name)
    {
        return new GameObject(name, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
    }

    private static List<GameObject> Items(Transform parent, string suffix)
    {
        string[] sceneNames = { "整理书包", "做蜜蜂", "忍者小游戏", "小游戏", "打地鼠" };
        float[] x = { 0, 500, 1000, -1000, -500 };
        List<GameObject> items = new List<GameObject>();
        for (int i = 0; i < sceneNames.Length; i++)
        {
            GameObject item = new GameObject(sceneNames[i] + suffix, typeof(GameSceneName), typeof(UnityArmatureComponent));
            item.transform.SetParent(parent, false);
            item.transform.localPosition = new Vector3(x[i], 0, 0);
            item.transform.localScale = Vector3.one * (i == 0 ? 100 : 70);
            item.GetComponent<GameSceneName>().SceneName = sceneNames[i];
            items.Add(item);
        }
        return items;
    }
}
