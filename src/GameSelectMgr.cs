/*
 * Runs a level-select carousel of cards at local x positions spaced 500 apart, where the card at x
 * 0 counts as selected. Start picks the Chinese or English card list and wires three buttons. Next
 * and Pre shift every card by 500, wrapping any card that would reach plus or minus 1500 to the
 * far end, and freeze input until a tween completes. Confirm loads the scene named on the card at
 * x 0.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSelectMgr : MonoBehaviour
{
    [SerializeField]
    private Button _btnPre;
    [SerializeField]
    private Button _btnNext;
    [SerializeField]
    private Button _btnConfirm;

    /// <summary>
    /// After Start this refers to the same list object as the chosen inspector list.
    /// </summary>
    private List<GameObject> _itemList=new List<GameObject>();

    public GameObject ItemCN;
    public GameObject ItemENG;

    public List<GameObject> ItemCNList;
    public List<GameObject> ItemENGList;

    public float Duration = 0.7f;


    /// <summary>
    /// While set, all three buttons ignore clicks; OnMoveComplete clears it.
    /// </summary>
    private bool _isFreeze;

    void Start()
    {
        if (LanguageLocalization.IsChinese)
        {
            ItemCN.SetActive(true);
            _itemList = ItemCNList;
        }
        else
        {
            ItemENG.SetActive(true);
            _itemList = ItemENGList;
        }

        _itemList[0].GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("Idle", -1);

        _btnPre.onClick.AddListener(OnBtnPreClick);
        _btnNext.onClick.AddListener(OnBtnNextClick);
        _btnConfirm.onClick.AddListener(OnBtnConfirmClick);

        Singleton<AudioManager>.Instance.PlayBGM("1_BGM");
    }

    private void OnBtnConfirmClick()
    {
        if (_isFreeze)
        {
            return;
        }
        Debug.Log("点击关卡音效");
        Singleton<AudioManager>.Instance.PlayEffect("点击关卡");
        for (int i = 0; i < _itemList.Count; i++)
        {
            // An exact float compare is used, so only a card resting at x 0 is chosen; the freeze
            // check above keeps Confirm from running mid-shift.
            if (_itemList[i].transform.localPosition.x == 0)
            {
                _itemList[i].GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("Click",1);

                string sceneName = _itemList[i].GetComponent<GameSceneName>().SceneName;
                SingletonNormal<SceneMgr>.Instance.LoadNextScene(sceneName,0.5f);
            }
        }
    }

    private void OnBtnNextClick()
    {
        if (_isFreeze)
        {
            return;
        }
        Debug.Log("关卡选择按钮音效");
        Singleton<AudioManager>.Instance.PlayEffect("点击音效1");
        for (int i = 0; i < _itemList.Count; i++)
        {
            // Example: cards at -500, 0, 500, 1000 become 0, 500, 1000, and the card at 1000 snaps
            // to -1000 instead of tweening to 1500.
            if (_itemList[i].transform.localPosition.x + 500 >= 1500)
            {
                _itemList[i].transform.localPosition = new Vector3(-1000,0,0);
            }
            else
            {
                _itemList[i].transform.DOLocalMoveX(_itemList[i].transform.localPosition.x + 500, Duration).onComplete= OnMoveComplete;
                _itemList[i].transform.DOLocalMoveX(_itemList[i].transform.localPosition.x + 500, Duration);
            }
            // This reads the position before the tween moves the card. The card at -500 is about
            // to become selected, so it grows to 100, and the card leaving 0 shrinks to 70.
            SetItemScale(i, 1);
        }
        // Cleared when a shift tween finishes, because each tweened card's completion calls
        // OnMoveComplete.
        _isFreeze = true;
    }

    private void OnBtnPreClick()
    {
        if (_isFreeze)
        {
            return;
        }
        Debug.Log("关卡选择按钮音效");
        Singleton<AudioManager>.Instance.PlayEffect("点击音效1");
        for (int i = 0; i < _itemList.Count; i++)
        {
            // Mirror of Next: a card that would reach -1500 snaps to 1000.
            if (_itemList[i].transform.localPosition.x - 500 <= -1500)
            {
                _itemList[i].transform.localPosition = new Vector3(1000, 0, 0);
            }
            else
            {
                _itemList[i].transform.DOLocalMoveX(_itemList[i].transform.localPosition.x - 500, Duration).onComplete= OnMoveComplete;
                _itemList[i].transform.DOLocalMoveX(_itemList[i].transform.localPosition.x - 500, Duration);
            }
            // With side -1, the card at 500 is the one that grows into the selected slot.
            SetItemScale(i, -1);
        }
        _isFreeze = true;
    }

    private void OnMoveComplete()
    {
        _isFreeze = false;
    }

    /// <summary>
    /// side is the shift direction (1 for Next, -1 for Pre), so -500*side is the x of the card that
    /// lands on 0.
    /// </summary>
    private void SetItemScale(int index,int side)
    {
        if (_itemList[index].transform.localPosition.x == -500*side)
        {
            _itemList[index].transform.DOScale(100, Duration);
            _itemList[index].GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("Idle",-1);
        }
        else if (_itemList[index].transform.localPosition.x == 0)
        {
            _itemList[index].transform.DOScale(70, Duration);
            _itemList[index].GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("Static",1);
        }
    }


}
