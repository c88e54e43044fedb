// The example does the Unity player's part: it registers the scenes of the front of the game, loads the
// loading scene and plays as a child would, while the game prints what it does.
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.AddAll();
SceneManager.LoadScene("加载");
RunUntil("游戏入口", 3);
Engine.Run(1);
Scenes.Click("开始按钮");
RunUntil("关卡选择", 1);
Engine.Run(1);
Scenes.Click("下一个");
Engine.Run(1);
Scenes.Click("确定");
RunUntil("打地鼠", 1);
// Taps every hole again and again; a mole that is there is hit.
for (int round = 0; round < 100 && SceneManager.GetActiveScene().name == "打地鼠"; round++)
{
    for (int i = 0; i < 4; i++)
    {
        Vector2 hole = new Vector2(-3 + 2 * i, -2);
        Engine.Press(hole);
        Engine.Release(hole);
    }
    Engine.Run(0.3f);
}
System.Console.WriteLine("The run ends on " + SceneManager.GetActiveScene().name);

static void RunUntil(string scene, float seconds)
{
    for (int i = 0; i < seconds / Engine.FrameTime && SceneManager.GetActiveScene().name != scene; i++)
    {
        Engine.Step();
    }
}
