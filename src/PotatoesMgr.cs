/*
 * Counts progress messages in the planting scene. Four "SeedBag" reports swap the seed tool for
 * the watering tool after 2 s. The fourth and eighth "DropWater" reports broadcast "SeedGrownUp"
 * with stages "One" and "Two". The eighth "PotatoesGrownUp" ends the level and loads the next
 * scene. Each listener added in Awake is removed in OnDestroy.
 */
using UnityEngine;

public class PotatoesMgr : MonoBehaviour
{
    [SerializeField]
    private GameObject _dropSeed;
    [SerializeField]
    private GameObject _dropWater;

    private int _count;
    private int _waterCount;
    private int _potatoCount;

    private void Awake()
    {
        MessageCenter.AddMsgListener("FinishOne", OnFinishOne);
        MessageCenter.AddMsgListener("PotatoesGrownUp", OnPotatoesGrownUp);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("FinishOne", OnFinishOne);
        MessageCenter.RemoveMsgListener("PotatoesGrownUp", OnPotatoesGrownUp);
    }

    private void Start()
    {
        Debug.Log("种土豆提示音1");
        VoiceManager.Instance.PlayVoices("种土豆1");
    }

    private void OnFinishOne(MessageEntity msgEntity)
    {
        if (msgEntity.Key == "SeedBag")
        {
            _count++;
            // The check uses >=, so every seed report from the fourth on schedules the swap again.
            if (_count >= 4)
            {
                WaitToDoSomething.Instance.WaitForTimeToDo(2, () => 
                {
                    _dropSeed.SetActive(false);
                    _dropWater.SetActive(true);
                });
            }
        }
        if (msgEntity.Key == "DropWater")
        {
            _waterCount ++;
            // Exact matches mean each stage is sent once; waterings 1–3 and 5–7 only add to the
            // count.
            if (_waterCount == 4)
            {
                Debug.Log("土豆苗生长");
                MessageCenter.DispatchMessage("SeedGrownUp", new MessageEntity("One"));
            } else if (_waterCount == 8)
            {
                MessageCenter.DispatchMessage("SeedGrownUp", new MessageEntity("Two"));
            }
        }
    }

    private void OnPotatoesGrownUp(MessageEntity msgEntity)
    {
        _potatoCount ++;
        Debug.Log("potatoCount===="+ _potatoCount);
        // Fires only on the eighth report; any later ones do nothing.
        if (_potatoCount == 8)
        {
            Debug.Log("土豆苗长大");
            MessageCenter.DispatchMessage("ShowGameOverEffect");
            SceneMgr.Instance.LoadNextScene("挖土豆", true);
        }
    }
}
