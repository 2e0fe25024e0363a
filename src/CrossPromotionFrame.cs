/*
 * Base frame that, every frame, impresses its ad once CanImpress allows it. It fires again only
 * after the ad's Stop clears the flag. Subclasses narrow CanImpress, which is always true here.
 */
using PriveLio.Diagnostics;
using UnityEngine;

public class CrossPromotionFrame : MonoBehaviour
{
	private CrossPromotion _curCP;

	protected Camera cam;

	protected RectTransform rect;

	public CrossPromotion CurCP
	{
		get
		{
			return this._curCP;
		}
		set
		{
			this._curCP = value;
		}
	}

	protected virtual bool CanImpress()
	{
		return true;
	}

	private void Update()
	{
		if (this.CurCP != null && !this.CurCP.IsImpressed && this.CanImpress())
		{
			this.CurCP.Impress();
		}
	}
}
