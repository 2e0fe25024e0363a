/*
 * A handler whose only member, DoDataExchange, is empty.
 */
using UnityEngine;
using Holoville.HOTween;
using PriveLio.Diagnostics;

public class IceShineHandler : BMRecycler
{
  public void DoDataExchange()
  {

  }
}
