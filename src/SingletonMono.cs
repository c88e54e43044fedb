using UnityEngine;

/// <summary>
/// 场景单例：没有时新建一个带 T 的游戏对象，随场景一起销毁
/// </summary>
public class SingletonMono<T> : Singleton<T> where T : MonoBehaviour
{
    public new static T Instance
    {
        get
        {
            T instance = Singleton<T>.Instance;
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }
}
