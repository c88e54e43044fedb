/*
 * Spawns a burst of objects every 0.8 seconds for StayTime seconds, then destroys itself and
 * broadcasts NEXT_ITEM after the same delay. Each burst places Count copies of PreGo at a random x
 * within PosX and at Point's height, with a random uniform scale from RanScale and a random alpha
 * from ColorA.
 */
using UnityEngine;

/// <summary>
/// 云朵生成的物体基类，初始化物体生成的参数
/// </summary>
public class CloudCreateObjBase : MonoBehaviour
{
    public GameObject PreGo;
    public Transform Point;
    public bool IsMove;

    public int Count = 2;                          //生成物体的数量
    public float StayTime = 4f;                    //停留的时间

    public Vector2 PosX = new Vector2(-1.8f, 1.8f);    //生成时的位置
    public Vector2 RanScale = new Vector2(0.7f, 1f);      //生成时的随机缩放值
    public Vector2 ColorA = new Vector2(0.5f, 1f);           //生成时的颜色透明度

    private GameObject _curGo;

    private void Start()
    {
        InvokeRepeating("CreateGameObject", 0f, 0.8f);
        if (IsMove)
        {
            GetComponent<Animation>().Play();
        }
        // The object and its repeating spawn end after StayTime. The NEXT_ITEM timer runs through
        // WaitToDoSomething, so it still fires after this object is gone.
        Destroy(gameObject, StayTime);
        WaitToDoSomething.Instance.WaitForTimeToDo(StayTime, () =>
        {
            MessageCenter.DispatchMessage("NEXT_ITEM", null);
        });
    }

    private void CreateGameObject()
    {
        for (int i = 0; i < Count; i++)
        {
            _curGo = Instantiate(PreGo);
            float x = Random.Range(PosX.x, PosX.y);
            float scale = Random.Range(RanScale.x, RanScale.y);
            float a = Random.Range(ColorA.x, ColorA.y);
            _curGo.transform.position = new Vector3(x, Point.transform.position.y, 0);
            _curGo.transform.localScale = new Vector3(scale, scale, scale);
            _curGo.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, a);
        }
    }
}
