/// <summary>
/// 消息内容：一个键和若干值
/// </summary>
public class MessageEntity
{
    public string Key;
    public object[] Value;

    public MessageEntity(string key, params object[] values)
    {
        Key = key;
        Value = values;
    }
}
