/*
 * Tests the small game's scene: its pause, replay, success and fail panels, the level-dependent
 * obstacles and camera color, the ad object, and a debug menu. SmallGame builds the UI, camera,
 * Game and Destination in Load. Tests preset PlayerPrefs and the language before loading, press
 * buttons through their onClick, and afterwards read logged Android calls, scene loads and
 * PlayerPrefs. Time.timeScale is checked after each pause path, since the pause button is expected
 * to set it to 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallGameTests : EngineTest
{
    /// <summary>
    /// The log line counted as one ad shown.
    /// </summary>
    private const string Shown = "[Android] currentActivity.ShowOppoAD()";
    private UI_SmallGame _ui;
    private Game _game;
    private Destination _destination;

    /// <summary>The small game's scene: panels under the UI, the camera, Game with its right wall, the destination.</summary>
    private void SmallGame()
    {
        Add<AudioManager>("AudioManager");
        _ui = Add<UI_SmallGame>("UI");
        _ui.objMain = Panel("Main", _ui.transform);
        _ui.objPauseUI = Panel("暂停", _ui.objMain.transform);
        _ui.objFailUI = Panel("失败", _ui.objMain.transform);
        _ui.objSuccessUI = Panel("成功", _ui.objMain.transform);
        _ui.objPauseButton = Click("暂停按钮", _ui.transform, _ui.OnClickPause).gameObject;
        Action back = () => _ui.Return("游戏入口");
        // These four images go to CPIsChinese's images field; the English test reads the sprite
        // name of the 继续 one.
        Image[] images =
        {
            Click("返回", _ui.objPauseUI.transform, back),
            Click("重玩", _ui.objPauseUI.transform, _ui.Replay),
            Click("返回", _ui.objFailUI.transform, back),
            Click("继续", _ui.objPauseUI.transform, _ui.OnClickPause),
        };
        Click("返回", _ui.objSuccessUI.transform, back);
        // The return buttons' animators start disabled; the theory below expects only some
        // first-run cases to enable them.
        foreach (GameObject panel in new[] { _ui.objFailUI, _ui.objSuccessUI })
            panel.transform.Find("返回").gameObject.AddComponent<Animator>().enabled = false;
        _ui.text_level = Add<Text>("Level", _ui.objSuccessUI.transform);
        _ui.text_life = Add<Text>("Life", _ui.objSuccessUI.transform);
        _ui.text_gold = Add<Text>("Gold", _ui.objSuccessUI.transform);
        CPIsChinese chinese = _ui.gameObject.AddComponent<CPIsChinese>();
        chinese.texts = new[] { Add<Text>("暂停", _ui.objPauseUI.transform), Add<Text>("成功", _ui.objSuccessUI.transform) };
        Engine.Set(chinese, "images", images);
        // Color i has red channel i, so the red value read back from the camera is the index of
        // the chosen color.
        Add<Camera>("Main Camera").gameObject.AddComponent<CameraShake>().colors =
            Enumerable.Range(0, 5).Select(i => new Color(i, 0, 0)).ToArray();
        _game = Add<Game>("Game");
        _game.rightWall = new GameObject("右墙");
        _destination = Add<Destination>("终点");
        _destination.targetPos = new Vector2(-3, 1);
    }

    private static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Add<Image>(name, parent).gameObject;
        panel.SetActive(false);
        return panel;
    }

    /// <summary>A UI button with its image, its OnClick wired in the scene.</summary>
    private static Image Click(string name, Transform parent, Action onClick)
    {
        Image image = Add<Image>(name, parent);
        image.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        return image;
    }

    private static void Press(GameObject panel, string button) =>
        panel.transform.Find(button).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void SmallGamePausesThenTheDestinationTripEndsInSuccessAndReturn()
    {
        LanguageLocalization.SetLanguage("English");
        PlayerPrefs.SetInt("Level", 11);
        PlayerPrefs.SetInt("basicChances", 3);
        Load("小游戏", SmallGame);
        Engine.Step();
        // In English, the pause title reads Paused and the 继续 image has a sprite named 继续. Level
        // 11 gives red 1, that is colors[1], and the right wall stays off until the destination
        // reaches targetPos 0.5 s later.
        Assert.Equal("Paused", _ui.objPauseUI.transform.Find("暂停").GetComponent<Text>().text);
        Assert.Equal("继续", _ui.objPauseUI.transform.Find("继续").GetComponent<Image>().sprite.name);
        Assert.Equal(1, Camera.main.backgroundColor.r);
        Assert.False(_game.rightWall.activeSelf);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(-3, 1, 0), _destination.transform.position);
        Assert.True(_game.rightWall.activeSelf);

        Press(_ui.gameObject, "暂停按钮");
        Assert.True(_ui.objPauseUI.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Press(_ui.objPauseUI, "继续");
        Assert.False(_ui.objMain.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Letting the destination move destroys it within 0.5 s, spends one basic chance (3 to 2)
        // and raises Level from 11 to 12.
        _game.destinationCanMove = true;
        Engine.Run(0.5f);
        Assert.True(_destination == null);
        Assert.Equal(2, PlayerPrefs.GetInt("basicChances"));
        Assert.Equal(12, PlayerPrefs.GetInt("Level"));
        Assert.True(_game.isWin);

        _ui.Success(12, 2, 30);
        Assert.True(_ui.objSuccessUI.activeSelf);
        Assert.False(_ui.objPauseButton.activeSelf);
        Assert.Equal("12 2 30", $"{_ui.text_level.text} {_ui.text_life.text} {_ui.text_gold.text}");
        Press(_ui.objSuccessUI, "返回");
        Engine.Step();
        Assert.Equal("游戏入口", Scene);
    }

    [Fact]
    public void PausedGameReplaysAndReturnsWithTimeRunning()
    {
        LanguageLocalization.SetLanguage("Chinese");
        PlayerPrefs.SetInt("FristRunYaoWan", 1);
        Load("小游戏", SmallGame);
        Press(_ui.gameObject, "暂停按钮");
        Press(_ui.objPauseUI, "重玩");
        Engine.Step();
        // The count is two because the first load and the replay each log the scene.
        Assert.Equal(2, Count("[Scene] 小游戏"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(_ui.objMain.activeSelf);
        Press(_ui.gameObject, "暂停按钮");
        Press(_ui.objPauseUI, "返回");
        Engine.Step();
        Assert.Equal("游戏入口", Scene);
        Assert.Equal(1, Time.timeScale);
        // Returning from the pause panel turns FristRunYaoWan from 1 into -1, with time running
        // again.
        Assert.Equal(-1, PlayerPrefs.GetInt("FristRunYaoWan"));
    }

    [Theory]
    [InlineData(1, 3, false, true)]
    [InlineData(1, 3, true, false)]
    [InlineData(1, 4, true, true)]
    [InlineData(1, 4, false, false)]
    [InlineData(0, 4, true, false)]
    public void ReturnAnimatorPlaysOnlyOnFirstRunFailAtLevel3OrSuccessAbove(int firstRun, int level, bool success, bool plays)
    {
        LanguageLocalization.SetLanguage("Chinese");
        PlayerPrefs.SetInt("FristRunYaoWan", firstRun);
        PlayerPrefs.SetInt("Level", level);
        Load("小游戏", SmallGame);
        if (success)
            _ui.Success(level, 1, 0);
        else
            _ui.Fail();
        GameObject panel = success ? _ui.objSuccessUI : _ui.objFailUI;
        Assert.True(panel.activeInHierarchy);
        Assert.False(_ui.objPauseButton.activeSelf);
        Assert.Equal(plays, panel.transform.Find("返回").GetComponent<Animator>().enabled);
    }

    [Fact]
    public void EachLevelStartsItsOwnObstacleAnimatorsOnArrival()
    {
        string[] names = { "障碍", "障碍 (1)", "阻挡", "阻挡 (1)", "小框", "小框 (1)" };
        // expected is indexed by level, with entry 0 unused. Level 2 starts both 障碍, level 6 only
        // the first, levels 8 to 10 both 阻挡, and a level with an empty entry starts none of the
        // six.
        string[] expected = { "", "", "障碍|障碍 (1)", "", "", "", "障碍", "障碍", "阻挡|阻挡 (1)", "阻挡|阻挡 (1)", "阻挡|阻挡 (1)",
            "", "", "小框", "障碍|障碍 (1)", "小框 (1)", "", "", "障碍|障碍 (1)", "", "小框" };
        LanguageLocalization.SetLanguage("Chinese");
        for (int level = 1; level <= 20; level++)
        {
            PlayerPrefs.SetInt("Level", level);
            Animator[] animators = null;
            Load("小游戏", () =>
            {
                SmallGame();
                _destination.transform.position = new Vector3(-3, 1, 0);
                // The first four animators are children of the destination, and the 小框 pair sit at
                // the root.
                animators = names.Select((n, i) => Add<Animator>(n, i < 4 ? _destination.transform : null)).ToArray();
            });
            Engine.Step();
            Assert.Equal(expected[level], string.Join("|", animators.Where(a => a.GetBool("move")).Select(a => a.name)));
            Assert.Equal(level == 3, _destination.GetComponent<LeftRightMove>() != null);
        }
        // The swinging destination of level 3 still slides back.
        PlayerPrefs.SetInt("Level", 3);
        Load("小游戏", SmallGame);
        Engine.Run(0.5f);
        float x = _destination.transform.position.x;
        Engine.Run(0.5f);
        // At level 3 the destination's x changes between 0.5 and 1 s, yet it is still destroyed
        // within 1 s of destinationCanMove.
        Assert.NotEqual(x, _destination.transform.position.x);
        _game.destinationCanMove = true;
        Engine.Run(1);
        Assert.True(_destination == null);
    }

    [Fact]
    public void AdObjectPreloadsShowsFromTheInvokerAndSurvivesLoads()
    {
        UI_ShowAd ad = null, copy = null;
        Load("小游戏", () =>
        {
            ad = Add<UI_ShowAd>("UI_ShowAd");
            ad.isGDT = true;
            Add<ShowAdInvoker>("ShowAdInvoker");
        });
        Engine.Step();
        Assert.True(Printed("[Android] currentActivity.LoadOppoAD()"));
        // One step loads an ad and shows one. The UI_ShowAd added by the next scene is destroyed,
        // and Instance stays the first object.
        Assert.Equal(1, Count(Shown));
        Load("游戏入口", () => copy = Add<UI_ShowAd>("UI_ShowAd"));
        Engine.Step();
        Assert.True(copy == null);
        Assert.Same(ad, UI_ShowAd.Instance);
    }

    [Fact]
    public void ShowIntervalShowsOncePerWindowAndShowTestOnlyBeforeTheStartDate()
    {
        UI_ShowAd ad = null;
        Load("小游戏", () => ad = Add<UI_ShowAd>("UI_ShowAd"));
        // The first call shows and an immediate repeat does not; a last show 29 s back still
        // blocks, and 31 s back allows the second show. ShowTest then adds none.
        ad.ShowInterval(true, 30);
        ad.ShowInterval(true, 30);
        Engine.Set(ad, "lastTimeInterval", DateTime.Now.AddSeconds(-29));
        ad.ShowInterval(true, 30);
        Assert.Equal(1, Count(Shown));
        Engine.Set(ad, "lastTimeInterval", DateTime.Now.AddSeconds(-31));
        ad.ShowInterval(true, 30);
        Assert.Equal(2, Count(Shown));
        ad.ShowTest();
        Assert.Equal(2, Count(Shown));

        // With the start date a day ahead, Show(true) shows nothing, and two ShowTest calls add
        // one show, not two.
        Engine.Set(ad, "strDateTime", DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
        ad.Show(true);
        Assert.Equal(2, Count(Shown));
        ad.ShowTest();
        ad.ShowTest();
        Assert.Equal(3, Count(Shown));
    }

    [Fact]
    public void NothingReachesAndroidWithAdsOffAndNoGDT()
    {
        UI_ShowAd ad = null;
        Load("小游戏", () => ad = Add<UI_ShowAd>("UI_ShowAd"));
        ad.isShowAd = false;
        Engine.Step();
        ad.Show(false);
        ad.ShowInterval(false, 0);
        ad.ShowTest();
        // Each of the three calls logs 已禁止广告, and neither they nor the step log any Android line.
        Assert.Equal(3, Count("已禁止广告"));
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("[Android]"));
    }

    [Fact]
    public void DebugMenuButtonsLoadTheirScenesByName()
    {
        // Each pass reloads 调试, then presses and releases at (400, y); y = 250 loads 调试 itself
        // again.
        foreach (var (y, scene) in new[] { (250, "调试"), (150, "AnalyticsEntry"), (350, "PushDemo"), (550, "SocialDemo") })
        {
            Load("调试", () => Add<Entry>("Entry"));
            Engine.Press(new Vector2(400, y));
            Engine.Release(new Vector2(400, y));
            Assert.Equal(scene, Scene);
        }
    }
}
