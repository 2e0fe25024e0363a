/*
 * Bubble type codes of the level data (Data.Bubble.t). The code uses them in three shapes, all served
 * by this one type: as a type of its own (dictionary keys, parameters, casts from and to int, and
 * ToString giving the name, e.g. "Lightning"), under the editor's names, and as the kXxx int
 * constants BubbleGrid compares and switches on. Every name is an int constant; a BubbleType value
 * converts to and from int. Names of one thing share a code.
 */
public struct BubbleType
{
	// Game names (the first name of a code is the one ToString gives).
	public const int Normal = 0;
	public const int Metal = 1;
	public const int Ice = 2;
	public const int Spike = 3;
	public const int Morph = 4;
	public const int Lightning = 5;
	public const int Firecracker = 6;
	public const int Fire = 7;
	public const int Rainbow = 8;
	public const int Cloud = 9;
	public const int Wood = 10;
	/// <summary>Two random colours; BubbleGrid.Create turns it into a Normal two-colour bubble.</summary>
	public const int Duo = 11;
	/// <summary>Solid ghost, matched like a normal bubble.</summary>
	public const int GhostNormal = 20;
	/// <summary>See-through ghost: shots pass through it.</summary>
	public const int Ghost = 21;
	public const int SpikeEnable = 30;
	public const int SpikeDisable = 31;
	public const int Event = 50;
	public const int Plus = 60;
	public const int Minus = 61;
	public const int Paint = 62;
	public const int Baby = 1000;
	public const int Wolf = 1100;
	public const int WolfNeighbor = 1101;
	public const int Carrot = 1200;

	// Other names of the same codes.
	public const int None = Normal;
	public const int Nail = Metal;
	public const int LightningHorizontal = Lightning;
	public const int FireCracker = Firecracker;
	public const int WoodenBlock = Wood;
	public const int RandomTwoColor = Duo;
	public const int GhostEnable = GhostNormal;
	public const int GhostDisable = Ghost;
	public const int SignalObstacleEnable = SpikeEnable;
	public const int SignalObstacleDisable = SpikeDisable;
	public const int WolfNeighborBubble = WolfNeighbor;

	public const int kDefault = Normal;
	public const int kIce = Ice;
	public const int kMorph = Morph;
	public const int kCloud = Cloud;
	public const int kDefaultTwoColor = Duo;
	public const int kGhostBubbles = GhostNormal;
	public const int kDecoyGhost = Ghost;
	public const int kChange_defaultToSpikeMother1 = SpikeEnable;
	public const int kChange_defaultToSpikeMother2 = SpikeDisable;
	public const int kEvent = Event;
	public const int kBabyRabbit = Baby;
	public const int kWolf = Wolf;
	public const int kNeedItem_carrot = Carrot;
	/// <summary>Compared with the colour code: a bubble of colour 99 takes a random level colour.</summary>
	public const int kChange_imoticonCarrot = 99;

	readonly int code;

	BubbleType(int code) { this.code = code; }

	public static implicit operator BubbleType(int code) { return new BubbleType(code); }
	public static implicit operator int(BubbleType type) { return type.code; }

	public override bool Equals(object obj) { return obj is BubbleType && ((BubbleType)obj).code == code; }
	public override int GetHashCode() { return code; }

	public override string ToString()
	{
		foreach (var field in typeof(BubbleType).GetFields())
		{
			if (field.IsLiteral && (int)field.GetValue(null) == code)
				return field.Name;
		}
		return code.ToString();
	}
}
