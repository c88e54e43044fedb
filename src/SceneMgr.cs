using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景切换管理
/// </summary>
public class SceneMgr : SingletonNormal<SceneMgr>
{
    /// <summary>
    /// 加载场景，isAsync 为 true 时异步加载
    /// </summary>
    public void LoadNextScene(string sceneName, bool isAsync = false)
    {
        Debug.Log("加载场景" + sceneName);
        if (isAsync)
        {
            SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    /// <summary>
    /// 延迟若干秒后加载场景
    /// </summary>
    public void LoadNextScene(string sceneName, float delayTime)
    {
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(delayTime, () =>
        {
            LoadNextScene(sceneName);
        });
    }
}
