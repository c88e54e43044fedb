using UnityEngine;
using Xunit;

public class LoadingTests : EngineTest
{
    [Fact]
    public void LoadingSceneOpensTheEntranceAfterTwoSeconds()
    {
        Load("加载", () => new GameObject("TestLoadScene", typeof(TestLoadScene)));
        Engine.Run(1.9f);
        Assert.Equal("加载", Scene);
        Engine.Run(0.2f);
        Assert.Equal("游戏入口", Scene);
    }
}
