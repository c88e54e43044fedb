using UnityEngine;

/// <summary>
/// 忍者关卡列表，第一个子物体是放关卡按钮的内容
/// </summary>
public class NinjaScrollRect : MonoBehaviour
{
    /// <summary>
    /// Scrolls the content so that button index stands where the first one does.
    /// </summary>
    public void SetPos(int index)
    {
        Transform content = transform.GetChild(0);
        content.localPosition = new Vector3(-content.GetChild(index).localPosition.x, content.localPosition.y, 0);
    }
}
