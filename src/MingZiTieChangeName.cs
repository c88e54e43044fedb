using UnityEngine;

public class MingZiTieChangeName : MonoBehaviour {

    void Awake () {
    }

    private void OnDestroy()
    {
    }
    void Start () {
        // The sprite is looked up by this GameObject's name, so renaming the object changes which
        // sprite it gets.
        GetComponent<SpriteRenderer>().sprite = LanguageLocalization.GetSprite(gameObject.name);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
