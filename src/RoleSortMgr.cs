/*
 * Runs the queue-up round. At start it shuffles the six slot indices and tweens each role to its
 * shuffled slot. It counts FinishOne messages until six roles are placed, then opens the bus and
 * broadcasts GetOnTheBus a second later. It then counts OneRoleGotOnTheCar messages up to six and
 * closes the bus, and the bus animations chain Close to Engine to driving off and loading the next
 * scene. A single _count serves both phases, so it is reset between them.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 角色顺序控制管理器
/// </summary>
public class RoleSortMgr : MonoBehaviour
{
    [SerializeField] private GameObject[] _roles;
    [SerializeField] private UnityEngine.Transform[] _trans;
    [SerializeField] private UnityArmatureComponent _busBone;
    private int _count;
    /// <summary>
    /// These slot indices are shuffled in Start. _roles must have no more than six entries, and
    /// each value must be a valid index into _trans.
    /// </summary>
    private int[] _nums = new int[] { 0, 1, 2, 3, 4, 5 };

    #region 初始化

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("OneRoleGotOnTheCar", OnOneRoleGotOnTheCar);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("OneRoleGotOnTheCar", OnOneRoleGotOnTheCar);
    }
    private void Start()
    {
        RandomTheNum(_nums);
        RandomRole();
        _busBone.AddDBEventListener(EventObject.COMPLETE, OnBusBoneAnimFinish);
        Debug.Log("排队提示音1");
        VoiceManager.Instance.PlayVoices("排队1");
    }

    #endregion 初始化

    /// <summary>
    /// 单个角色完成
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnFinishOne(MessageEntity msgEntity)
    {
        _count++;
        if (_count >= 6)
        {
            Debug.Log("排队完成，准备上车");
            _busBone.animation.Play("Open", 1);
            WaitToDoSomething.Instance.WaitForTimeToDo(1f, () =>
            {
                MessageCenter.DispatchMessage("GetOnTheBus", null);
            });
            _count = 0;
        }
    }

    /// <summary>
    /// 角色顺序上车
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnOneRoleGotOnTheCar(MessageEntity msgEntity)
    {
        _count++;
        if (_count >= 6)
        {
            Debug.Log("全部角色已上车");
            _busBone.animation.Play("Close", 1);
            Debug.Log("汽车关门音效");
            AudioManager.Instance.PlayEffect("闪亮4");
        }
    }

    /// <summary>
    /// 动画播放完成回调
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObject"></param>
    private void OnBusBoneAnimFinish(string type, EventObject eventObject)
    {
        if (eventObject.animationState.name == "Close")
        {
            _busBone.animation.Play("Engine", 1);
            Debug.Log("汽车启动音效");
            AudioManager.Instance.PlayEffect("车启动");
        }
        if (eventObject.animationState.name == "Engine")
        {
            Debug.Log("开车啦！");
            _busBone.transform.DOMoveX(-30, 2f);
            SceneMgr.Instance.LoadNextScene("开校巴", true);
        }
    }

    /// <summary>
    /// 打乱角色顺序
    /// </summary>
    private void RandomRole()
    {
        for (int i = 0; i < _roles.Length; i++)
        {
            // Role i goes to slot _nums[i]; because _nums is a permutation, no two roles share a
            // slot.
            _roles[i].transform.DOMove(_trans[_nums[i]].position, 1f);
        }
        Debug.Log("打乱顺序音效");
        AudioManager.Instance.PlayEffect("打散");
    }

    /// <summary>
    /// 打乱数组
    /// </summary>
    /// <param name="array"></param>
    private void RandomTheNum(int[] array)
    {
        int index, value;
        // Fisher-Yates shuffle: for i from 5 down to 1, element i is swapped with a random index
        // in 0..i. For example, drawing index 2 at i 5 swaps the values 5 and 2.
        for (int i = array.Length - 1; i > 0; i--)
        {
            index = UnityEngine.Random.Range(0, i + 1);
            value = array[i];
            array[i] = array[index];
            array[index] = value;
        }
    }

}
