using UnityEngine;

/// <summary>
/// 手指提示：点击、滑动和顺时针旋转
/// </summary>
public class Finger_Tips : Singleton<Finger_Tips>
{
    [SerializeField]
    private GameObject _goFinger;

    private Vector3 _from;
    private Vector3 _to;
    private float _time;
    private float _timer;
    private bool _isLoop;
    private bool _isRotate;

    /// <summary>
    /// 在某点点击
    /// </summary>
    public void ShowFinger(Vector3 pos, float time, bool isLoop)
    {
        ShowFinger(pos, pos, time, isLoop);
    }

    /// <summary>
    /// 从一点滑到另一点，isLoop 时反复滑动
    /// </summary>
    public void ShowFinger(Vector3 from, Vector3 to, float time, bool isLoop)
    {
        _from = from;
        _to = to;
        _time = time;
        _isLoop = isLoop;
        _isRotate = false;
        _timer = 0;
        _goFinger.transform.position = from;
        _goFinger.SetActive(true);
    }

    /// <summary>
    /// 绕某点顺时针旋转
    /// </summary>
    public void ShowRotateFinger(Vector3 center)
    {
        ShowFinger(center, center, 2, true);
        _isRotate = true;
        _goFinger.transform.position = center + new Vector3(0, 1, 0);
    }

    public void CloseFinger()
    {
        _goFinger.SetActive(false);
    }

    private void Update()
    {
        if (!_goFinger.activeSelf)
        {
            return;
        }
        _timer += Time.deltaTime;
        if (_timer > _time && _isLoop)
        {
            _timer = 0;
        }
        float t = _timer >= _time ? 1 : _timer / _time;
        if (_isRotate)
        {
            // Starts above the centre and turns clockwise once per round.
            _goFinger.transform.position = _from + new Vector3(Mathf.Sin(t * 2 * Mathf.PI), Mathf.Cos(t * 2 * Mathf.PI), 0);
        }
        else
        {
            // A tap shrinks the finger a little and lets it go, a slide moves it along.
            _goFinger.transform.position = Vector3.Lerp(_from, _to, t);
            _goFinger.transform.localScale = Vector3.one * (1 - 0.2f * Mathf.Sin(t * Mathf.PI));
        }
    }
}
