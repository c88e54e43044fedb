using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverMgr : MonoBehaviour {

    [SerializeField]
    private GameObject _goAll;

    [SerializeField]
    private Image _img;

    [SerializeField]
    private Text _txtScore;

    [SerializeField]
    private Text _txtBestScore;

    [SerializeField]
    private Button _btnBack;

    [SerializeField]
    private Button _btnRetry;

    private bool _isRetry;

    private void Awake() {
        // Subscribing in Awake lets the panel catch a game-over message sent before Start;
        // OnDestroy removes the same handler so no listener outlives this object.
        MessageCenter.AddMsgListener("SHOW_GAME_OVER", OnGameOver);
    }
    private void OnDestroy() {
        MessageCenter.RemoveMsgListener("SHOW_GAME_OVER", OnGameOver);
    }

    private void Start() {
        _btnRetry.onClick.AddListener(() => {
            // The reload is delayed half a second; clicks after the first are ignored.
            if (_isRetry)
                return;
            Debug.Log("按钮音效");
            SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(0.5f, () =>
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            });

            // The flag is never reset here; reloading the scene creates a fresh manager with it
            // false.
            _isRetry = true;
        });
        _btnBack.onClick.AddListener(() => SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口"));

        // The sprite is looked up through localization, then SetNativeSize sizes the image to that
        // sprite's pixels.
        _img.sprite = LanguageLocalization.GetSprite("蜜蜂游戏结束UI");
        _img.SetNativeSize();
    }

    private void OnGameOver(MessageEntity msgEntity) {
        // The hidden root is only shown when the message arrives.
        _goAll.SetActive(true);
        // The first entry of the message's values is cast to int for display.
        _txtScore.text = ((int)msgEntity.Value[0]).ToString();
        // PlayerPrefs.GetInt returns 0 when "BestScore" was never saved.
        _txtBestScore.text = PlayerPrefs.GetInt("BestScore").ToString();
    }
}
