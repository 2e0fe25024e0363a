/*
 * Chooses which named level set the game data uses by writing that name as the Data.Root postfix.
 * When IsABTesting is on it makes a portion-weighted pick; otherwise it uses "MASTER". Toggle
 * moves to the next set and reloads.
 */
using UnityEngine;

using PriveLio;

using SeltaVex;

using Data;

public class LevelSetRoot : SingletonMonoBehaviour<LevelSetRoot>
{
	public bool IsABTesting;
	
	[SerializeField]
	LevelSetInfo[] LevelSets;
	
	/// <summary>
	/// Sum of all portions; SetDataset passes it as the range for the weighted pick.
	/// </summary>
	int DataSetTotal
	{
		get {
			int total = 0;
			
			for(int i = 0; i < LevelSets.Length; ++i)
			{
				total += LevelSets[i].portion;
			}
			
			return total;
		}
	}
	
	public void SetDataset() 
	{
		if(IsABTesting)
		{
			// Portions act as cumulative buckets: with portions 30 and 70, idx 45 fails 45 < 30
			// but passes 45 < 100, so the second set is chosen.
			int idx = SeltaVex.BMTool.GetUniqueIndex(SingletonMonoBehaviour<LevelSetRoot>.Instance.DataSetTotal);
			int seq = 0;

			for(int i = 0; i < LevelSets.Length; ++i )
			{
				seq += LevelSets[i].portion;

				if(idx < seq)
				{
					Data.Root.SetPostfix(LevelSets[i].name);
					break;
				}
			}
		}
		else
		{
			Data.Root.SetPostfix("MASTER");
		}
	}

	/// <summary>
	/// Wraps from the last set to the first. If the current postfix matches no set, nothing is
	/// changed or reloaded, but onComplete still runs.
	/// </summary>
	public void Toggle(System.Action onComplete = null)
	{
		int count = LevelSets.Length;
		
		for(int i = 0; i < count; ++i )
		{
			if( Data.Root.GetPostfix() == LevelSets[i].name )
			{
				int nextIdx = (i + 1) % count;
				string nextname = LevelSets[nextIdx].name;
				Data.Root.SetPostfix( nextname );
				Data.Root.Reload();
				break;
			}
		}
		
		if(onComplete != null) onComplete();
	}
}
