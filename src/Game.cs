using UnityEngine;

public enum SmallGameState
{
    wait
}

/// <summary>
/// 小游戏的状态
/// </summary>
public class Game : MonoBehaviour
{
    public GameObject rightWall;
    public SmallGameState gameState;
    public bool destinationCanMove;
    public bool isWin;

    private static Game _instance;

    /// <summary>
    /// 场景中的 Game
    /// </summary>
    public static Game Instance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<Game>();
        }
        return _instance;
    }
}
