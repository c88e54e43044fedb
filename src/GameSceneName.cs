/*
 * Holds the scene name that GameSelectMgr loads when this card is confirmed.
 */
using UnityEngine;

public class GameSceneName : MonoBehaviour
{
    public string SceneName;
}
