/*
 * Drives the bee the player protects. Broadcast messages make it start idling, raise a timed
 * shield or launch a shock wave, and the game ends when anything not tagged Player hits it.
 * Listeners are registered in Awake and removed in OnDestroy, while the armature is looked up in
 * Start. The shield also sets IsSpeedUp on the shared CreateCloudCtrl, which changes how newly
 * spawned clouds fall.
 */
using DragonBones;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 小蜜蜂控制脚本
/// </summary>
public class BeeCtrl : MonoBehaviour
{
    [SerializeField] private GameObject _goShield;               //盾牌游戏对象
    [SerializeField] private GameObject _preShockWave;           //冲击波预制体
    [SerializeField] private CreateCloudCtrl _createCloud;       //云朵生成管理脚本
    private UnityArmatureComponent _bone;
    private GameObject _curSW;                                   //当前冲击波

    private void Awake()
    {
        MessageCenter.AddMsgListener("SHOCKWAVE", OnShockWave);
        MessageCenter.AddMsgListener("SHIELD", OnShield);
        MessageCenter.AddMsgListener("START_GAME", OnStartGame);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("SHOCKWAVE", OnShockWave);
        MessageCenter.RemoveMsgListener("SHIELD", OnShield);
        MessageCenter.RemoveMsgListener("START_GAME", OnStartGame);
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="msgEntity"></param>
    private void OnStartGame(MessageEntity msgEntity)
    {
        _bone.animation.Play("Idle", -1);
    }

    private void OnShield(MessageEntity msgEntity)
    {
        UseShield();
    }

    private void OnShockWave(MessageEntity msgEntity)
    {
        UseShockWave();
    }

    private void Start()
    {
        _bone = GetComponentInChildren<UnityArmatureComponent>();
    }

    /// <summary>
    /// 使用盾牌
    /// </summary>
    private void UseShield()
    {
        _goShield.SetActive(true);
        _bone.animation.Play("Shield", -1);
        _createCloud.IsSpeedUp = true;     //加速掉落
        Debug.Log("盾牌音效");
        AudioManager.Instance.PlayEffect("获得盾牌");
        // After three seconds the shield is hidden, Idle plays again and normal cloud fall
        // returns; clouds spawned while IsSpeedUp was true keep the faster gravity they were
        // given.
        WaitToDoSomething.Instance.WaitForTimeToDo(3f, () =>
        {
            _goShield.SetActive(false);
            _bone.animation.Play("Idle", -1);
            _createCloud.IsSpeedUp = false;
        });
    }

    /// <summary>
    /// 使用冲击波
    /// </summary>
    private void UseShockWave()
    {
        // _curSW holds only the latest wave, so each tween destroys the wave that it moved.
        _curSW = Instantiate(_preShockWave);
        GameObject sw = _curSW;
        // The wave moves only along y, up to world y 6 over three seconds, and is destroyed when
        // the tween completes.
        _curSW.transform.DOMoveY(6, 3f).onComplete = () => OnMoveComplete(sw);
        Debug.Log("冲击波音效");
        AudioManager.Instance.PlayEffect("发射冰球");
    }

    /// <summary>
    /// 冲击波移动结束
    /// </summary>
    private void OnMoveComplete(GameObject sw)
    {
        Destroy(sw);
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag != "Player")
        {
            Debug.Log("失败了");
            // Turning off the collider first keeps further hits from repeating the game-over
            // steps; cloud spawning stops and Hit plays once (playTimes 1) before GAME_OVER is
            // broadcast.
            GetComponent<Collider2D>().enabled = false;
            _createCloud.GameOver();
            _bone.animation.Play("Hit", 1);
            MessageCenter.DispatchMessage("GAME_OVER", null);
            Debug.Log("小蜜蜂被砸到音效");
            AudioManager.Instance.PlayEffect("晕倒");
        }
    }
}
