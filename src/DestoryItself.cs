/*
 * Destroys its own GameObject 1.5 seconds of scaled time after Start, using a coroutine.
 */
using System.Collections;
using UnityEngine;

public class DestoryItself : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(destoryItself());
    }
    IEnumerator destoryItself()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(this.gameObject);
    }
}
