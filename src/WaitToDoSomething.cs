/*
 * Runs a callback after a delay using a coroutine on this shared instance. A null callback is
 * skipped, and deactivating or destroying the object cancels pending callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
public class WaitToDoSomething : SingletonMono<WaitToDoSomething>
{   

    /// <summary>
    /// 等待特定时间后执行方法
    /// </summary>
   public void WaitForTimeToDo(float time,Action del)
    {
        StartCoroutine(WaitForTime(time, del));
    }
    IEnumerator WaitForTime(float time, Action del)
    {
        Debug.Log("等待"+time+"秒");
        yield return new WaitForSeconds(time);
        if (del != null)
        {
            del();
        }
    }


}
