/*
 * Every frame, sets the camera background to colors[Level % 5] from saved prefs, so colors needs
 * five entries. ReturnToDefault clears the Animator's move flag.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Color[] colors;
    public void ReturnToDefault()
    {
        gameObject.GetComponent<Animator>().SetBool("move",false);
    }
    private void Update()
    {
        int color_index = PlayerPrefs.GetInt ("Level") % 5;
        GetComponent<Camera>().backgroundColor = colors[color_index];
    }
}
