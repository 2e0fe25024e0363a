/*
 * Holds a fixed in-code table of tutorial popup definitions and looks one up by its number. Each
 * Tutorial record bundles the popup layout (small or full), text, sprite, arrow, finger,
 * direction, mask and background settings that TutorialPopupHandler reads to build the screen.
 * GetTutorial scans the shared static array and returns the stored instance itself, so every
 * caller sees and shares the same objects.
 */
using System;

public class TutorialInfo
{
	/// <summary>
	/// Plain data record for one tutorial step, keyed by num. Its only constructor assigns every
	/// field, so the field initializers below never survive into any instance built through it.
	/// </summary>
	public class Tutorial
	{
		public int num;

		public bool isFinger;

		public bool isDirection;

		public bool isMask;

		/// <summary>
		/// The handler compares this with "small" and "full"; any other value leaves both layouts
		/// in whatever active state they already had.
		/// </summary>
		public string popupType = "full";

		public string spriteName = "level_1";

		public string title = string.Empty;

		public string message = string.Empty;

		/// <summary>
		/// The handler treats "none" as no arrow and "box" as an arrow plus a shrunken tap area on
		/// the target; other values such as "point" or "mission" just show the arrow.
		/// </summary>
		public string arrowType = "none";

		public ArrowDirection arrowDirection = ArrowDirection.None;

		/// <summary>
		/// Not read by TutorialPopupHandler, which positions overlays from the target GameObject
		/// passed to it.
		/// </summary>
		public Point point = new Point(1, 1);

		/// <summary>
		/// The handler scales the mask to 2 × maskSize, so the table's values 1 and 2 give scales 2
		/// and 4.
		/// </summary>
		public int maskSize = 1;

		/// <summary>
		/// The handler also uses this to pick the small popup's button variant and the close
		/// animation: true slides up over 0.3 s behind a curtain, false closes with no direction.
		/// </summary>
		public bool isShowBg = true;

		public Tutorial(int _num, string _popupType, string _spriteName, string _title, string _message, string _arrowType, ArrowDirection _arrowDirection, bool _isFinger, bool _isDirection, Point _point, bool _isMask, int _maskSize, bool _isShowBg)
		{
			num = _num;
			popupType = _popupType;
			spriteName = _spriteName;
			title = _title;
			message = _message;
			arrowType = _arrowType;
			arrowDirection = _arrowDirection;
			isFinger = _isFinger;
			isDirection = _isDirection;
			point = _point;
			isMask = _isMask;
			maskSize = _maskSize;
			isShowBg = _isShowBg;
		}
	}

	/// <summary>
	/// The explicit length 27 must equal the number of initializers or the code will not compile,
	/// so adding a step means updating it. Entries run in ascending num with no duplicates; only
	/// entries with arrowType "none" set isMask false, and those are all full popups.
	/// </summary>
	public static Tutorial[] tutorials = new Tutorial[27]
	{
		new Tutorial(1, "small", string.Empty, string.Empty, "轻拍这里来吹泡泡!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 6), _isMask: true, 2, _isShowBg: false),
		new Tutorial(2, "small", string.Empty, string.Empty, "拯救所有的小兔子\n获胜!", "mission", ArrowDirection.RightUp, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 2, _isShowBg: true),
		new Tutorial(3, "small", string.Empty, string.Empty, "点击泡泡盒来\n切换泡泡!", "box", ArrowDirection.None, _isFinger: true, _isDirection: false, new Point(0, 0), _isMask: true, 2, _isShowBg: true),
		new Tutorial(4, "small", string.Empty, string.Empty, "从墙壁上\n弹起来吹泡泡!", "left", ArrowDirection.Left, _isFinger: false, _isDirection: true, new Point(0, 0), _isMask: true, 2, _isShowBg: false),
		new Tutorial(5, "small", string.Empty, string.Empty, "扔一些泡泡状的\n胡萝卜来打破它们!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 8), _isMask: true, 1, _isShowBg: true),
		new Tutorial(8, "full", "img_TutorialPopup_SuperGuide", "新种类!", "超级指南给\n你更精确的瞄准。\n甚至没有从墙上反弹!", "superguide", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 1, _isShowBg: true),
		new Tutorial(11, "small", string.Empty, string.Empty, "金属泡泡是\n不会破裂的\n所以把它们吹掉吧!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 12), _isMask: true, 1, _isShowBg: true),
		new Tutorial(12, "full", "img_TutorialPopup_Rainbow", "新种类!", "彩虹泡泡可以\n与任何颜色搭配。", "rainbow", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 1, _isShowBg: true),
		new Tutorial(13, "small", string.Empty, string.Empty, "火一爆就会爆炸!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 14), _isMask: true, 1, _isShowBg: true),
		new Tutorial(14, "full", "img_TutorialPopup_Fire", "新种类!", "火一爆就会爆炸!", "fire", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 1, _isShowBg: true),
		new Tutorial(16, "small", string.Empty, string.Empty, "爆竹声响起时\n垂直移除5个泡泡!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(4, 25), _isMask: true, 1, _isShowBg: true),
		new Tutorial(17, "full", "img_TutorialPopup_Firecracker", "新种类!", "爆竹在爆开时\n垂直时出现!", "firecracker", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 1, _isShowBg: true),
		new Tutorial(18, "small", string.Empty, string.Empty, "当气泡爆裂时\n闪电会将其移除!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 17), _isMask: true, 1, _isShowBg: true),
		new Tutorial(19, "full", "img_TutorialPopup_Lightning", "新种类!", "当气泡爆裂时\n闪电会将其移除!", "lightning", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: true, 1, _isShowBg: true),
		new Tutorial(20, "small", string.Empty, string.Empty, "把狼周围的泡泡都吹掉\n让它掉下去!", "point", ArrowDirection.Left, _isFinger: false, _isDirection: false, new Point(5, 6), _isMask: true, 2, _isShowBg: true),
		new Tutorial(21, "full", "img_TutorialPopup_Combo", "检查它!", "条纹填充组合规格\n和使用强大的推动!", "none", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: false, 1, _isShowBg: true),
		new Tutorial(31, "small", string.Empty, string.Empty, "在冰冻的泡泡\n旁边吹泡泡\n融化冰层!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(3, 11), _isMask: true, 1, _isShowBg: true),
		new Tutorial(71, "small", string.Empty, string.Empty, "尖顶泡泡会\n弹出任何\n无法比拟的泡泡!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 19), _isMask: true, 1, _isShowBg: true),
		new Tutorial(131, "small", string.Empty, string.Empty, "变形泡泡每移动一次\n都会改变颜色!", "point", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(5, 20), _isMask: true, 1, _isShowBg: true),
		new Tutorial(191, "small", string.Empty, string.Empty, "看!新泡沫的颜色!\n爆破他们!", "point", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(4, 17), _isMask: true, 1, _isShowBg: true),
		new Tutorial(221, "full", "img_TutorialPopup_Ghost", "检查它!", "当幽灵是透明的\n你就无法匹配它!", "none", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: false, 1, _isShowBg: true),
		new Tutorial(281, "full", "img_TutorialPopup_cloud", "检查它!", "云可以托起其他的气泡。\n让他们把接触到的\n东西都放下来!", "none", ArrowDirection.None, _isFinger: false, _isDirection: false, new Point(0, 0), _isMask: false, 1, _isShowBg: true),
		new Tutorial(341, "small", string.Empty, string.Empty, "用气泡击打木块\n使其变弱\n并打破它!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 21), _isMask: true, 1, _isShowBg: true),
		new Tutorial(401, "small", string.Empty, string.Empty, "看看开关钉!\n每隔一个镜头，\n它就会变得非常危险!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 26), _isMask: true, 1, _isShowBg: true),
		new Tutorial(521, "small", string.Empty, string.Empty, "不要吹破负泡泡，\n否则你会失去2个\n供应泡泡!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 18), _isMask: true, 1, _isShowBg: true),
		new Tutorial(611, "small", string.Empty, string.Empty, "两个泡泡必须\n匹配两次!!", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 24), _isMask: true, 1, _isShowBg: true),
		new Tutorial(641, "small", string.Empty, string.Empty, "当油漆泡沫匹配时，\n周围泡沫的颜色会\n随机变化。", "point", ArrowDirection.Up, _isFinger: false, _isDirection: false, new Point(5, 28), _isMask: true, 1, _isShowBg: true)
	};

	/// <summary>
	/// Linear search for the first entry whose num equals _num. For example, GetTutorial(8) returns
	/// the sixth entry (index 5), while GetTutorial(6) returns null because no step has that
	/// number, so callers must handle null.
	/// </summary>
	public static Tutorial GetTutorial(int _num)
	{
		int index = Array.FindIndex(tutorials, (Tutorial item) => item.num == _num);
		if (index >= 0)
		{
			return tutorials[index];
		}
		return null;
	}
}
