/*
 * Holds a level's editable settings, with defaults, and exposes editor commands as public methods.
 * Each method forwards to its matching Action when one is assigned and does nothing otherwise.
 * Init restores the gameplay defaults.
 */
using System;
using UnityEngine;

public class EditLevelConditions : MonoBehaviour
{
    [HideInInspector]
    public string author;
    [HideInInspector]
    public int levelIndex;
    [HideInInspector]
    public int levelLength;
    [HideInInspector]
    public string prevPackageName;
    public string packageName;
    /// <summary>
    /// The field initializers here give the defaults before Init is ever called.
    /// </summary>
    public int move = 40;
    public int rewardCoin = 0;
    public BubbleColor[] color = new BubbleColor[] { BubbleColor.Red, BubbleColor.Green, BubbleColor.Blue, BubbleColor.Yellow };
    public int[] starCount = new int[3];
    public BubbleColor[] fixedBubble;
    public EditClearType clearType;
    public BubbleItems[] items = new BubbleItems[3];

    /// <summary>
    /// These fields stay serialized by Unity even though they are hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public int babyCount = 1;
    [HideInInspector]
    [SerializeField]
    public int wolfTurn = 5;
    [HideInInspector]
    [SerializeField]
    public int wolfBubbleCount = 1;
    [HideInInspector]
    [SerializeField]
    public int carrotCount = 11;

    [HideInInspector]
    public string packageTextName;
    [HideInInspector]
    public string portingPackage;
    [HideInInspector]
    public string porting;

    /// <summary>
    /// Only the handlers assigned by other code give these indices their meaning; the two-int
    /// actions pass both values through unchanged.
    /// </summary>
    public Action<int> OnLevelLoad;
    public Action<int> OnDeleteLevel;
    public Action<int, int> OnChangeLevel;
    public Action<int> OnNew;
    public Action<int> OnAdd;
    public Action<int> OnSaveLevel;
    public Action<int, int> OnCopyLevel;
    public Action OnChangeClearType;
    public Action OnPorting;
    public Action OnItemCheck;
    public Action OnStarCheck;

    /// <summary>
    /// After this runs, fixedBubble holds Red and Green, since its earlier empty assignment is
    /// replaced. Author, the package names, levelIndex and the porting strings are left untouched.
    /// </summary>
    public void Init() {
        move = 40;
        rewardCoin = 0;
        color = new BubbleColor[] { BubbleColor.Red, BubbleColor.Green, BubbleColor.Blue, BubbleColor.Yellow };
        starCount = new int[3];

        fixedBubble = new BubbleColor[] { };
        starCount = new int[3];

        clearType = EditClearType.AllBurst;
        items = new BubbleItems[3];
        fixedBubble = new BubbleColor[] { BubbleColor.Red, BubbleColor.Green };

        babyCount = 1;
        wolfTurn = 5;
        wolfBubbleCount = 1;
        carrotCount = 11;
    }

    /// <summary>
    /// Because of the null check, calling this with no handler assigned is a no-op, as in every
    /// forwarding method below.
    /// </summary>
    public void LoadLevel(int lv) {
        if (OnLevelLoad != null) OnLevelLoad(lv);
    }

    /// <summary>
    /// Passes both indices in the same order to the handler.
    /// </summary>
    public void ChangeLevel(int index, int index2)
    {
        if(OnChangeLevel != null)
        {
            OnChangeLevel(index, index2);
        }
    }

    public void DeleteLevel(int index) {
        if (OnDeleteLevel != null) OnDeleteLevel(index);
    }

    public void New(int index) {
        if (OnNew != null) OnNew(index);
    }

    public void Add(int index) {
        if (OnAdd != null) OnAdd(index);
    }

    public void SaveLevel(int index) {
        if (OnSaveLevel != null) OnSaveLevel(index);
    }

    /// <summary>
    /// Passes both indices to the handler, which decides what is copied where.
    /// </summary>
    public void CopyLevel(int index, int index2)
    {
        if (OnCopyLevel != null) OnCopyLevel(index, index2);
    }

    public void ChangeClearType() {
        if (OnChangeClearType != null) OnChangeClearType();
    }

    public void Porting() {
        if (OnPorting != null) OnPorting();
    }

    public void ItemCheck() {
        if (OnItemCheck != null) OnItemCheck();
    }

    public void StarCheck() {
        if (OnStarCheck != null) OnStarCheck();
    }
}
