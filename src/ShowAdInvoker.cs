using UnityEngine;
/// <summary>
/// 用来制造广告触发
/// </summary>
public class ShowAdInvoker : MonoBehaviour {

	// Use this for initialization
	void Start () {
        UI_ShowAd.Instance.Show(true);
    }
	
	// Update is called once per frame
	void Update () {
	}
}
