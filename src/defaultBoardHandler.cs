/*
 * A board handler whose only member, DoDataExchange, does nothing.
 */
using UnityEngine;

public class DefaultBoardHandler : MonoBehaviour,IWidget,IHandlerBase
{
  public void DoDataExchange()
  {

  }

}
