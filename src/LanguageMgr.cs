/*
 * Sets the global language in Awake from its English flag, so Start methods elsewhere in the scene
 * see the choice already made; subtitles are not loaded.
 */
using UnityEngine;

public class LanguageMgr : MonoBehaviour {

    public bool English;

    void Awake()
    {
        if (English)
        {
            LanguageLocalization.SetLanguage("English");
        } else
        {
            LanguageLocalization.SetLanguage("Chinese");
        }
    }

    private void OnDestroy()
    {
        
    }

    void Start () {
    }

    void Update () {
    }
}
