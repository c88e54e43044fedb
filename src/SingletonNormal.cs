/// <summary>
/// 普通单例：第一次使用时创建
/// </summary>
public class SingletonNormal<T> where T : new()
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
