using System.Collections.Generic;

/// <summary>
/// 消息中心：按名字注册、移除和派发消息
/// </summary>
public static class MessageCenter
{
    public delegate void MsgHandler(MessageEntity msgEntity);

    private static Dictionary<string, MsgHandler> _msgDict = new Dictionary<string, MsgHandler>();

    public static void AddMsgListener(string msgName, MsgHandler handler)
    {
        MsgHandler handlers;
        _msgDict.TryGetValue(msgName, out handlers);
        _msgDict[msgName] = handlers + handler;
    }

    public static void RemoveMsgListener(string msgName, MsgHandler handler)
    {
        MsgHandler handlers;
        if (_msgDict.TryGetValue(msgName, out handlers))
        {
            _msgDict[msgName] = handlers - handler;
        }
    }

    /// <summary>
    /// Delivers to the listeners registered when the message is sent, so a handler may add or remove
    /// listeners meanwhile.
    /// </summary>
    public static void DispatchMessage(string msgName, MessageEntity msgEntity = null)
    {
        MsgHandler handlers;
        if (_msgDict.TryGetValue(msgName, out handlers) && handlers != null)
        {
            handlers(msgEntity);
        }
    }
}
