/*
 * Builds 忍者小游戏 through LoadNinja and drives rounds by clicking buttons and running time. The scene
 * holds a nine-button level menu, hidden fail and pass panels, a timer, a tips panel, a VS
 * armature, intro objects for each language, and nine level prefabs for NinjaManager. The fixture
 * fields point at the most recent build, so a test that reloads calls LoadNinja again first.
 * Assertions read armature clip names, texts, panel offsets, activity and the NinjaLevel values in
 * PlayerPrefs.
 */
using System;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The ninja game (忍者小游戏): level menu, tips, intros, timed rounds and their panels.</summary>
public class NinjaTests : EngineTest
{
    private NinjaUI _ui;
    private GameObject[] _chinese, _english;
    private Button[] _levels, _failButtons, _passButtons;
    private Button _tipsButton;
    private Text[] _tips;
    private Text _time;
    private GameObject _mask;
    private GameObject _vs;

    public NinjaTests()
    {
        // These are static and outlive scene loads, so each test turns the tips back on.
        NinjaUI.Tips1 = NinjaUI.Tips2 = NinjaTips.TipsBool = true;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>();
    }

    /// <summary>A hidden result panel: its mask aside, its buttons on a background below.</summary>
    private static Button[] ResultPanel(string name, string mask, params string[] buttons)
    {
        // The mask starts 1000 to the right and the button background 1000 below; the tests later
        // find them at x 0 and y -220, once the panel has slid them in.
        Transform panel = Ui<RectTransform>(name, null);
        Ui<RectTransform>(mask, panel).localPosition = new Vector3(1000, 0);
        Transform background = Ui<RectTransform>("Background", panel);
        background.localPosition = new Vector3(0, -1000);
        panel.gameObject.SetActive(false);
        return buttons.Select(b => Ui<Button>(b, background)).ToArray();
    }

    /// <summary>
    /// Five objects per language; index 3 is the ReadyGo armature and the rest are plain objects
    /// named by index.
    /// </summary>
    private static GameObject[] Language(string name) => Enumerable.Range(0, 5)
        .Select(i => i == 3 ? new GameObject(name + "ReadyGo", typeof(UnityArmatureComponent)) : new GameObject(name + i)).ToArray();

    /// <summary>Loads 忍者小游戏 as its scene holds it and runs the frame of Start.</summary>
    private void LoadNinja(bool english = false)
    {
        Load("忍者小游戏", () =>
        {
            // English is set on LanguageMgr before anything reads it, and it picks which intro
            // objects show.
            Add<LanguageMgr>("LanguageMgr").English = english;
            Common();
            Transform scroll = Ui<NinjaScrollRect>("ScrollRect", Ui<RectTransform>("LevelMenu", null)).transform;
            Transform content = Ui<RectTransform>("Content", scroll);
            _levels = new Button[9];
            // Buttons sit 300 apart in x; only the first three start interactable.
            for (int i = 0; i < 9; i++)
            {
                _levels[i] = Ui<Button>("Level" + (i + 1), content);
                _levels[i].transform.localPosition = new Vector3(300 * i, 0);
                _levels[i].interactable = i < 3;
            }
            _failButtons = ResultPanel("FailPanel", "失败遮罩", "Again", "Exit");
            _passButtons = ResultPanel("PassPanel", "过关遮罩", "Next", "Exit1");
            _time = Ui<Text>("Time", Ui<RectTransform>("TimePanel", null));
            Transform tipsPanel = Ui<RectTransform>("TipsPanel", null);
            _tips = Enumerable.Range(1, 3).Select(i => Ui<Text>("Tips" + i, tipsPanel)).ToArray();
            _tipsButton = Ui<Button>("TipsButton", tipsPanel);
            _time.transform.parent.gameObject.SetActive(false);
            tipsPanel.gameObject.SetActive(false);
            GameObject effect = new GameObject("UnlockEffect", typeof(ParticleSystem));
            Engine.Prefab(effect);
            _vs = new GameObject("VS", typeof(UnityArmatureComponent));
            _vs.SetActive(false);
            _mask = new GameObject("Mask");
            _ui = Add<NinjaUI>("NinjaUI");
            _ui.Chinese = _chinese = Language("Chinese");
            _ui.English = _english = Language("English");
            (string, object)[] fields = { ("_levelBtns", _levels), ("_againBtn", _failButtons[0]), ("_exitBtn", _failButtons[1]),
                ("_nextBtn", _passButtons[0]), ("_exitBtn1", _passButtons[1]), ("_timeUI", _time), ("_scrollRect", scroll),
                ("tipsText", _tips), ("_texiao", effect.GetComponent<ParticleSystem>()), ("_tips", _tipsButton), ("_VsDB", _vs.GetComponent<UnityArmatureComponent>()), ("_mask", _mask) };
            // Writes each private NinjaUI field named in the table above.
            foreach ((string field, object value) in fields)
                Engine.Set(_ui, field, value);
            NinjaManager manager = Add<NinjaManager>("NinjaManager");
            // The clones of these prefabs appear as NinjaLevelN(Clone), which the tests look up by
            // name.
            GameObject[] prefabs = Enumerable.Range(0, 9).Select(i => new GameObject("NinjaLevel" + i)).ToArray();
            Array.ForEach(prefabs, Engine.Prefab);
            Engine.Set(manager, "_preLevels", prefabs);
            Engine.Set(manager, "_ninjaUI", _ui);
        });
        Engine.Step();
    }

    private static void Click(Button button) => button.onClick.Invoke();

    private static string Clip(GameObject armature) => armature.GetComponent<UnityArmatureComponent>().animation.lastAnimationName;

    /// <summary>
    /// Result buttons sit under Background, under the panel, so going two parents up reaches the
    /// panel.
    /// </summary>
    private static GameObject Panel(Button[] buttons) => buttons[0].transform.parent.parent.gameObject;

    private static bool Shown(Component child) => child.transform.parent.gameObject.activeSelf;

    [Fact]
    public void TutorialThenTimedRoundIsPassedAndUnlocksLevelFour()
    {
        LoadNinja();
        Assert.True(_chinese.Take(4).All(o => o.activeSelf) && _english.Take(4).All(o => !o.activeSelf));
        // Within 0.6 s of clicking level 1, the menu hides and the timer and the three tips show.
        Click(_levels[0]);
        Engine.Run(0.6f);
        Assert.False(Shown(_levels[0].transform.parent.parent));
        Assert.True(Shown(_time) && Shown(_tipsButton));
        Assert.Equal(new[] { "拖动手指移动忍者，避开攻击", "往指定方向滑动进行跳跃", "撑到指定时间就算赢" }, _tips.Select(t => t.text));
        Click(_tipsButton);
        Assert.False(Shown(_tipsButton));
        Assert.NotNull(GameObject.Find("NinjaLevel0(Clone)"));
        // The tutorial level ends its round itself; passing it unlocks nothing.
        NinjaManager.Instance.SetNext();
        Engine.Run(0.6f);
        Assert.Equal(0, PlayerPrefs.GetInt("NinjaLevel3"));
        Assert.Equal(0, Panel(_passButtons).transform.Find("过关遮罩").localPosition.x);
        Assert.Equal(-220, _passButtons[0].transform.parent.localPosition.y);

        // Next clears TipsBool and hides the panel; 0.6 s later VS plays NinjiaVsSushi, and a
        // second after that ReadyGo plays.
        Click(_passButtons[0]);
        Assert.False(NinjaTips.TipsBool);
        Assert.False(Panel(_passButtons).activeSelf);
        Engine.Run(0.6f);
        Assert.Equal("NinjiaVsSushi", Clip(_vs));
        Assert.True(Printed("[Audio] vs"));
        Engine.Run(1f);
        Assert.False(_vs.activeSelf);
        Assert.Equal("ReadyGo", Clip(_chinese[3]));
        Engine.Run(1f);
        Assert.NotNull(GameObject.Find("NinjaLevel0(Clone)"));
        // Just after the round starts the timer reads 09.x; ten seconds later it reads 0.0, the
        // level clone is gone and NinjaLevel3 is 2.
        Assert.StartsWith("09.", _time.text);
        Engine.Run(10f);
        Assert.Equal("0.0", _time.text);
        Assert.Null(GameObject.Find("NinjaLevel0(Clone)"));
        Assert.True(Panel(_passButtons).activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("NinjaLevel3"));

        // Next reloads; within 0.04 s NinjaLevel3 is 3 and the content sits at x -900, which
        // centres button 3 at x 900.
        Click(_passButtons[0]);
        Engine.Run(0.04f);
        Assert.Equal(2, Count("[Scene] 忍者小游戏"));
        Assert.Equal(3, PlayerPrefs.GetInt("NinjaLevel3"));
        Assert.Equal(-_levels[3].transform.localPosition.x, _levels[3].transform.parent.localPosition.x);
        Assert.False(_levels[3].interactable);
        // 0.6 s later button 3 unlocks with one 解锁瞬间 and a particle effect, and the effect is
        // destroyed within a further second.
        int unlockSounds = Count("[Audio] 解锁瞬间");
        Engine.Run(0.6f);
        Assert.True(_levels[3].interactable);
        Assert.Equal(unlockSounds + 1, Count("[Audio] 解锁瞬间"));
        Assert.True(_levels[3].GetComponentInChildren<ParticleSystem>().isPlaying);
        Engine.Run(1f);
        Assert.Null(GameObject.Find("UnlockEffect(Clone)"));
    }

    [Fact]
    public void EnglishStartUnlocksOnceAndKeepsOtherValuesLocked()
    {
        // Keys 4 to 6 belong to buttons 4 to 6: a 3 is open at load, a 2 opens after 0.6 s, and a
        // 1 stays locked.
        PlayerPrefs.SetInt("NinjaLevel4", 2);
        PlayerPrefs.SetInt("NinjaLevel5", 3);
        PlayerPrefs.SetInt("NinjaLevel6", 1);
        LoadNinja(english: true);
        Assert.True(_english.Take(4).All(o => o.activeSelf) && _chinese.Take(4).All(o => !o.activeSelf));
        Assert.True(_levels[5].interactable);
        Assert.False(_levels[4].interactable || _levels[6].interactable);
        Engine.Run(0.6f);
        Assert.True(_levels[4].interactable);
        Click(_levels[0]);
        Engine.Run(0.6f);
        Assert.Equal(new[] { "Drag to move ninja,avoid attack", "slide to jump", "win when time run out" }, _tips.Select(t => t.text));
        // After the reload, button 4 is still open and no second unlock sound plays.
        SceneManager.LoadScene("忍者小游戏");
        Engine.Run(0.04f);
        Assert.True(_levels[4].interactable);
        Engine.Run(0.6f);
        Assert.Equal(1, Count("[Audio] 解锁瞬间"));
    }

    [Fact]
    public void LevelsOneAndTwoShowTheirTwoLineTipsOncePerRun()
    {
        // Each of levels 1 and 2 loads twice, level 1 in Chinese and level 2 in English; only the
        // first load shows the two-line tips, and VS plays nothing until they are closed.
        foreach ((int level, string opponent) in new[] { (1, "NinjiaVsCatBomb"), (2, "NinjiaVsCannon") })
        {
            for (int load = 0; load < 2; load++)
            {
                LoadNinja(english: level == 2);
                Click(_levels[level]);
                Engine.Run(0.6f);
                Assert.Equal(load == 0, Shown(_tipsButton));
                if (load == 0)
                {
                    Assert.Equal(level == 1 ? "撑到指定时间就算赢" : "win when time run out", _tips[1].text);
                    Assert.False(_tips[2].gameObject.activeSelf);
                    Assert.Null(Clip(_vs));
                    Click(_tipsButton);
                }
                Assert.Equal(opponent, Clip(_vs));
            }
        }
    }

    [Fact]
    public void LevelsThreeToEightGoStraightToTheirOpponentAndRoundLength()
    {
        string[] opponents = { "NinjiaVsSushi", "NinjiaVsCatBomb", "NinjiaVsCannon" };
        // The opponent follows level % 3, so level 3 meets NinjiaVsSushi; 2.6 s after the click
        // the timer shows 14.x for levels 3 to 5 and 19.x for 6 to 8.
        for (int level = 3; level < 9; level++)
        {
            LoadNinja(english: true);
            Click(_levels[level]);
            Engine.Run(0.6f);
            Assert.Equal(opponents[level % 3], Clip(_vs));
            Engine.Run(2f);
            Assert.Equal("ReadyGo", Clip(_english[3]));
            Assert.False(_mask.activeSelf);
            Assert.NotNull(GameObject.Find("NinjaLevel" + level + "(Clone)"));
            Assert.StartsWith(level < 6 ? "14." : "19.", _time.text);
        }
    }

    [Fact]
    public void HitStopsTheClockAndShowsTheRetryPanelAgainReloadsAndBothExitsLeave()
    {
        LoadNinja();
        Click(_levels[3]);
        Engine.Run(2.6f);
        // Called 2.6 s after the click, this freezes the timer; the fail panel appears between 1.9
        // and 2.6 s later, slid into place.
        _ui.SetAgainUI();
        string shown = _time.text;
        Engine.Run(1.9f);
        Assert.False(Panel(_failButtons).activeSelf);
        Assert.Equal(shown, _time.text);
        Engine.Run(0.7f);
        Assert.Equal(0, Panel(_failButtons).transform.Find("失败遮罩").localPosition.x);
        Assert.Equal(-220, _failButtons[0].transform.parent.localPosition.y);
        Click(_failButtons[0]);
        Engine.Step();
        Assert.Equal(2, Count("[Scene] 忍者小游戏"));
        foreach (bool passed in new[] { false, true })
        {
            LoadNinja();
            // The orientation is set to portrait first, so the landscape check shows that the exit
            // button set LandscapeLeft.
            Screen.orientation = ScreenOrientation.Portrait;
            Click(passed ? _passButtons[1] : _failButtons[1]);
            Engine.Step();
            Assert.Equal("游戏入口", Scene);
            Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        }
    }

    [Fact]
    public void WarningBlinksAndIsGoneAfterASecond()
    {
        SpriteRenderer warning = Add<SpriteRenderer>("Warning");
        warning.gameObject.AddComponent<NinjaWarning>();
        // The warning is added without a scene load; its alpha is below 0.1 at 0.22 s and above
        // 0.9 at 0.42 s, and by 1.04 s the object is destroyed.
        Engine.Run(0.22f);
        Assert.True(warning.color.a < 0.1f);
        Engine.Run(0.2f);
        Assert.True(warning.color.a > 0.9f);
        Engine.Run(0.62f);
        Assert.True(warning == null);
    }
}
