using UnityEngine;

/// <summary>
/// 忍者小游戏关卡管理：每关一个预制体
/// </summary>
public class NinjaManager : Singleton<NinjaManager>
{
    [SerializeField]
    private GameObject[] _preLevels;
    [SerializeField]
    private NinjaUI _ninjaUI;

    private GameObject _curLevel;

    /// <summary>
    /// 创建关卡
    /// </summary>
    public void CreateLevel(int index)
    {
        Debug.Log("创建忍者关卡" + index);
        _curLevel = Instantiate(_preLevels[index]);
    }

    /// <summary>
    /// 结束当前关卡，显示过关界面
    /// </summary>
    public void SetNext()
    {
        Destroy(_curLevel);
        _ninjaUI.SetNextUI();
    }
}
