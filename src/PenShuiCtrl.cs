/*
 * Water sprayer used by pressing and dragging. While held, it plays the particles and a looping
 * water sound and raises the water sprite's alpha. After four seconds of total drag time it stops
 * and sends "FinishWater" once. Releasing stops the particles and the sound, and disabling the
 * object also stops the sound.
 */
using UnityEngine;

public class PenShuiCtrl : MonoBehaviour {

    [SerializeField]
    private SpriteRenderer _srWater;
    private ParticleSystem _ps;
    /// <summary>
    /// Seconds of dragging added up across separate presses; it is not reset on release.
    /// </summary>
    private float _timer;
    private float _colorA;
    private bool _isDrag = true;

    private void Start()
    {
        _ps = GetComponentInChildren<ParticleSystem>();
        Finger_Tips.Instance.ShowFinger(transform.position, Vector3.zero, 1.5f, true);
    }

    private void OnDisable()
    {
        Debug.Log("停止冲洗土豆音效");
        AudioManager.Instance.StopEffect("冲水");
    }

    private void OnMouseDown()
    {
        if (Finger_Tips.Instance != null)
        {
            Finger_Tips.Instance.CloseFinger();
        }
        Debug.Log("冲洗土豆音效");
        AudioManager.Instance.PlayEffect("冲水", true);
    }

    private void OnMouseDrag()
    {
        if (!_isDrag)
        {
            return;
        }
        _ps.Play();
        _timer += Time.deltaTime;
        // Alpha grows from 0 to 1 over four seconds; for example, 2 s of dragging gives 0.5.
        _colorA = _timer / 4;
        _srWater.color = new Color(255, 255, 255, _colorA);
        if (_timer > 4)
        {
            Debug.Log("完成喷水");
            // Clearing _isDrag makes this block run only once, so the message is sent once.
            _isDrag = false;
            _ps.Stop();
            MessageCenter.DispatchMessage("FinishWater");
        }
    }

    private void OnMouseUp()
    {
        _ps.Stop();
        Debug.Log("停止冲洗土豆音效");
        AudioManager.Instance.StopEffect("冲水");
    }
}
