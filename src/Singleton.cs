using UnityEngine;

/// <summary>
/// 场景单例：Instance 是场景中该类型的对象，没有时为 null
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// Looked up when asked, and again once the one held is destroyed.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
