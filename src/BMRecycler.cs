/*
 * Marks a pooled object as ready for reuse only while its state is PREPARED and it is inactive.
 * Release deactivates it and Reset reactivates it.
 */
using UnityEngine;


public class BMRecycler : MonoBehaviour
{
	public RECYCLE_STATE State = RECYCLE_STATE.PREPARED;


	public bool IsPrepared
	{
		get
		{
			return (State == RECYCLE_STATE.PREPARED) && IsRecycleable;
		}
	}


	public virtual bool IsRecycleable
	{
		get
		{
			return ( !gameObject.activeSelf );
		}
	}


	public virtual void Release()
	{
		gameObject.SetActive( false );
	}

	public virtual void Reset()
	{
		gameObject.SetActive( true );
	}
}
