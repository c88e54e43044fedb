/*
 * Requests interstitial ads through the Android activity: each call fetches
 * UnityPlayer.currentActivity and invokes a Java method on it. Show, ShowInterval and ShowTest are
 * gated by isShowAd. Show can skip ads until a configured time has passed, and ShowInterval adds a
 * cooldown. ShowTest uses a fixed 60 second cooldown and shows only while that time is still
 * ahead. FirstLoad, run from Start, preloads only when isGDT is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// oppo广告
/// </summary>
public class UI_ShowAd : Singleton<UI_ShowAd>
{
    private void Awake()
    {
        // Any object that is not the one Instance returns destroys itself; the one that is
        // persists across scene loads.
        if (Instance.gameObject != gameObject)
        {
            DestroyObject(gameObject);

        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    /// <summary>
    /// 是否短视频
    /// </summary>
    public bool isVideoAd = false;
    /// <summary>
    /// 优量汇
    /// </summary>
    public bool isGDT = false;
    // Use this for initialization
    void Start()
    {
        FirstLoad();
    }
    public bool isShowAd = true;
    /// <summary>
    /// 程序开始的时间
    /// </summary>
    string strDateTime = "2019-04-19 17:00:00";
    AndroidJavaObject ajc;

    /// <summary>
    /// default(DateTime) equals DateTime.MinValue, so the first ShowInterval call skips the
    /// cooldown.
    /// </summary>
    DateTime lastTimeInterval;
    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="isDelay">是否进行延迟</param>
    public void Show(bool isDelay)
    {
        if (!isShowAd)
        {
            Debug.Log("已禁止广告");
            return;
        }
        Debug.Log("这里弹出广告");
        if (isDelay)
        {
            DateTime beginTime = Convert.ToDateTime(strDateTime);
            int result = DateTime.Compare(beginTime, DateTime.Now);
            if (result > 0)//如果延时（比当前时间大） 则不行
            {
                return;
            }
        }
        Debug.Log("弹插屏");
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        ajc.Call("ShowOppoAD");

    }

    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="isDelay">是否进行延迟</param>
    public void ShowInterval(bool isDelay, float seconds)
    {
        if (!isShowAd)
        {
            Debug.Log("已禁止广告");
            return;
        }
        if (lastTimeInterval != DateTime.MinValue)
        {
            double totalSeconds = (System.DateTime.Now - lastTimeInterval).TotalSeconds;
            // Example: with seconds 30, an ad 20 seconds ago blocks this request and one 31
            // seconds ago does not; exactly 30 also blocks.
            if (totalSeconds <= seconds)
            {
                return;
            }
        }

        Debug.Log("这里弹出广告");
        if (isDelay)
        {
            DateTime beginTime = Convert.ToDateTime(strDateTime);
            int result = DateTime.Compare(beginTime, DateTime.Now);
            if (result > 0)//如果延时（比当前时间大） 则不行
            {
                return;
            }
        }
        Debug.Log("弹插屏");

        // Set only after the delay check passes, so rejected requests don't restart the cooldown.
        lastTimeInterval = System.DateTime.Now;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        ajc.Call("ShowOppoAD");
    }
    /// <summary>
    /// 第一次加载
    /// </summary>
    public void FirstLoad()
    {
        if (isGDT)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            ajc = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            ajc.Call("LoadOppoAD");
        }
    }
    /// <summary>
    /// 显示广告
    /// </summary>
    DateTime lastTimeTest;

    public void ShowTest()
    {

        if (!isShowAd)
        {
            Debug.Log("已禁止广告");
            return;
        }
        if (lastTimeTest != DateTime.MinValue)
        {
            double totalSeconds = (System.DateTime.Now - lastTimeTest).TotalSeconds;
            // Fixed 60 second cooldown, tracked apart from ShowInterval's timestamp.
            if (totalSeconds <= 60)
            {
                return;
            }
        }

        DateTime beginTime = Convert.ToDateTime(strDateTime);
        int result = DateTime.Compare(beginTime, DateTime.Now);
        // Unlike Show, this returns once the configured time is already past, so it can only show
        // before that time.
        if (result < 0)
        {
            return;
        }
        Debug.Log("弹插屏");

        lastTimeTest = System.DateTime.Now;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        ajc.Call("ShowOppoAD");

    }
}
