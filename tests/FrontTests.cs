/*
 * Checks the front-end scenes: the loading screen's two-second hand-off to 游戏入口, Chinese and
 * English text and sprite lookup, the start button, the sliding level select and the voice
 * manager's single and queued playback. Scenes are built by the Scenes helpers or by a one-object
 * builder passed to Load, and buttons are pressed by name through Scenes.Click.
 */
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Loading, language, entrance, level select and voices, on the example's own scenes.
/// </summary>
public class FrontTests : EngineTest
{
    [Fact]
    public void LoadingSceneOpensTheEntranceAfterTwoSeconds()
    {
        Load("加载", () => new GameObject("TestLoadScene", typeof(TestLoadScene)));
        // The scene is still 加载 at 1.9 s and is 游戏入口 by 2.1 s.
        Engine.Run(1.9f);
        Assert.Equal("加载", Scene);
        Engine.Run(0.2f);
        Assert.Equal("游戏入口", Scene);
    }

    [Fact]
    public void ChineseShowsChineseItemsTextsAndSprites()
    {
        // Entrance with false gives the Chinese setup that the checks below confirm; the English
        // test passes true.
        Load("游戏入口", () => Scenes.Entrance(false));
        Engine.Step();
        Assert.True(LanguageLocalization.IsChinese);
        Assert.NotNull(GameObject.Find("标题"));
        Assert.Null(GameObject.Find("Title"));
        Assert.False(VoiceManager.Instance.GetComponent<AudioSource>().mute);
        // For a known key, GetLanguage returns the key itself in Chinese, and it returns null for
        // an unknown key.
        Assert.Equal("关卡", LanguageLocalization.GetLanguage("关卡"));
        Assert.Null(LanguageLocalization.GetLanguage("没有"));
        Assert.Equal("继续", LanguageLocalization.GetSprite("继续").name);
    }

    [Fact]
    public void EnglishShowsEnglishItemsMutesVoicesAndLocalisesPanels()
    {
        CPIsChinese panel = null;
        Load("游戏入口", () =>
        {
            Scenes.Entrance(true);
            panel = Add<CPIsChinese>("Panel");
            // The panel's texts are named by their Chinese keys and come back as their English
            // words.
            panel.texts = new[] { Add<Text>("关卡"), Add<Text>("金币") };
            Engine.Set(panel, "images", Enumerable.Range(0, 4).Select(i => Add<Image>("Image" + i)).ToArray());
            Add<SpriteRenderer>("继续").gameObject.AddComponent<MingZiTieChangeName>();
        });
        Engine.Step();
        Assert.False(LanguageLocalization.IsChinese);
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Null(GameObject.Find("标题"));
        Assert.True(VoiceManager.Instance.GetComponent<AudioSource>().mute);
        Assert.Equal(new[] { "Level", "Gold" }, panel.texts.Select(t => t.text));
        Assert.Equal("小游戏-ui-重玩按钮", GameObject.Find("Image1").GetComponent<Image>().sprite.name);
        // The name-tag sprite keeps the name 继续 in English too.
        Assert.Equal("继续", GameObject.Find("继续").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void StartButtonPlaysItsSoundAndOpensTheLevelSelect()
    {
        Load("游戏入口", () => Scenes.Entrance(false));
        Engine.Step();
        Scenes.Click("开始按钮");
        Engine.Step();
        Assert.True(Printed("[Audio] 开始按钮"));
        Assert.Equal("关卡选择", Scene);

        // Back at the entrance, the new voice and audio managers give way to the kept ones.
        VoiceManager voices = VoiceManager.Instance;
        // Rebuilding the entrance adds fresh managers; 0.1 s later the instance is still the one
        // kept from before.
        Load("游戏入口", () => Scenes.Entrance(false));
        Engine.Run(0.1f);
        Assert.Same(voices, VoiceManager.Instance);
    }

    [Fact]
    public void LevelSelectSlidesWrapsAndConfirmsTheCentredItem()
    {
        Load("关卡选择", () =>
        {
            Scenes.Entrance(false);
            Scenes.LevelSelect();
        });
        Engine.Step();
        string[] names = { "整理书包", "做蜜蜂", "忍者小游戏", "小游戏", "打地鼠" };
        // Reads each item's local x again on every call.
        float[] X() => names.Select(n => GameObject.Find(n).transform.localPosition.x).ToArray();

        // After two 下一个 clicks, item 2 is already at -1000 before time passes; a second later the
        // slots read 500, 1000, -1000, -500, 0, with the centred 打地鼠 at scale 100 and 整理书包 at 70.
        Scenes.Click("下一个");
        Scenes.Click("下一个");
        Assert.Equal(-1000, X()[2]);
        Engine.Run(1);
        Assert.Equal(new float[] { 500, 1000, -1000, -500, 0 }, X());
        Assert.Equal(100, GameObject.Find("打地鼠").transform.localScale.x);
        Assert.Equal(70, GameObject.Find("整理书包").transform.localScale.x);

        // One 上一个 moves each item 500 left, and item 2 at -1000 wraps round to 1000, which centres
        // 整理书包.
        Scenes.Click("上一个");
        Engine.Run(1);
        Assert.Equal(new float[] { 0, 500, 1000, -1000, -500 }, X());
        Assert.Equal(100, GameObject.Find("整理书包").transform.localScale.x);

        Scenes.Click("确定");
        Assert.True(Printed("[Audio] 点击关卡"));
        Assert.Equal("Click", GameObject.Find("整理书包").GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        // Confirm plays Click on the centred item, and the scene changes between 0.4 and 0.6 s
        // later.
        Engine.Run(0.4f);
        Assert.Equal("关卡选择", Scene);
        Engine.Run(0.2f);
        Assert.Equal("整理书包", Scene);
    }

    [Fact]
    public void VoicesPlayOneOrASequenceAndStop()
    {
        Load("声音", () => new GameObject("VoiceManager", typeof(VoiceManager)));
        VoiceManager voices = VoiceManager.Instance;
        Assert.Equal("排队1", voices.PlayVoices("排队1").name);
        Assert.True(Printed("[Audio] 排队1"));
        Assert.Null(voices.PlayVoices("没有"));

        // In a queue, the second clip starts between 0.4 and 0.6 s in, and IsFinishEffect becomes
        // true within 1.1 s.
        voices.PlayVoices(new[] { "名字贴1", "名字贴2" });
        Engine.Run(0.4f);
        Assert.False(Printed("[Audio] 名字贴2"));
        Engine.Run(0.2f);
        Assert.True(Printed("[Audio] 名字贴2"));
        Assert.False(voices.IsFinishEffect);
        Engine.Run(0.5f);
        Assert.True(voices.IsFinishEffect);

        voices.PlayVoices(new[] { "种土豆1", "做蜜蜂1" });
        // Stopping cancels the queued clip but not the one already started.
        voices.StopDelayCallVoices();
        Engine.Run(1);
        Assert.True(Printed("[Audio] 种土豆1"));
        Assert.False(Printed("[Audio] 做蜜蜂1"));
    }
}
