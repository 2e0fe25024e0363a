/*
 * Runs a level editor scene that loads a named level package, shows one level on the edit board
 * and the conditions panel, and writes changes back. On entry it subscribes its handlers to the
 * conditions panel's events, fills editPackage through LoadPackage and shows the level at
 * conditions.levelIndex. Two fields hold the shared state: editPackage (every level, renumbered to
 * its array position) and level (the level being shown). LoadLevel copies level into the panel and
 * board, and GetLevel builds a fresh Data.Level from them for saving. Each handler that writes
 * data calls LoadPackage again before it picks a level, so the view always comes from the reread
 * package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PriveLio;
using JsonFx.Json;
using TMPro;
using UnityEngine;

/// <summary>
/// As an IGameScene it is entered through OnEnterScene and left through OnLeaveScene. Those two
/// methods must stay mirror images, because each event handler added on entry is removed on exit.
/// </summary>
public class EditSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
        [SerializeField] private Camera cam;
        [SerializeField] private GameObject curtain;
        /// <summary>
        /// Board editor: holds the brush bubble in currentBubble, and the board is built by
        /// LevelLoad and read back by GetBubbles.
        /// </summary>
        public EditCtrl editCtrl;
        /// <summary>
        /// Panel whose fields mirror one level's settings. Its events call the handlers below, and
        /// its packageName chooses the package for every load and write.
        /// </summary>
        public EditLevelConditions conditions;

        /// <summary>
        /// Preview of the brush bubble, refreshed with SetData after each button changes
        /// editCtrl.currentBubble.
        /// </summary>
        public BubbleHandler currentBubble;
        /// <summary>
        /// Shows the data set postfix; the same postfix chooses the subfolder for direct file
        /// writes.
        /// </summary>
        public TextMeshPro dataSet;

        /// <summary>
        /// Shown only while the clear type is GetBaby; OnChangeClearType switches these and the
        /// carrot and wolf groups.
        /// </summary>
        public GameObject[] babyObjs;
        public GameObject[] carrotObjs;
        public GameObject[] wolfObjs;

        /// <summary>
        /// Levels of the current package, replaced as a whole by each LoadPackage call; each
        /// level's num equals its index here.
        /// </summary>
        private Data.Package editPackage;
        /// <summary>
        /// Level being shown; LoadLevel called with no argument reads this field, so callers assign
        /// it first.
        /// </summary>
        private Data.Level level;
        private float time = 0f;

        #region Update

        private void Update()
        {
        }

        #endregion

        public void DoDataExchange()
        {
        }

        /// <summary>
        /// The param is not read. The clear-type objects are refreshed before conditions.Init, so
        /// they match whatever clear type the panel holds at that moment, and they are refreshed
        /// again inside LoadLevel.
        /// </summary>
        public void OnEnterScene(object param)
        {
                conditions.OnLevelLoad += OnSplitLevelLoad;
                conditions.OnDeleteLevel += OnDeleteSplitLevel;
                conditions.OnChangeLevel += OnChangeSplitLevel;
                conditions.OnNew += OnNew;
                conditions.OnAdd += OnAdd;
                conditions.OnSaveLevel += OnSaveLevel;
                conditions.OnCopyLevel += OnCopyLevel;
                conditions.OnChangeClearType += OnChangeClearType;
                conditions.OnPorting += OnClickPorting;
                conditions.OnItemCheck += OnClickItemCheck;
                conditions.OnStarCheck += OnClickStarCheck;

                OnChangeClearType();
                editCtrl.Init();
                conditions.Init();
                // Must run before the level load below, because LoadLevel indexes
                // editPackage.levels.
                LoadPackage(conditions.packageName);
                // levelIndex is 1-based and OnSplitLevelLoad subtracts one. For example,
                // levelIndex 3 shows editPackage.levels[2].
                OnSplitLevelLoad(conditions.levelIndex);
                dataSet.text = "DataSet : " + DataContainer<Data.Root>.GetPostfix();
        }

        /// <summary>
        /// Removes exactly the handlers added in OnEnterScene, so the panel holds no delegates to
        /// this handler once the scene is gone, then clears the edit board.
        /// </summary>
        public void OnLeaveScene()
        {
                conditions.OnLevelLoad -= OnSplitLevelLoad;
                conditions.OnDeleteLevel -= OnDeleteSplitLevel;
                conditions.OnChangeLevel -= OnChangeSplitLevel;
                conditions.OnNew -= OnNew;
                conditions.OnAdd -= OnAdd;
                conditions.OnSaveLevel -= OnSaveLevel;
                conditions.OnCopyLevel -= OnCopyLevel;
                conditions.OnChangeClearType -= OnChangeClearType;
                conditions.OnPorting -= OnClickPorting;
                conditions.OnItemCheck -= OnClickItemCheck;
                conditions.OnStarCheck -= OnClickStarCheck;
                editCtrl.Delete();
        }

        /// <summary>
        /// Loads every level of the package one by one through LevelFileManager. If no JSON file
        /// system is set yet, it installs a ResourceFileSystem first. A FileNotFoundException
        /// inside the try gives an empty package, so editPackage is not null afterwards.
        /// </summary>
        private void LoadPackage(string packageName)
        {
                Data.Level[] levels;
                try
                {
                        if (JsonFileSystem.HasVaileFileSystem() == false)
                        {
                                JsonFileSystem.SetFileSystem(new ResourceFileSystem());
                        }

                        int lvLength = LevelFileManager.GetLevelLength(packageName);
                        levels = new Data.Level[lvLength];

                        for (int i = 0; i < lvLength; i++)
                        {
                                levels[i] = LevelFileManager.Load(packageName, i);
                        }
                }
                catch (FileNotFoundException e)
                {
                        Debug.Log(e);
                        levels = new Data.Level[0];
                }

                editPackage = new Data.Package();
                editPackage.levels = levels;

                // Renumbers levels by position. LoadLevel turns num into the 1-based levelIndex,
                // so num must match the array index.
                for (int i = 0; i < editPackage.levels.Length; i++)
                {
                        editPackage.levels[i].num = i;
                }

                // Reads the count from conditions.packageName, not from the parameter; every
                // caller here passes conditions.packageName, so the two agree.
                conditions.levelLength = LevelFileManager.GetLevelLength(conditions.packageName);
        }

        /// <summary>
        /// Index -1 keeps the level already in the field. Any other value is a zero-based position
        /// in editPackage.levels. A null level returns before the panel or board is touched.
        /// </summary>
        public void LoadLevel(int index = -1)
        {
                if (index != -1) level = editPackage.levels[index];
                if (level == null)
                {
                        return;
                }
                // Converts the 0-based num to the panel's 1-based number: levels[2] has num 2, so
                // levelIndex becomes 3.
                conditions.levelIndex = level.num + 1;

                Debug.Log("Loaded " + level.num + "-index file");

                // Clears the board before LevelLoad draws the stored bubbles, so none from the
                // previous level remain.
                editCtrl.Init();
                editCtrl.LevelLoad(level);

                conditions.move = level.clearCondition.moveCount;
                conditions.rewardCoin = level.boardCondition.rewardCoin;
                // Stored colours are ints and are cast to BubbleColor one by one; the start
                // colours below are cast the same way.
                conditions.color = new BubbleColor[level.boardCondition.color.Length];
                conditions.author = level.author;

                for (int i = 0; i < conditions.color.Length; i++)
                {
                        conditions.color[i] = (BubbleColor) level.boardCondition.color[i];
                }

                conditions.fixedBubble = new BubbleColor[level.boardCondition.startColor.Length];
                for (int i = 0; i < conditions.fixedBubble.Length; i++)
                {
                        conditions.fixedBubble[i] = (BubbleColor) level.boardCondition.startColor[i];
                }

                conditions.starCount = level.boardCondition.starScore;

                // The first true flag wins, in the order AllBurst, GetBaby, KillWolf, GetCarrot.
                // If no flag is set, clearType keeps its previous value.
                if (level.clearCondition.isAllBurst) conditions.clearType = EditClearType.AllBurst;
                else if (level.clearCondition.isGetBaby) conditions.clearType = EditClearType.GetBaby;
                else if (level.clearCondition.isKillWolf) conditions.clearType = EditClearType.KillWolf;
                else if (level.clearCondition.isGetCarrot) conditions.clearType = EditClearType.GetCarrot;

                // These counts are copied whatever the clear type is; GetLevel writes zeros for
                // the types not selected, so saved files hold zero for them.
                conditions.babyCount = level.clearCondition.getBabyCount;
                conditions.wolfTurn = level.clearCondition.wolfTurn;
                conditions.wolfBubbleCount = level.clearCondition.wolfBubbleCount;
                conditions.carrotCount = level.clearCondition.getCarrotCount;

                conditions.items = new BubbleItems[level.boardCondition.item.Length];

                for (int i = 0; i < conditions.items.Length; i++)
                {
                        conditions.items[i] = (BubbleItems) level.boardCondition.item[i];
                }

                // Runs after clearType is assigned, so the baby, wolf and carrot objects match the
                // loaded level.
                OnChangeClearType();
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// Takes a 1-based index: index n shows levels[n - 1]. It returns when no package is loaded
        /// or n is greater than the level count.
        /// </summary>
        private void OnLevelLoad(int index)
        {
                if (editPackage == null || index - 1 >= editPackage.levels.Length) return;
                level = editPackage.levels[index - 1];
                this.LoadLevel();
        }

        /// <summary>
        /// Takes a 1-based level number and checks it against the count on disk rather than
        /// editPackage. For example, lv 3 calls LoadLevel(2).
        /// </summary>
        private void OnSplitLevelLoad(int lv)
        {
                if (lv > LevelFileManager.GetLevelLength(conditions.packageName)) return;
                this.LoadLevel(lv - 1);
        }

        /// <summary>
        /// Rewrites the package text without the level at index, reloads, then picks the level to
        /// show. Deleting index 2 of 6 leaves 5 levels; the test 4 &lt; 1 is false, so levels[2] is
        /// shown, which is the level that moved into the freed slot.
        /// </summary>
        private void OnDeleteLevel(int index)
        {
                this.DeleteLevel(index);
                LoadPackage(conditions.packageName);

                if (editPackage.levels.Length - 1 < index - 1) level = editPackage.levels[index - 1];
                else level = editPackage.levels[index];

                LoadLevel();
        }

        /// <summary>
        /// After a delete the view stays on the same slot, which now holds the next level. The
        /// exception is deleting the last slot, which steps back one. With 5 levels, deleting index
        /// 4 leaves a length of 4, so LoadLevel(3) runs. Deleting index 1 shows the level that was
        /// at 2.
        /// </summary>
        private void OnDeleteSplitLevel(int index)
        {
                LevelFileManager.DeleteLevel(conditions.packageName, index);
                LoadPackage(conditions.packageName);
                int levelLen = LevelFileManager.GetLevelLength(conditions.packageName);

                if (index == levelLen) this.LoadLevel(index - 1);
                else this.LoadLevel(index);
        }

        /// <summary>
        /// Swaps the two positions in the package file through ChangeLevel, reloads, and shows
        /// levels[index - 1] of the reloaded package.
        /// </summary>
        private void OnChangeLevel(int index, int index2)
        {
                ChangeLevel(index, index2);
                LoadPackage(conditions.packageName);
                level = editPackage.levels[index - 1];
                LoadLevel();
        }

        /// <summary>
        /// Equal indices return before anything is written. Otherwise the file manager swaps the
        /// two levels, and the level now at position index1 is shown.
        /// </summary>
        private void OnChangeSplitLevel(int index1, int index2)
        {
                if (index1 == index2) return;
                LevelFileManager.ChangeLevel(conditions.packageName, index1, index2);
                LoadPackage(conditions.packageName);
                level = editPackage.levels[index1];
                LoadLevel();
        }

        /// <summary>
        /// Hides all three groups, then shows only the group tied to conditions.clearType. AllBurst
        /// leaves all of them hidden.
        /// </summary>
        private void OnChangeClearType()
        {
                for (int i = 0; i < babyObjs.Length; i++)
                {
                        babyObjs[i].SetActive(false);
                }

                for (int i = 0; i < carrotObjs.Length; i++)
                {
                        carrotObjs[i].SetActive(false);
                }

                for (int i = 0; i < wolfObjs.Length; i++)
                {
                        wolfObjs[i].SetActive(false);
                }

                if (conditions.clearType == EditClearType.AllBurst)
                {
                }
                else if (conditions.clearType == EditClearType.GetBaby)
                {
                        for (int i = 0; i < babyObjs.Length; i++)
                        {
                                babyObjs[i].SetActive(true);
                        }
                }
                else if (conditions.clearType == EditClearType.KillWolf)
                {
                        for (int i = 0; i < wolfObjs.Length; i++)
                        {
                                wolfObjs[i].SetActive(true);
                        }
                }
                else if (conditions.clearType == EditClearType.GetCarrot)
                {
                        for (int i = 0; i < carrotObjs.Length; i++)
                        {
                                carrotObjs[i].SetActive(true);
                        }
                }
        }

        /// <summary>
        /// Resets the board and the panel together, so GetLevel after this builds a level from
        /// default settings.
        /// </summary>
        private void Init()
        {
                editCtrl.Init();
                conditions.Init();
        }

        /// <summary>
        /// Init runs before Save, so the stored level is built from the reset board and panel, and
        /// "new" is saved without validation. After the reload, levelIndex is set to the new count
        /// and the last level is shown. For example, a count of 7 shows levels[6].
        /// </summary>
        private void OnNew(int index)
        {
                Init();
                if (Save(index, "new"))
                {
                        LoadPackage(conditions.packageName);

                        conditions.levelIndex = conditions.levelLength;
                        level = editPackage.levels[conditions.levelIndex - 1];
                        LoadLevel();
                }
        }

        /// <summary>
        /// Same reset-then-save flow as OnNew, with the "insert" type. It then shows levels[index],
        /// the slot the level was written to.
        /// </summary>
        private void OnAdd(int index)
        {
                Init();
                if (Save(index, "insert"))
                {
                        LoadPackage(conditions.packageName);
                        level = editPackage.levels[index];
                        LoadLevel();
                }
        }

        /// <summary>
        /// An empty package takes the "new" path and shows levels[0]. Otherwise it saves as
        /// "update", which runs IsValidLevel. On failure nothing is reloaded and the unsaved edits
        /// stay on screen.
        /// </summary>
        private void OnSaveLevel(int index)
        {
                if (conditions.levelLength == 0)
                {
                        if (Save(index, "new"))
                        {
                                LoadPackage(conditions.packageName);
                                level = editPackage.levels[0];
                                LoadLevel();
                        }
                }
                else if (Save(index, "update"))
                {
                        LoadPackage(conditions.packageName);
                        level = editPackage.levels[index];
                        LoadLevel();
                }
        }

        /// <summary>
        /// Only shows levels[index2] in the editor and writes nothing; the first argument is not
        /// read.
        /// </summary>
        private void OnCopyLevel(int index, int index2)
        {
                level = editPackage.levels[index2];
                LoadLevel();
        }

        /// <summary>
        /// Returns false only when an "update" fails IsValidLevel. "new" and "insert" are written
        /// without checks. Callers reload only on true.
        /// </summary>
        private bool Save(int index, string type)
        {
                Data.Level saveLevel = GetLevel();
                // When star scores exist, the first one is replaced with the score from
                // GetStar1Score, whatever the panel held.
                if (saveLevel.boardCondition.starScore.Length > 0)
                        saveLevel.boardCondition.starScore[0] = GetStar1Score(saveLevel);
                saveLevel.num = index;
                saveLevel.author = conditions.author;

                if (type.Equals("update") && !IsValidLevel(saveLevel))
                {
                        Debug.LogError("Save Failed! It's not valid");
                        return false;
                }
                
                LevelFileManager.Save(conditions.packageName, index, saveLevel, type);
                return true;
        }

        /// <summary>
        /// Sums BubbleScore.matchScore for each bubble's type. An empty board gives 0. For example,
        /// three bubbles whose types score 10, 10 and 20 give 40.
        /// </summary>
        private int GetStar1Score(Data.Level saveLevel)
        {
                int score = 0;
                for (int i = 0; i < saveLevel.bubbles.Length; i++)
                {
                        score += BubbleScore.matchScore[(BubbleType) saveLevel.bubbles[i].t];
                }

                return score;
        }

        /// <summary>
        /// Reads the stored package, builds a copy with positions index1 and index2 exchanged,
        /// renumbers it and writes it back as JSON. With 4 levels and (1, 3), the new order is 0,
        /// 3, 2, 1, and nums become 0..3.
        /// </summary>
        public void ChangeLevel(int index1, int index2)
        {
                var bigLevelList = new List<Data.Level>();
                var editLevelList = GetLevels();

                for (int i = 0; i < editLevelList.Count; i++)
                {
                        if (i == index1) bigLevelList.Add(editLevelList[index2]);
                        else if (i == index2) bigLevelList.Add(editLevelList[index1]);
                        else bigLevelList.Add(editLevelList[i]);
                }

                for (int i = 0; i < bigLevelList.Count; i++)
                {
                        bigLevelList[i].num = i;
                }

                var bigLevelString = JsonWriter.Serialize(bigLevelList);
                string fileName = string.Empty;
                // A non-empty postfix adds a subfolder, for example
                // Assets/Data/text/B/<package>_package.txt. The path is relative to the working
                // directory, which in the Unity editor is the project folder.
                if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
                {
                        fileName = DataContainer<Data.Root>.GetPostfix() + "/";
                }
                File.WriteAllText("Assets/Data/text/" + fileName + conditions.packageName + "_package.txt", bigLevelString);
        }

        /// <summary>
        /// Overwrites position index1 with the level at index2 and keeps the count. The package is
        /// read twice so that position index2 gets a separate deserialized object. Without it, both
        /// slots would share one object, and the renumber loop would give that object a single num.
        /// With 4 levels and (0, 2), the result is L2, L1, L2 copy, L3, numbered 0..3.
        /// </summary>
        public void CopyLevel(int index1, int index2)
        {
                var bigLevelList = new List<Data.Level>();
                var editLevelList = GetLevels();
                var copyLevel = GetLevels();

                for (int i = 0; i < editLevelList.Count; i++)
                {
                        if (i == index1) bigLevelList.Add(editLevelList[index2]);
                        else if (i == index2) bigLevelList.Add(copyLevel[index2]);
                        else bigLevelList.Add(editLevelList[i]);
                }

                for (int i = 0; i < bigLevelList.Count; i++)
                {
                        bigLevelList[i].num = i;
                }

                var bigLevelString = JsonWriter.Serialize(bigLevelList);
                string fileName = string.Empty;
                if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
                {
                        fileName = DataContainer<Data.Root>.GetPostfix() + "/";
                }
                File.WriteAllText("Assets/Data/text/" + fileName + conditions.packageName + "_package.txt", bigLevelString);
        }

        /// <summary>
        /// Removes the zero-based entry, renumbers the rest from 0, and writes the whole package
        /// text back to the same path that ChangeLevel uses.
        /// </summary>
        public void DeleteLevel(int index)
        {
                var editLevelList = GetLevels();
                editLevelList.RemoveAt(index);
                for (int i = 0; i < editLevelList.Count; i++)
                {
                        editLevelList[i].num = i;
                }

                var editLevelString = JsonWriter.Serialize(editLevelList);
                string fileName = string.Empty;
                if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
                {
                        fileName = DataContainer<Data.Root>.GetPostfix() + "/";
                }

                File.WriteAllText("Assets/Data/text/" + fileName + conditions.packageName + "_package.txt", editLevelString);
        }

        /// <summary>
        /// conditions.porting is a comma list of &lt;package&gt;_&lt;n&gt; entries, where n is
        /// 1-based. Each entry takes level n of that package file, so "A_5,B_1" collects the fifth
        /// level of A and then the first of B. A missing file is logged and that entry is skipped.
        /// The collected levels are renumbered in list order and written as the portingPackage
        /// file.
        /// </summary>
        public void OnClickPorting()
        {
                string[] splitArray = conditions.porting.Split(',');
                List<Data.Level> editLevelList = new List<Data.Level>();
                for (int i = 0; i < splitArray.Length; i++)
                {
                        string fileString = null;
                        try
                        {
                                var wordArray = splitArray[i].Split('_');
                                fileString = JsonFileSystem.Read(wordArray[0] + "_package");
                                Data.Level[] bigLevelArray = JsonReader.Deserialize<Data.Level[]>(fileString);
                                editLevelList.Add(bigLevelArray[Convert.ToInt32(wordArray[1]) - 1]);
                        }
                        catch (FileNotFoundException e)
                        {
                                Debug.LogError(e);
                        }
                }

                for (int i = 0; i < editLevelList.Count; i++)
                {
                        editLevelList[i].num = i;
                }

                var editLevelString = JsonWriter.Serialize(editLevelList);
                string fileName = string.Empty;
                if (!string.IsNullOrEmpty(DataContainer<Data.Root>.GetPostfix()))
                {
                        fileName = DataContainer<Data.Root>.GetPostfix() + "/";
                }

                File.WriteAllText("Assets/Data/text/" + fileName + conditions.portingPackage + "_package.txt", editLevelString);
        }

        /// <summary>
        /// Logs the 1-based numbers of levels whose item array does not hold exactly 3 entries, or
        /// holds any entry of 0 or less. The break lists each level once, for example "NotValid
        /// Level : 2, 5, ". It checks editPackage as last loaded, not unsaved edits.
        /// </summary>
        public void OnClickItemCheck()
        {
                string notValidLevelString = string.Empty;
                for (int i = 0; i < editPackage.levels.Length; i++)
                {
                        var levelItems = editPackage.levels[i].boardCondition.item;
                        if (levelItems.Length != 3)
                        {
                                notValidLevelString += (i + 1) + ", ";
                        }
                        else
                        {
                                for (int j = 0; j < levelItems.Length; j++)
                                {
                                        if (levelItems[j] <= 0)
                                        {
                                                notValidLevelString += (i + 1) + ", ";
                                                break;
                                        }
                                }
                        }
                }

                Debug.Log("NotValid Level : " + notValidLevelString);
        }

        #region Level edit

        /// <summary>
        /// Reads "&lt;package&gt;_package" through JsonFileSystem and returns a new list that the
        /// callers reorder and renumber before writing. A missing file gives an empty list.
        /// </summary>
        private List<Data.Level> GetLevels()
        {
                string fileString = null;
                try
                {
                        fileString = JsonFileSystem.Read(conditions.packageName + "_package");
                        Data.Level[] data = JsonReader.Deserialize<Data.Level[]>(fileString);

                        return data.ToList();
                }
                catch (FileNotFoundException e)
                {
                        Debug.Log(e);
                        return new List<Data.Level>();
                }
        }

        /// <summary>
        /// Builds a new level from the panel and the board. The settings of clear types that are
        /// not selected are written as zero, so the saved level keeps only the active type's
        /// settings. Each flag is a separate comparison, so exactly one flag is true when clearType
        /// is one of the four types.
        /// </summary>
        private Data.Level GetLevel()
        {
                var level = new Data.Level();
                level.clearCondition.moveCount = conditions.move;
                level.boardCondition.rewardCoin = conditions.rewardCoin;
                level.boardCondition.color = new int[conditions.color.Length];

                for (int i = 0; i < conditions.color.Length; i++)
                {
                        level.boardCondition.color[i] = (int) conditions.color[i];
                }

                level.boardCondition.startColor = new int[conditions.fixedBubble.Length];
                for (int i = 0; i < conditions.fixedBubble.Length; i++)
                {
                        level.boardCondition.startColor[i] = (int) conditions.fixedBubble[i];
                }

                level.boardCondition.starScore = conditions.starCount;

                level.clearCondition.isAllBurst = conditions.clearType == EditClearType.AllBurst;
                level.clearCondition.isGetBaby = conditions.clearType == EditClearType.GetBaby;

                if (level.clearCondition.isGetBaby)
                {
                        level.clearCondition.getBabyCount = conditions.babyCount;
                }
                else
                {
                        level.clearCondition.getBabyCount = 0;
                }

                level.clearCondition.isKillWolf = conditions.clearType == EditClearType.KillWolf;

                if (level.clearCondition.isKillWolf)
                {
                        level.clearCondition.wolfTurn = conditions.wolfTurn;
                        level.clearCondition.wolfBubbleCount = conditions.wolfBubbleCount;
                }
                else
                {
                        level.clearCondition.wolfTurn = 0;
                        level.clearCondition.wolfBubbleCount = 0;
                }
                level.clearCondition.isGetCarrot = conditions.clearType == EditClearType.GetCarrot;

                if (level.clearCondition.isGetCarrot)
                {
                        level.clearCondition.getCarrotCount = conditions.carrotCount;
                }
                else
                {
                        level.clearCondition.getCarrotCount = 0;
                }

                level.boardCondition.item = new int[conditions.items.Length];

                for (int i = 0; i < conditions.items.Length; i++)
                {
                        level.boardCondition.item[i] = (int) conditions.items[i];
                }

                // Bubbles come from the board as it is now; the carrot total is counted from this
                // array, and only for the GetCarrot type.
                level.bubbles = editCtrl.GetBubbles();

                if (level.clearCondition.isGetCarrot)
                {
                        int carrotCount = 0;
                        for (int i = 0; i < level.bubbles.Length; i++)
                        {
                                if (level.bubbles[i].t == BubbleType.Carrot) carrotCount += 1;
                        }

                        level.clearCondition.carrotTotalCount = carrotCount;
                }

                return level;
        }

        /// <summary>
        /// Counts babies, wolves and carrots and gathers the board's colours, then runs every
        /// check. Each failed check raises its own platform alert and clears isOk, so one save can
        /// show several alerts. Only the two duplicate loops stop early, after their first
        /// duplicate.
        /// </summary>
        private bool IsValidLevel(Data.Level saveLevel)
        {
                bool isOk = true;
                int babyCount = 0;
                int wolfCount = 0;
                int carrotCount = 0;
                List<int> colors = new List<int>();
                for (int i = 0; i < saveLevel.bubbles.Length; i++)
                {
                        if (saveLevel.bubbles[i].t == BubbleType.Baby)
                        {
                                babyCount += 1;
                        }

                        if (saveLevel.bubbles[i].t == BubbleType.Wolf)
                        {
                                wolfCount += 1;
                        }

                        if (saveLevel.bubbles[i].t == BubbleType.Carrot)
                        {
                                carrotCount += 1;
                        }

                        if (saveLevel.bubbles[i].t == BubbleType.None && saveLevel.bubbles[i].c != (int) BubbleColor.Random)
                        {
                                // A colour value above 9 is two colours, its tens and units
                                // digits, so 23 counts as colours 2 and 3 and 4 counts as colour 4.
                                // Only plain bubbles (type None) with a non-random colour add to
                                // this set.
                                if (saveLevel.bubbles[i].c > 9)
                                {
                                        if (!colors.Contains(saveLevel.bubbles[i].c / 10))
                                        {
                                                colors.Add(saveLevel.bubbles[i].c / 10);
                                        }
                                }
                                {
                                        if (!colors.Contains(saveLevel.bubbles[i].c % 10))
                                        {
                                                colors.Add(saveLevel.bubbles[i].c % 10);
                                        }
                                }
                        }

                        // Baby and ghost bubbles add their colour value as it is, without the
                        // digit split used for plain bubbles.
                        if (saveLevel.bubbles[i].t == BubbleType.Baby || saveLevel.bubbles[i].t == BubbleType.GhostEnable || saveLevel.bubbles[i].t == BubbleType.GhostDisable)
                        {
                                if (saveLevel.bubbles[i].c != (int) BubbleColor.Random && !colors.Contains(saveLevel.bubbles[i].c))
                                {
                                        colors.Add(saveLevel.bubbles[i].c);
                                }
                        }
                }

                if (saveLevel.bubbles.Length <= 0)
                {
                        Platform.SystemAlert("보드", string.Format("보드에 버블이 존재하지 않음."), "멍청이......", null, ok => { });
                        isOk = false;
                }

                List<int> colorList = new List<int>();
                // Fails on the first colour that repeats in the level's colour setting.
                for (int i = 0; i < saveLevel.boardCondition.color.Length; i++)
                {
                        if (colorList.FindIndex(item => item == saveLevel.boardCondition.color[i]) < 0)
                        {
                                colorList.Add(saveLevel.boardCondition.color[i]);
                        }
                        else
                        {
                                Platform.SystemAlert("컬러 중복", string.Format("설정에 컬러값 중복.", saveLevel.boardCondition.color[i]), "바보", null, ok => { });
                                isOk = false;
                                break;
                        }
                }

                List<int> itemList = new List<int>();
                // Zero items are never added to the list, so any number of empty slots passes. {3,
                // 0, 0} passes, and {3, 3, 0} fails on the second 3.
                for (int i = 0; i < saveLevel.boardCondition.item.Length; i++)
                {
                        if (itemList.FindIndex(item => item == saveLevel.boardCondition.item[i]) < 0)
                        {
                                if (saveLevel.boardCondition.item[i] != 0) itemList.Add(saveLevel.boardCondition.item[i]);
                        }
                        else
                        {
                                Platform.SystemAlert("아이템 중복", string.Format("설정에 아이템값 중복."), "바보", null, ok => { });
                                isOk = false;
                                break;
                        }
                }

                // An all-burst level may hold no babies, wolves or carrots.
                if (saveLevel.clearCondition.isAllBurst)
                {
                        if (babyCount > 0)
                        {
                                Platform.SystemAlert("모든 버블 터트리기", $"{babyCount}개의 아기가 존재한다.", "바보", null, ok => { });
                                isOk = false;
                        }

                        if (wolfCount > 0)
                        {
                                Platform.SystemAlert("모든 버블 터트리기", $"{wolfCount}개의 늑대가 존재한다.", "바보", null, ok => { });
                                isOk = false;
                        }

                        if (carrotCount > 0)
                        {
                                Platform.SystemAlert("모든 버블 터트리기", $"{carrotCount}개의 당근이 존재한다.", "바보", null, ok => { });
                                isOk = false;
                        }
                }

                // The baby count on the board must equal getBabyCount, and no wolves or carrots
                // may be present.
                if (saveLevel.clearCondition.isGetBaby)
                {
                        if (babyCount != saveLevel.clearCondition.getBabyCount)
                        {
                                Platform.SystemAlert("아기 구하기", $"보드에는 {babyCount}개의 아기가 있지만, 클리어조건에는 {saveLevel.clearCondition.getBabyCount}개로 설정되었다.",
                                        "멍청이", null, ok => { });
                                isOk = false;
                        }

                        if (wolfCount > 0)
                        {
                                Platform.SystemAlert("아기 구하기", $"{wolfCount}개의 늑대가 존재한다.", "멍청이", null, ok => { });
                                isOk = false;
                        }

                        if (carrotCount > 0)
                        {
                                Platform.SystemAlert("아기 구하기", $"{carrotCount}개의 당근이 존재한다.", "바보", null, ok => { });
                                isOk = false;
                        }
                }

                // Needs exactly one wolf, no babies or carrots, and a nonzero wolfTurn and
                // wolfBubbleCount.
                if (saveLevel.clearCondition.isKillWolf)
                {
                        if (wolfCount != 1)
                        {
                                Platform.SystemAlert("늑대 죽이기", $"보스레벨에 늑대가 없거나, 2마리 이상있다.", "잘좀해!", null, ok => { });
                                isOk = false;
                        }

                        if (babyCount > 0)
                        {
                                Platform.SystemAlert("늑대 죽이기", $"아기가 {babyCount}개 존재한다.", "잘좀해!", null, ok => { });
                                isOk = false;
                        }

                        if (carrotCount > 0)
                        {
                                Platform.SystemAlert("늑대 죽이기", $"{carrotCount}개의 당근이 존재한다.", "바보", null, ok => { });
                                isOk = false;
                        }

                        if (saveLevel.clearCondition.wolfTurn == 0 || saveLevel.clearCondition.wolfBubbleCount == 0)
                        {
                                Platform.SystemAlert("늑대 죽이기", $"턴이나 버블이 존재he야한다.", "바보", null, ok => { });
                                isOk = false;
                        }
                }

                // Needs no wolves or babies, and a carrot count equal to getCarrotCount.
                if (saveLevel.clearCondition.isGetCarrot)
                {
                        if (wolfCount > 0)
                        {
                                Platform.SystemAlert("당근 모으기", $"{wolfCount}개의 늑대가 존재한다.", "멍청이", null, ok => { });
                                isOk = false;
                        }

                        if (babyCount > 0)
                        {
                                Platform.SystemAlert("당근 모으기", $"아기가 {babyCount}개 존재한다.", "잘좀해!", null, ok => { });
                                isOk = false;
                        }

                        if (carrotCount != saveLevel.clearCondition.getCarrotCount)
                        {
                                Platform.SystemAlert("당근 모으기",
                                        $"보드에는 {carrotCount}개의 당근이 있지만, 클리어조건에는 {saveLevel.clearCondition.getCarrotCount}개로 설정되었다.", "멍청이", null, ok => { });
                                isOk = false;
                        }
                }

                // Fails when the board uses more distinct colours than the setting lists. Board
                // colours {1, 2, 3} against setting {1, 2} fail here, and also below for colour 3.
                if (colors.Count > saveLevel.boardCondition.color.Length)
                {
                        Platform.SystemAlert("에베베베", $"보드에 컬러종류가 {colors.Count}개 존재하고, 설정에는 {saveLevel.boardCondition.color.Length}개로 되어있다.", "잘좀해!",
                                null, ok => { });
                        isOk = false;
                }

                // Each colour found on the board must appear in the level's colour setting.
                for (int i = 0; i < colors.Count; i++)
                {
                        if (Array.FindIndex(saveLevel.boardCondition.color, item => item == colors[i]) < 0)
                        {
                                Platform.SystemAlert("존재하지 않음", $"보드에 {(BubbleColor) colors[i]} 컬러가 존재.", "(영어)바보!", null, ok => { });
                                isOk = false;
                        }
                }

                return isOk;
        }

        /// <summary>
        /// Logs the 1-based numbers of levels whose star scores do not number 3 or include a value
        /// of 0 or less. A level with an empty starScore array never enters the inner loop, so it
        /// is not listed.
        /// </summary>
        private void OnClickStarCheck()
        {
                string notValidLevelString = string.Empty;
                for (int i = 0; i < editPackage.levels.Length; i++)
                {
                        for (int j = 0; j < editPackage.levels[i].boardCondition.starScore.Length; j++)
                        {
                                if (editPackage.levels[i].boardCondition.starScore.Length != 3 || editPackage.levels[i].boardCondition.starScore[j] <= 0)
                                {
                                        notValidLevelString += (i + 1) + ", ";
                                        break;
                                }
                        }
                }

                Debug.Log("NotValid Level : " + notValidLevelString);
        }


        #endregion

        #region button

        /// <summary>
        /// Colour buttons set a plain bubble (type None) with a fixed colour. This one sets the
        /// Random colour.
        /// </summary>
        private void OnClickRamdomColor()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Random;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickRed()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickGreen()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Green;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickBlue()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Blue;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickYellow()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Yellow;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickPurple()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Purple;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickOrange()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Orange;
                editCtrl.currentBubble.t = BubbleType.None;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// Random colour with the RandomTwoColor type, unlike the plain random button above.
        /// </summary>
        private void OnClickRandomDuo()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Random;
                editCtrl.currentBubble.t = BubbleType.RandomTwoColor;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// The ghost, baby, plus, minus and paint buttons change only the type and keep the brush's
        /// previous colour.
        /// </summary>
        private void OnClickGhostEnable()
        {
                editCtrl.currentBubble.t = BubbleType.GhostEnable;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickGhostDisable()
        {
                editCtrl.currentBubble.t = BubbleType.GhostDisable;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickBaby()
        {
                editCtrl.currentBubble.t = BubbleType.Baby;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// Each special type is set together with the Red colour, so the brush does not keep a
        /// Random colour value.
        /// </summary>
        private void OnClickCarrot()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Carrot;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickFire()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Fire;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// The single lightning button always gives the horizontal type.
        /// </summary>
        private void OnClickLightning()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.LightningHorizontal;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickFirecracker()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.FireCracker;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickMetal()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Nail;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickIce()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Ice;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickSpike()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Spike;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickMorph()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Morph;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickRainbow()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Rainbow;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickWolf()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Wolf;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickCloud()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.Cloud;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// These two buttons set the SignalObstacle types, not the Spike type.
        /// </summary>
        private void OnClickSpikeEnable()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.SignalObstacleEnable;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickSpikeDisable()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.SignalObstacleDisable;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// The three wood buttons differ only in colour: Red, Green and Blue.
        /// </summary>
        private void OnClickWood1()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Red;
                editCtrl.currentBubble.t = BubbleType.WoodenBlock;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickWood2()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Green;
                editCtrl.currentBubble.t = BubbleType.WoodenBlock;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickWood3()
        {
                editCtrl.currentBubble.c = (int) BubbleColor.Blue;
                editCtrl.currentBubble.t = BubbleType.WoodenBlock;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickPlus()
        {
                editCtrl.currentBubble.t = BubbleType.Plus;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickMinus()
        {
                editCtrl.currentBubble.t = BubbleType.Minus;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        private void OnClickPaint()
        {
                editCtrl.currentBubble.t = BubbleType.Paint;
                currentBubble.SetData(editCtrl.currentBubble, BubbleState.Stay);
        }

        /// <summary>
        /// Saves the shown level as an update at the 0-based slot levelIndex - 1. An invalid level
        /// stays in the editor. On success, it reloads, publishes the package and level through
        /// DataContainer, and opens PlayScene with isEdit true and no extra moves.
        /// </summary>
        private void OnClickPlay()
        {
                if (Save(conditions.levelIndex - 1, "update"))
                {
                        LoadPackage(conditions.packageName);

                        level = editPackage.levels[conditions.levelIndex - 1];
                        LoadLevel();
                        DataContainer<Data.Root>.Data.currentPackage = editPackage;
                        DataContainer<Data.Root>.Data.currentLevel = level;
                        var dictionary = new Dictionary<string, object>();
                        dictionary.Add("isEdit", true);
                        dictionary.Add("addMoveCount", 0);
                        Scene.ChangeTo("PlayScene", dictionary);
                }
        }

        /// <summary>
        /// Clears only the board; the panel settings stay as they are.
        /// </summary>
        private void OnClickClear()
        {
                editCtrl.Init();
        }

        /// <summary>
        /// Asks for confirmation, and returns to MainScene only when the player confirms; nothing
        /// is saved.
        /// </summary>
        private void OnEscape()
        {
                Platform.SystemAlert("경고", "정말로 나가겠습니까?", "네", "아니요", isOk =>
                {
                        Debug.Log(isOk);
                        if (isOk)
                        {
                                Scene.ChangeTo("MainScene", null);
                        }
                });
        }

        #endregion

        /// <summary>
        /// Builds a new package file in subfolder A from chosen levels of two existing package
        /// files in subfolders B and C. Entry i takes position levelNumber[i] - 611 from the array
        /// named by target[i]. For example, the first pair, 626 and B, reads B_BigLevelArray[15].
        /// </summary>
        private void DataTuning()
        {
                string B_fileString = File.ReadAllText("Assets/Data/text/B/Episode25_package.txt");
                Data.Level[] B_BigLevelArray = JsonReader.Deserialize<Data.Level[]>(B_fileString);

                string C_fileString = File.ReadAllText("Assets/Data/text/C/Episode25_package.txt");
                Data.Level[] C_BigLevelArray = JsonReader.Deserialize<Data.Level[]>(C_fileString);

                var pickedLevels = new List<Data.Level>();

                Debug.Log("bLevelArray.Count : " + B_BigLevelArray.Length + " cLevelArray.Count : " + C_BigLevelArray.Length);

                // Both arrays hold 30 entries and must keep the same length, since target is
                // indexed by the levelNumber loop.
                int[] levelNumber = {626, 627, 628, 629, 632, 634, 635, 637, 617, 630, 619, 630, 636, 639, 625, 627, 629, 615, 621, 640, 637, 626, 638, 633, 631, 636, 628, 631, 633, 640};
                string[] target = "B C C B C B B C B C B B B C B B C B B C B C C B B C B C C B".Split(' ');
                Data.Level temp = new Data.Level();
                for (int i = 0, j = levelNumber.Length; i < j; i++)
                {
                        if (target[i] == "B")
                        {
                                temp = B_BigLevelArray[levelNumber[i] - 611];
                        }
                        else
                        {
                                temp = C_BigLevelArray[levelNumber[i] - 611];
                        }

                        pickedLevels.Add(temp);
                }

                Debug.Log("sumLevelArray : " + pickedLevels.Count);

                string result = "";
                for (int i = 0, j = pickedLevels.Count; i < j; i++)
                {
                        Data.Level picked = pickedLevels[i];
                        Data.Level original;
                        if (target[i] == "B")
                        {
                                original = B_BigLevelArray[levelNumber[i] - 611];
                        }
                        else
                        {
                                original = C_BigLevelArray[levelNumber[i] - 611];
                        }

                        // Logs whether each picked level serializes the same as the entry reread
                        // from the same array and position.
                        result = JsonWriter.Serialize(picked).Equals(JsonWriter.Serialize(original)).ToString();

                        Debug.Log("levelNumber : " + levelNumber[i] + " result : " + result);
                }

                // Renumbers the picked levels 0..29 before writing, replacing the nums they had in
                // their source files.
                for (int i = 0; i < pickedLevels.Count; i++)
                {
                        pickedLevels[i].num = i;
                }

                var editLevelString = JsonWriter.Serialize(pickedLevels);
                Debug.Log("write : Assets/Data/text/A/Episode26_package.txt");
                File.WriteAllText("Assets/Data/text/A/Episode26_package.txt", editLevelString);
        }
}
