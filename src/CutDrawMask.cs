/*
 * Turns mouse or touch drags into brush sprites along a smoothed path. Each frame objHandler
 * follows the pointer. While the button is held, the stretch from the last handler position to the
 * current one is filled with evenly stepped points on a quadratic curve, and each point gets a
 * brush from a reuse pool. OnPostRender hides every active brush and returns it to the pool, so
 * each brush shows only for the frame it was placed in. The optional onStartDraw, drawing and
 * onEndDraw events report the handler's local position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 蜂蜜涂色GM
/// </summary>
public class CutDrawMask : MonoBehaviour
{
    /// <summary>
    /// 笔刷
    /// </summary>
    public GameObject brush;
    /// <summary>
    /// ipad控制指针
    /// </summary>
    public GameObject objHandler;
    /// <summary>
    /// 画布: 蜂蜜材质
    /// </summary>
    public GameObject objMat;
    /// <summary>
    /// 转换回调用函数
    /// </summary>
    public delegate void DrawHandler(Vector2 pos);
    /// <summary>
    /// 鼠标按下开始涂色事件
    /// </summary>
    public event DrawHandler onStartDraw;
    /// <summary>
    /// 鼠标抬起停止涂色事件
    /// </summary>
    public event DrawHandler onEndDraw;
    /// <summary>
    /// 鼠标移动事件
    /// </summary>
    public event DrawHandler drawing;

    /// <summary>
    /// Sets both the spacing between stamped points and the brush scale; a smaller radius gives
    /// more points per stroke.
    /// </summary>
    public float radius = 0.5f;
    /// <summary>
    /// 偏移
    /// </summary>
    public Vector2 Offset;

    private bool startDraw;
    private bool twoPoints;
    private Vector2 lastPos, penultPos;
    private List<GameObject> brushesPool = new List<GameObject>();//笔刷池
    private List<GameObject> activeBrushes = new List<GameObject>();//激活的笔刷列表

    void Start()
    {

    }
    void Update()
    {
        //ipad控制指针跟随手指
        if (Input.GetMouseButton(0))
            objHandler.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        GetInput();
    }
    /// <summary>
    /// 涂色开始
    /// </summary>
    void GetInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startDraw = true;
            if (onStartDraw != null)
                onStartDraw(VectorTransfer(objHandler.transform.localPosition));
            // Update moves the handler before GetInput runs, so this seeds the first curve's
            // control point with the pressed position.
            penultPos = objHandler.transform.localPosition;

            //隐藏提示
            if(Singleton<Finger_Tips>.Instance != null)
            {
                Singleton<Finger_Tips>.Instance.CloseFinger();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            // The first held frame after a press only records lastPos, and frames without movement
            // draw nothing.
            if (twoPoints && Vector2.Distance(objHandler.transform.localPosition, lastPos) > 0)
            {
                Vector2 current = objHandler.transform.localPosition;
                float distance = Vector2.Distance(lastPos, current);
                // Distance 1.6 with radius 0.5 gives 3 steps, so Beizier returns lastPos, two
                // interior points and current.
                int segments = (int)(distance / radius);
                segments = segments < 1 ? 1 : segments;
                Vector2[] points = Beizier(penultPos, lastPos, current, segments);
                for (int i = 0; i < points.Length; i++)
                {
                    InstanceBrush(VectorTransfer(points[i]));
                }

                //移动时钩子
                if (drawing != null)
                    drawing(VectorTransfer(objHandler.transform.localPosition));

                lastPos = current;
                // The sample just before current becomes the next curve's control point, so
                // consecutive curves join smoothly; the array always has at least two entries
                // because segments is at least 1.
                penultPos = points[points.Length - 2];
            }
            else
            {
                twoPoints = true;
                lastPos = objHandler.transform.localPosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (onEndDraw != null)
                onEndDraw(VectorTransfer(objHandler.transform.localPosition));
            startDraw = false;
            twoPoints = false;
        }
    }

    //画布绘制
    void OnPostRender()
    {
        InitBrushes();
    }
    void InitBrushes()
    {
        for (int i = 0; i < activeBrushes.Count; i++)
        {
            activeBrushes[i].SetActive(false);
            brushesPool.Add(activeBrushes[i]);
        }
        activeBrushes.Clear();
    }
    void InstanceBrush(Vector2 pos)
    {
        GameObject newBrush;
        if (brushesPool.Count > 0)
        {
            // Reuses the last pooled brush; a new one is instantiated under this object only when
            // the pool is empty.
            newBrush = brushesPool[brushesPool.Count - 1];
            brushesPool.RemoveAt(brushesPool.Count - 1);
        }
        else
        {
            newBrush = Instantiate(brush, pos, Quaternion.identity);
            newBrush.transform.SetParent(this.transform, false);
        }
        if (objMat != null)
        {
            pos -= (Vector2)objMat.transform.position;
        }
        newBrush.transform.position = pos + Offset;
        newBrush.transform.localScale = Vector3.one * radius;
        newBrush.SetActive(true);
        activeBrushes.Add(newBrush);
    }
    /// <summary>
    /// Vector2类型转换-->Vector3
    /// </summary>
    Vector2 VectorTransfer(Vector2 point)
    {
        return new Vector3(point.x, point.y, 0);
    }
    /// <summary>
    /// 贝塞尔曲线
    /// </summary>
    public Vector2[] Beizier(Vector2 start, Vector2 mid, Vector2 end, int segments)
    {
        // mid is the curve's start, start is its control point and end is its end; the segments −
        // 1 interior samples sit at t, 2t, and so on, and both endpoints are added unchanged.
        float t = 1f / segments;
        Vector2[] points = new Vector2[segments - 1];
        for (int i = 0; i < points.Length; i++)
        {
            //B(t) = (1 - t)²P0 + 2t(1 - t)P1 + t²P2 , t∈[0,1]
            float it = t * (i + 1);
            points[i] = (1 - it) * (1 - it) * mid + 2 * it * (1 - it) * start + it * it * end;
        }
        List<Vector2> result = new List<Vector2>();
        result.Add(mid);
        result.AddRange(points);
        result.Add(end);
        return result.ToArray();
    }
}
