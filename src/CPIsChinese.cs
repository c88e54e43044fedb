/*
 * Fills in localized UI at start: each Text gets the string keyed by its own GameObject name, and
 * four Images get sprites by fixed keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPIsChinese : MonoBehaviour
{
    public Text[] texts;
    [SerializeField]
    private Image[] images;
    void Start()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].text = LanguageLocalization.GetLanguage(texts[i].gameObject.name);
        }
        // Needs at least four images. The first and third use the same sprite key.
        images[0].sprite = LanguageLocalization.GetSprite("小游戏-ui-返回按钮");
        images[1].sprite = LanguageLocalization.GetSprite("小游戏-ui-重玩按钮");
        images[2].sprite = LanguageLocalization.GetSprite("小游戏-ui-返回按钮");
        images[3].sprite = LanguageLocalization.GetSprite("继续");
    }
}
