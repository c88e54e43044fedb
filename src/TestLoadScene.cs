using UnityEngine;

public class TestLoadScene : MonoBehaviour {

	// Use this for initialization
	void Start () {

        // Loads the entry scene two seconds after start through the shared delay helper.
        SingletonMono<WaitToDoSomething>.Instance.WaitForTimeToDo(2, delegate ()
        {
            SingletonNormal<SceneMgr>.Instance.LoadNextScene("游戏入口", true);
        });

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
