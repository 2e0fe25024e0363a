/*
 * Switches between two guide objects so that the full guide area, its empty variant or neither is
 * shown.
 */
using UnityEngine;
using Data;

public class GuideArea : BMRecycler
{	
	public GameObject guideArea;
	public GameObject guideAreaEmpty;
	
	public void DoDataExchange()
	{
			
	}
	
	public void ShowGuideArea()
	{
		guideArea.SetActive(true);
		guideAreaEmpty.SetActive(false);
	}
	
	public void ShowGuideAreaEmpty()
	{
		guideArea.SetActive(false);
		guideAreaEmpty.SetActive(true);
	}
	
	public void TurnOff()
	{
		guideArea.SetActive(false);
		guideAreaEmpty.SetActive(false);
	}
}
