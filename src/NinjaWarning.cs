/*
 * Blinks its sprite by fading alpha to 0 and back in 0.2-second steps, recursing until the object
 * is destroyed one second after Start.
 */
using DG.Tweening;
using UnityEngine;

public class NinjaWarning : MonoBehaviour
{
    private void Start()
    {
        Destroy(gameObject, 1);
        SetDoFade();
    }
    private void SetDoFade()
    {
        GetComponent<SpriteRenderer>().DOFade(0, 0.2f).onComplete = () =>
        {
            GetComponent<SpriteRenderer>().DOFade(1, 0.2f).onComplete = () =>
             {
                 SetDoFade();
             };
        };
    }
}
