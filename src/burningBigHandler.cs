/*
 * Does nothing until Play is called, then waits two seconds in a coroutine and destroys its
 * GameObject.
 */
using UnityEngine;
using System.Collections;
using PriveLio.Diagnostics;

public class BurningBigHandler : BMRecycler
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

    Debugger.Assert(this != null, "BurningBigHandler  == null");
    if (this != null)
    {
      Destroy(gameObject);
    }
  }
}
