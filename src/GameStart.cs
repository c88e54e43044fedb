using UnityEngine;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    [SerializeField]
    private Button _btnStart;
    // Use this for initialization
    void Start()
    {
        // Plays the start sound, then moves to the level select scene.
        _btnStart.onClick.AddListener(delegate ()
       {
           Debug.Log("开始按钮音效");
           Singleton<AudioManager>.Instance.PlayEffect("开始按钮");
           SingletonNormal<SceneMgr>.Instance.LoadNextScene("关卡选择", false);
       });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
