/*
 * Once Play is called, a coroutine waits two seconds and then destroys the GameObject;
 * DoDataExchange is empty.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class IceCrackerHandler : BMRecycler
{
  public void DoDataExchange()
  {

  }

  public void Play()
  {
    StartCoroutine(StartAnimation());
  }

  IEnumerator StartAnimation()
  {
    yield return new WaitForSeconds(2);

    Debugger.Assert(this != null, "IceCrackerHandler  == null");
    if (this != null)
    {
      Destroy(gameObject);
    }
  }
}
