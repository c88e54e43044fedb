// The example does the Unity player's part: it registers the scenes, built in code as their scene files
// would hold them, loads the first one and runs frames, printing what the game prints.
using UnityEngine;
using UnityEngine.SceneManagement;

Engine.AddScene("加载", () => new GameObject("TestLoadScene", typeof(TestLoadScene)));
SceneManager.LoadScene("加载");
for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != "游戏入口"; i++)
{
    Engine.Step();
}
