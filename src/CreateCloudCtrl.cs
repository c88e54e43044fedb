/*
 * Spawns background clouds under this object once START_GAME arrives: two clouds each second,
 * starting after one second, until GameOver cancels the repeating call. IsSpeedUp is set from
 * outside and decides the gravity each new cloud gets.
 */
using UnityEngine;

/// <summary>
/// 创建云朵的控制脚本
/// </summary>
public class CreateCloudCtrl : MonoBehaviour
{
    public bool IsSpeedUp;                  //是否加速掉落

    [SerializeField] private GameObject _preCloud;
    private GameObject _curCloud;
    public float CloudSpeed = 0.3f;

    private void Awake()
    {
        MessageCenter.AddMsgListener("START_GAME", OnStartGame);
    }
    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("START_GAME", OnStartGame);
    }

    /// <summary>
    /// 游戏结束时,取消生成云朵
    /// </summary>
    public void GameOver()
    {
        // CancelInvoke with no arguments stops every Invoke on this behaviour; in this code that
        // is only the CreateCloud repeat.
        CancelInvoke();
    }

    private void OnStartGame(MessageEntity msgEntity)
    {
        InvokeRepeating("CreateCloud", 1f, 1f);
    }

    private void CreateCloud()
    {
        for (int i = 0; i < 2; i++)
        {
            _curCloud = Instantiate(_preCloud);
            _curCloud.transform.SetParent(transform);
            float x = Random.Range(-10f, 10f);
            float scale = Random.Range(0.5f, 1f);
            float a = Random.Range(0.3f, 1f);
            _curCloud.transform.localPosition = new Vector3(x, _curCloud.transform.position.y, 0);
            _curCloud.transform.localScale = new Vector3(scale, scale, scale);
            _curCloud.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);
            if (IsSpeedUp)
            {
                // This multiplies the clone's own gravityScale by three, so a prefab value of 0.5
                // gives 1.5; it does not start from CloudSpeed.
                _curCloud.GetComponent<Rigidbody2D>().gravityScale *= 3;
            }
            else
            {
                _curCloud.GetComponent<Rigidbody2D>().gravityScale = CloudSpeed;
            }
        }
    }
}
