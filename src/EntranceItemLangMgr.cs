/*
 * Shows either the Chinese or the English set of scene objects and hides the other, based on the
 * language recorded in LanguageLocalization. Voice playback is muted when the language is not
 * Chinese.
 */
using UnityEngine;

/// <summary>
/// 放在需要切换语言的场景Root下
/// </summary>
public class EntranceItemLangMgr : MonoBehaviour
{

    public GameObject[] CNItems;

    public GameObject[] ENGItems;

	void Awake ()
    {

    }

    private void OnDestroy()
    {
        
    }

    /// <summary>
    /// Start runs after every Awake in the scene, so a LanguageMgr in the same scene has already
    /// set IsChinese by now. If nothing set it, the flag stays false and the English set is shown.
    /// </summary>
    void Start ()
    {
        if (LanguageLocalization.IsChinese)
        {
            SetCNItemsState(true);
            SetENGItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(false);
        }
        else
        {
            SetENGItemsState(true);
            SetCNItemsState(false);
            VoiceManager.Instance.ChangeVoiceMuteState(true);
        }
    }

    private void SetCNItemsState(bool state)
    {
        for (int i = 0; i < CNItems.Length; i++)
        {
            CNItems[i].SetActive(state);
        }
    }

    private void SetENGItemsState(bool state)
    {
        for (int i = 0; i < ENGItems.Length; i++)
        {
            ENGItems[i].SetActive(state);
        }
    }
}
