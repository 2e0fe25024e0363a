/*
 * Holds two static tables that map each bubble type to a fixed integer score, both covering the
 * same 24 types; reading an absent type with the indexer throws KeyNotFoundException, so a new
 * BubbleType needs an entry in each.
 */
using System.Collections.Generic;

using UnityEngine;
using Data;

public class BubbleScore
{
	/// <summary>
	/// Metal, Spike and WolfNeighbor score nothing here, while Baby and Carrot give 510 and Wolf
	/// 500, far above the usual 10 or 50.
	/// </summary>
	public static Dictionary<BubbleType, int> matchScore = new Dictionary<BubbleType, int>
		{
			{ BubbleType.Normal, 10 },
			{ BubbleType.Metal, 0 },
			{ BubbleType.Ice, 50 },
			{ BubbleType.Spike, 0 },
			{ BubbleType.Morph, 50 },
			{ BubbleType.Lightning, 10 },
			{ BubbleType.Firecracker, 10 },
			{ BubbleType.Fire, 10},
			{ BubbleType.Rainbow, 10},
			{ BubbleType.Baby, 510},
			{ BubbleType.Wolf, 500},
			{ BubbleType.WolfNeighbor, 0},
			{ BubbleType.Carrot, 510},
			{ BubbleType.Cloud, 50},
			{ BubbleType.Wood, 10},
			{ BubbleType.SpikeEnable, 50},
			{ BubbleType.SpikeDisable, 50},
			{ BubbleType.GhostEnable, 50},
			{ BubbleType.GhostDisable, 50},
			{ BubbleType.Event, 10},
			{ BubbleType.Plus, 10},
			{ BubbleType.Minus, 10},
			{ BubbleType.Duo, 10},
			{ BubbleType.Paint, 10}
		};

	/// <summary>
	/// Mostly 20 or 50; Baby and Carrot fall to 20 and 50 here, Cloud to 10, while Wolf stays at
	/// 500 and WolfNeighbor at 0.
	/// </summary>
	public static Dictionary<BubbleType, int> dropScore = new Dictionary<BubbleType, int>
		{
			{ BubbleType.Normal, 20 },
			{ BubbleType.Metal, 50 },
			{ BubbleType.Ice, 50 },
			{ BubbleType.Spike, 50 },
			{ BubbleType.Morph, 50 },
			{ BubbleType.Lightning, 20 },
			{ BubbleType.Firecracker, 20 },
			{ BubbleType.Fire, 20},
			{ BubbleType.Rainbow, 20},
			{ BubbleType.Baby, 20},
			{ BubbleType.Wolf, 500},
			{ BubbleType.WolfNeighbor, 0},
			{ BubbleType.Carrot, 50},
			{ BubbleType.Cloud, 10},
			{ BubbleType.Wood, 50},
			{ BubbleType.SpikeEnable, 50},
			{ BubbleType.SpikeDisable, 50},
			{ BubbleType.GhostEnable, 50},
			{ BubbleType.GhostDisable, 50},
			{ BubbleType.Event, 20},
			{ BubbleType.Plus, 20},
			{ BubbleType.Minus, 20},
			{ BubbleType.Duo, 50},
			{ BubbleType.Paint, 50}
		};
}
