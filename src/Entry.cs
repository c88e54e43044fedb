/*
 * Menu drawn with immediate-mode GUI: three fixed-position buttons, each loading a demo scene by
 * name.
 */
using UnityEngine;

public class Entry : MonoBehaviour
{
    public Entry()
    {
    }

    // show buttons for demos
    private void OnGUI()
    {
        // OnGUI can run several times per frame, but GUI.Button returns true only for the click
        // event, so each click loads once.
        if (GUI.Button(new Rect(150, 100, 500, 100), "AnalyticsEntry"))
        {
            Application.LoadLevel("AnalyticsEntry");
        }
        if (GUI.Button(new Rect(150, 300, 500, 100), "Push"))
        {
            Application.LoadLevel("PushDemo");
        }
        if (GUI.Button(new Rect(150, 500, 500, 100), "Social"))
        {
            Application.LoadLevel("SocialDemo");
        }
    }
}
