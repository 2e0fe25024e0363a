/*
 * Runs the puzzle play screen. It sizes the board to the screen, themes the background, shows the
 * level's item buttons, and turns PuzzleCtrl and wallet events into popups, saved records and
 * analytics events. DoDataExchange must run before OnEnterScene, because it is the only method
 * that sets currentlevel, and LoadLevel reads that field. OnEnterScene reads the edit flag and a
 * pending add-move count, subscribes eleven handlers and loads the level; OnLeaveScene removes the
 * same eleven. Clearing and failing each lead through a chain of queued popups whose callbacks
 * replay the level, open the level list or return to the editor.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using TMPro;

/// <summary>
/// Scene handler for one play session; all of its state is per level attempt except the static
/// isProgressLevel.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    [SerializeField]
    Camera cam;

    [SerializeField]
    GameObject curtain;
    /// <summary>
    /// Static, so every instance shares it and it outlives scene changes. DwattStart sets it and
    /// DwattEnd clears it, so a stage-end event and its quality log are sent at most once per
    /// started stage.
    /// </summary>
    static bool isProgressLevel = false;

    public PuzzleCtrl puzzleCtrl;
    public GameObject board;
    public GameObject top;
    public GameObject shooter;
    public GameObject leftLine;
    public GameObject rightLine;
    public TextMeshPro remainCount;
    public tk2dSprite lightning;
    public tk2dSprite firecracker;
    public tk2dSprite fire;
    public tk2dSprite superguide;
    public tk2dSprite rainbow;

    public tk2dSprite lightningCountBg;
    public tk2dSprite firecrackerCountBg;
    public tk2dSprite fireCountBg;
    public tk2dSprite superguideCountBg;
    public tk2dSprite rainbowCountBg;

    public TextMeshPro lightningCount;
    public TextMeshPro firecrackerCount;
    public TextMeshPro fireCount;
    public TextMeshPro superguideCount;
    public TextMeshPro rainbowCount;
    public TextMeshPro addBubbleCount;

    public GameObject addMove;
    /// <summary>
    /// Three item slot placeholders; DoDataExchange indexes 0 to 2, so at least three are required.
    /// An item button that a level provides is moved onto its slot's position.
    /// </summary>
    public GameObject[] itemNone;
    public GameObject bottom;

    public GameObject leftupoceanbg;
    public GameObject rightupoceanbg;
    public GameObject objLight;
    public tk2dSprite leftdownbg;
    public tk2dSprite rightdownbg;
    public tk2dSprite centerbg;
    public tk2dSprite bottombg;
    public tk2dSprite leftupbg;
    public tk2dSprite rightupbg;
    public tk2dSprite leftbg;
    public tk2dSprite rightbg;
    public tk2dSprite addbubbleboxImg;
    public tk2dSprite[] shadows;

    public GameObject missionTutorialPosition;
    public GameObject boxTutorialPosition;

    public GameObject itemUseEffectLightning;
    public GameObject itemUseEffectFirecracker;
    public GameObject itemUseEffectFire;
    public GameObject itemUseEffectSuperguide;
    public GameObject itemUseEffectRainbow;

    public GameObject addbubblebox;
    /// <summary>
    /// Waypoints of the curved flight path built in CoAnimationAddMove, in flight order.
    /// </summary>
    public GameObject[] aniPos;
    /// <summary>
    /// Pool of flying bubbles reused round-robin by CoCall through index k % 3, so it needs at
    /// least three entries.
    /// </summary>
    public GameObject[] addBubble;

    private Data.Level currentlevel;

    private bool isEdit;
    /// <summary>
    /// Cleared once a fail or clear popup chain starts, so resuming the app does not stack an exit
    /// popup over it; LoadLevel sets it again.
    /// </summary>
    private bool isVaildOpenExitPopup = true;
    private bool isPlay = false;
    private float playTime = 0;

    /// <summary>
    /// Ball swaps in the current attempt; LoadLevel resets it and DwattEnd logs it.
    /// </summary>
    private int ballChangeCount = 0;
    /// <summary>
    /// Extra moves handed in by the scene parameter. A positive value makes GameStart play the
    /// add-move animation, which grants them one at a time and then sets this to zero so a replay
    /// does not grant them again. Continue's parameter of the same name hides this field inside
    /// that method.
    /// </summary>
    private int addMoveCount = 0;

    void Update () {
        if(isPlay){
            playTime += Time.deltaTime;
        }
    }

    public void DoDataExchange(){
        Debug.Log("DoDataExchange");

        // Cached here because every later method reads the field, not the container.
        currentlevel = DataContainer<Data.Root>.Data.currentLevel;

        Director.Instance.BGMSetting();

        // Picks a world-units-per-cell scale: fit the board's width first, and fall back to height
        // when 16 rows of 0.866 × scale would overflow the screen height less a 4-unit margin.
        Vector2 screensize = BunnyBannerAnchor.GetScreenSize();
        float scaleX = screensize.x / Coordinate.width;

        // Example: screen 9 × 10 units and Coordinate.width 9 give scaleX 1; 1 × 0.866 × 16 ≈ 13.9
        // exceeds 10 − 4 = 6, so the scale is recomputed from the height, using Coordinate.height
        // instead of 16.
        if (scaleX * 0.866f * 16f > screensize.y - 4f)
            scaleX = (screensize.y - 4f) / (0.866f * Coordinate.height);

        // Column spacing equals the scale, and row spacing is 0.866 of it; these statics feed the
        // line, shooter and grid placement.
        Coordinate.sizeX = 1f * scaleX;
        Coordinate.sizeY = 0.866f * scaleX;

        // Side walls sit half the board's width from center, and the shooter sits 14 rows below
        // the board's origin.
        leftLine.transform.localPosition = Vector3.left * (Coordinate.sizeX * Coordinate.width / 2f);
        rightLine.transform.localPosition = Vector3.right * (Coordinate.sizeX * Coordinate.width / 2f);
        shooter.transform.localPosition = new Vector3(0f, board.transform.localPosition.y - Coordinate.sizeY * 14f, 0f);

        // Must follow the shooter placement, since SetBgPosition anchors the ground and side
        // backgrounds to the shooter's y.
        SetBgPosition();

        SetItemCounts();

        // Every item button is hidden first, so only the ones the level names reappear in the loop
        // below.
        lightning.gameObject.SetActive(false);
        firecracker.gameObject.SetActive(false);
        fire.gameObject.SetActive(false);
        superguide.gameObject.SetActive(false);
        rainbow.gameObject.SetActive(false);

        addMove.SetActive(false);
        addbubblebox.SetActive(false);

        // A missing entry or a 0 id shows the slot's placeholder. Otherwise the matching button is
        // shown on that slot. For example, an item array of length 1 fills slot 0 and leaves slots
        // 1 and 2 as placeholders.
        for (int i = 0; i < 3; i++) {
            itemNone[i].SetActive(false);
            if(currentlevel.boardCondition.item.Length <= i || currentlevel.boardCondition.item[i] == 0){
                 itemNone[i].SetActive(true);
            }
            else {
                GameObject item = null;
                if(currentlevel.boardCondition.item[i] == (int)BubbleItems.Lightning)
                    item = lightning.gameObject;
                if(currentlevel.boardCondition.item[i] == (int)BubbleItems.Firecracker)
                    item = firecracker.gameObject;
                if(currentlevel.boardCondition.item[i] == (int)BubbleItems.Fire)
                    item = fire.gameObject;
                if(currentlevel.boardCondition.item[i] == (int)BubbleItems.Superguide)
                    item = superguide.gameObject;
                if(currentlevel.boardCondition.item[i] == (int)BubbleItems.Rainbow)
                    item = rainbow.gameObject;
                
                item.SetActive(true);
                item.transform.position = itemNone[i].transform.position;
            }
        }

        // Shows the level's full move allowance before any shot.
        remainCount.text = currentlevel.clearCondition.moveCount + "";
    }

    public void OnEnterScene(object param){
        Debug.Log("mimi-广告进入游戏界面-PlaySceneHandler--OnEnterScene");
        MyAdvertisementManager.OnShowInnerAds(2);
        MyAdvertisementManager.OnHideBannerAds();

        // The parameter must be a dictionary with a bool "isEdit" and an int "addMoveCount"; a
        // missing key or another type throws here.
        Dictionary<string, object> dic = (Dictionary<string, object>)param;
        isEdit = (bool)dic["isEdit"];
        addMoveCount = (int)dic["addMoveCount"];

        if(isEdit) {
            puzzleCtrl.minComboLevel = -1;
        } else {
            puzzleCtrl.minComboLevel = 21;
        }

        // Subscribed before LoadLevel. Every handler added here must be removed in OnLeaveScene,
        // or this handler keeps reacting after the scene is left.
        puzzleCtrl.onPuzzleClearStart += OnClearStart;
        puzzleCtrl.onPuzzleClear += OnClear;
        puzzleCtrl.onPuzzleFail += OnFail;
        puzzleCtrl.onMoveCount += OnMoveCount;
        puzzleCtrl.onRemainCount += OnRemainCount;
        puzzleCtrl.onMoveLeft += OnMoveLeft;
        puzzleCtrl.onClearRemainCount += OnClearRemainCount;
        puzzleCtrl.onPuzzleReady += OnPuzzleReady;
        puzzleCtrl.onItemReset += SetItemActive;
        puzzleCtrl.onUseItem += OnUseItem;
        PriveLio.Wallet.itemChangedCallback += OnChangedItem;

        // Loaded once the handlers above listen: a short board move raises onPuzzleReady at once.
        LoadLevel();
    }

    public void OnLeaveScene(){
        puzzleCtrl.onPuzzleClearStart -= OnClearStart;
        puzzleCtrl.onPuzzleClear -= OnClear;
        puzzleCtrl.onPuzzleFail -= OnFail;
        puzzleCtrl.onMoveCount -= OnMoveCount;
        puzzleCtrl.onRemainCount -= OnRemainCount;
        puzzleCtrl.onMoveLeft -= OnMoveLeft;
        puzzleCtrl.onClearRemainCount -= OnClearRemainCount;
        puzzleCtrl.onPuzzleReady -= OnPuzzleReady;
        puzzleCtrl.onItemReset -= SetItemActive;
        puzzleCtrl.onUseItem -= OnUseItem;
        PriveLio.Wallet.itemChangedCallback -= OnChangedItem;

        // LoadLevel switches the music to a theme track, so leaving restores the main theme.
        Director.Instance.bgmName = "bg_maintheme";
        Director.Instance.BGMSetting();
    }

    private void SetBgPosition() {
        // Uses the full screen size so the corner pieces reach the real screen edges. The ground
        // sprite is placed 1.5 units below the shooter, and the side pieces share that height.
        Vector2 screensize = BunnyBannerAnchor.GetFullScreenSize();
        
        Vector3 pos = bottombg.transform.position;
        pos.y = shooter.transform.position.y - 1.5f;
        bottombg.transform.position = pos;

        // Each corner piece goes to its screen corner; all of them, including the ocean tops, take
        // their z from leftdownbg.
        leftdownbg.transform.position = new Vector3(-(screensize.x/2), -(screensize.y/2), leftdownbg.transform.position.z);
        rightdownbg.transform.position = new Vector3((screensize.x/2), -(screensize.y/2), leftdownbg.transform.position.z);
        leftupbg.transform.position = new Vector3(-(screensize.x/2), (screensize.y/2), leftdownbg.transform.position.z);
        rightupbg.transform.position = new Vector3((screensize.x/2), (screensize.y/2), leftdownbg.transform.position.z);
        leftupoceanbg.transform.position = new Vector3(-(screensize.x/2), (screensize.y/2), leftdownbg.transform.position.z);
        rightupoceanbg.transform.position = new Vector3((screensize.x/2), (screensize.y/2), leftdownbg.transform.position.z);

        leftbg.transform.position = new Vector3(-(screensize.x/2), pos.y, leftbg.transform.position.z);
        rightbg.transform.position = new Vector3((screensize.x/2), pos.y, leftbg.transform.position.z);

        // An empty theme falls back to "ocean". A theme outside forest, ocean and cave matches no
        // branch, so the sprite names and active states stay as they were.
        string theme = string.IsNullOrEmpty(DataContainer<Data.Root>.Data.currentPackage.theme) ? "ocean" : DataContainer<Data.Root>.Data.currentPackage.theme;

        // Forest and cave show the side and top pieces and hide the ocean tops; ocean does the
        // reverse. The light object is shown only for forest.
        if(theme.Equals("forest")){
            centerbg.spriteName = "bg_distant-view_forest";

            leftupoceanbg.SetActive(false);
            rightupoceanbg.SetActive(false);

            leftbg.gameObject.SetActive(true);
            rightbg.gameObject.SetActive(true);

            leftbg.spriteName = "bg_center_left_forest";
            rightbg.spriteName = "bg_center_right_forest";

            leftupbg.spriteName = "bg_top_forest";
            rightupbg.spriteName = "bg_top_forest";
            
            bottombg.spriteName = "bg_ground_forest";

            leftdownbg.spriteName = "bg_front_forest";
            rightdownbg.spriteName = "bg_front_forest";

            rightbg.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            rightupbg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
            rightdownbg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);

            objLight.SetActive(true);

            for(int i = 0; i < shadows.Length; i++){
                shadows[i].spriteName = "shadow_forest";
            }
        } else if(theme.Equals("ocean")){
            centerbg.spriteName = "bg_distant-view_ocean";

            leftbg.gameObject.SetActive(false);
            rightbg.gameObject.SetActive(false);

            leftupbg.gameObject.SetActive(false);
            rightupbg.gameObject.SetActive(false);

            leftupoceanbg.SetActive(true);
            rightupoceanbg.SetActive(true);
            
            bottombg.spriteName = "bg_ground_ocean";

            leftdownbg.spriteName = "bg_front-l_ocean";
            rightdownbg.spriteName = "bg_front-r_ocean";

            rightupoceanbg.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
            rightdownbg.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

            objLight.SetActive(false);
            for(int i = 0; i < shadows.Length; i++){
                shadows[i].spriteName = "shadow_ocean";
            }
        }  else if(theme.Equals("cave")){
            centerbg.spriteName = "bg_distant-view_cave";

            leftupoceanbg.SetActive(false);
            rightupoceanbg.SetActive(false);

            leftbg.gameObject.SetActive(true);
            rightbg.gameObject.SetActive(true);

            leftbg.spriteName = "bg_center_cave";
            rightbg.spriteName = "bg_center_cave";

            leftupbg.spriteName = "bg_front_top_cave";
            rightupbg.spriteName = "bg_front_top_cave";
            
            bottombg.spriteName = "bg_ground_cave";

            leftdownbg.spriteName = "bg_front_cave";
            rightdownbg.spriteName = "bg_front_cave";

            rightbg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
            rightupbg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
            rightdownbg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);

            objLight.SetActive(false);
            for(int i = 0; i < shadows.Length; i++){
                shadows[i].spriteName = "shadow_ocean";
            }
        }

        // Resets the scale before measuring so the ratio uses the sprite's natural width and
        // repeated calls don't compound. Example: camera extents 20 wide and sprite bounds 10 wide
        // give a scale of 2.
        bottombg.gameObject.transform.localScale = Vector3.one;
        var renderer = cam.GetComponent<tk2dCamera>();

        Rect camBound = renderer.ScreenExtents;

        var newBound = GetRenderBound(bottombg.gameObject);
        
        bottombg.transform.localScale = bottombg.transform.localScale * (camBound.width / newBound.size.x);
    }

    /// <summary>
    /// Starts from a zero-size box at the object's own position and grows it to take in every child
    /// renderer. That origin point is always inside the result, and with no renderers the size
    /// stays zero.
    /// </summary>
    Bounds GetRenderBound (GameObject go) {
        var renderers = go.GetComponentsInChildren<Renderer>();
        var b = new Bounds (go.transform.position, Vector3.zero);
        foreach (var r in renderers) {
            b.Encapsulate (r.bounds);
        }
        return b;
    }

    /// <summary>
    /// Also run when the "box" tutorial popup closes, so that swap counts toward ballChangeCount
    /// too.
    /// </summary>
    void OnClickBallChange() {
        ballChangeCount++;
        puzzleCtrl.BallChange();
    }

    /// <summary>
    /// Hides every item-use effect, then returns the loaded ball to a normal bubble; used when a
    /// chosen item is cancelled.
    /// </summary>
    void BallNormal() {
        itemUseEffectLightning.SetActive(false);
        itemUseEffectFirecracker.SetActive(false);
        itemUseEffectFire.SetActive(false);
        itemUseEffectSuperguide.SetActive(false);
        itemUseEffectRainbow.SetActive(false);
        puzzleCtrl.BallNormal();
    }

    /// <summary>
    /// Acts as a toggle, and only while aiming and while IsActive allows lightning. A second press
    /// on a lightning ball cancels it and refunds one item. Otherwise it spends one if the wallet
    /// holds any, or opens the store for that item.
    /// </summary>
    void OnClickLightning() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        if (!IsActive(BubbleType.Lightning)) {
            return;
        }

        BMSoundHelper.Play("item_lightning");
        
        if (puzzleCtrl.CurrentBubbleType() == BubbleType.Lightning) {
            BallNormal();
            PriveLio.Wallet.Gain("lightning", 1, "playscene_itemCancel");
        } else {
            // The effect is switched on after Use: if the wallet's change callback runs inside
            // Use, it calls SetItemActive, which hides all effects.
            if (PriveLio.Wallet.GetItemCount("lightning") > 0) {
                puzzleCtrl.BallHorizontal();
                PriveLio.Wallet.Use("lightning", 1);
                itemUseEffectLightning.SetActive(true);
            } else {
                Scene.QueuePopup("ItemStorePopup", BubbleItems.Lightning);
            }
        }
    }

    /// <summary>
    /// Same toggle pattern as lightning, but it turns the ball with BallVertical and uses the
    /// "firecracker" wallet key.
    /// </summary>
    void OnClickFirecracker() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        if (!IsActive(BubbleType.Firecracker)) {
            return;
        }

        BMSoundHelper.Play("item_firecracker");

        if (puzzleCtrl.CurrentBubbleType() == BubbleType.Firecracker) {
            BallNormal();
            PriveLio.Wallet.Gain("firecracker", 1, "playscene_itemCancel");
        } else {
            if (PriveLio.Wallet.GetItemCount("firecracker") > 0) {
                puzzleCtrl.BallVertical();
                PriveLio.Wallet.Use("firecracker", 1);
                itemUseEffectFirecracker.SetActive(true);
            } else {
                Scene.QueuePopup("ItemStorePopup", BubbleItems.Firecracker);
            }
        }
    }

    /// <summary>
    /// Same toggle pattern, with BallFire and the "fire" key.
    /// </summary>
    void OnClickFire() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        if (!IsActive(BubbleType.Fire)) {
            return;
        }

        BMSoundHelper.Play("item_fire");

        if (puzzleCtrl.CurrentBubbleType() == BubbleType.Fire) {
            BallNormal();
            PriveLio.Wallet.Gain("fire", 1, "playscene_itemCancel");
        } else {
            if (PriveLio.Wallet.GetItemCount("fire") > 0) {
                puzzleCtrl.BallFire();
                PriveLio.Wallet.Use("fire", 1);
                itemUseEffectFire.SetActive(true);
            } else {
                Scene.QueuePopup("ItemStorePopup", BubbleItems.Fire);
            }
        }
    }

    /// <summary>
    /// Same toggle pattern, with BallRainbow and the "rainbow" key.
    /// </summary>
    void OnClickRainbow() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        if (!IsActive(BubbleType.Rainbow)) {
            return;
        }

        BMSoundHelper.Play("item_rainbow");

        if (puzzleCtrl.CurrentBubbleType() == BubbleType.Rainbow) {
            BallNormal();
            PriveLio.Wallet.Gain("rainbow", 1, "playscene_itemCancel");
        } else {
            if (PriveLio.Wallet.GetItemCount("rainbow") > 0) {
                puzzleCtrl.BallRainbow();
                PriveLio.Wallet.Use("rainbow", 1);
                itemUseEffectRainbow.SetActive(true);
            } else {
                Scene.QueuePopup("ItemStorePopup", BubbleItems.Rainbow);
            }
        }
    }

    /// <summary>
    /// Skips IsActive, because the guide does not replace the ball. It is blocked only once the
    /// guide is both on and already used. If it is on but unused, a press switches it off and
    /// refunds one.
    /// </summary>
    void OnClickSuperguide() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        if (puzzleCtrl.isFullGuide && puzzleCtrl.useFullGuide) {
            return;
        }

        BMSoundHelper.Play("item_superguide");

        if (puzzleCtrl.isFullGuide) {
            BallNormal();
            puzzleCtrl.DisableFullGuide();
            PriveLio.Wallet.Gain("superguide", 1, "playscene_itemCancel");
        } else {
            if (PriveLio.Wallet.GetItemCount("superguide") > 0) {
                puzzleCtrl.FullGuide();
                PriveLio.Wallet.Use("superguide", 1);
                itemUseEffectSuperguide.SetActive(true);
            } else {
                Scene.QueuePopup("ItemStorePopup", BubbleItems.Superguide);
            }
        }
    }

    /// <summary>
    /// Closing the popup with true grants 10 moves through Continue, which logs this as a plain
    /// "Continue".
    /// </summary>
    void OnClickAddMove() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        BMSoundHelper.Play("common_button");

        Scene.QueuePopup("MoreBubblesPopup", null, (isOk) => {
            if ((bool)isOk) {
                Continue(10);
            }
        });
    }

    void OnClickMenu() {
        if (puzzleCtrl.shooterState != ShooterState.AimEnable) {
            return;
        }

        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("MenuPopup", "PlayScene");
    }

    /// <summary>
    /// Unlike the other buttons, this opens the exit popup whatever the shooter state is.
    /// </summary>
    public void OnClickExit() {
        ShowExitPopup();
    }

    /// <summary>
    /// Returns true for every button while the loaded ball is not one of the four special types.
    /// Otherwise only the button matching the loaded ball is active, and only if that ball is not a
    /// combo ball, which lets it be cancelled. Example: a non-combo Fire ball leaves Fire active
    /// and Lightning inactive.
    /// </summary>
    bool IsActive(BubbleType type) {
        if (puzzleCtrl.CurrentBubbleType() != BubbleType.Lightning &&
            puzzleCtrl.CurrentBubbleType() != BubbleType.Firecracker &&
            puzzleCtrl.CurrentBubbleType() != BubbleType.Fire &&
            puzzleCtrl.CurrentBubbleType() != BubbleType.Rainbow) {

            return true;
        }

        if(!puzzleCtrl.IsCurrentComboBubble() && puzzleCtrl.CurrentBubbleType() == (int)type){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Repaints the item buttons after resets, wallet changes and level loads. Inactive buttons,
    /// their backgrounds and their counts are tinted 0.5 grey, and active ones are tinted white. It
    /// also hides every use effect.
    /// </summary>
    void SetItemActive() {
        itemUseEffectLightning.SetActive(false);
        itemUseEffectFirecracker.SetActive(false);
        itemUseEffectFire.SetActive(false);
        itemUseEffectSuperguide.SetActive(false);
        itemUseEffectRainbow.SetActive(false);

        if (!IsActive(BubbleType.Lightning)) {  //false
            lightning.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            lightningCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            lightningCount.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {    //true
            lightning.color = new Color(1f, 1f, 1f, 1f);
            lightningCountBg.color = new Color(1f, 1f, 1f, 1f);
            lightningCount.color = new Color(1f, 1f, 1f, 1f);
        }

        if (!IsActive(BubbleType.Firecracker)) { //false
            firecracker.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            firecrackerCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            firecrackerCount.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {    //true
            firecracker.color = new Color(1f, 1f, 1f, 1f);
            firecrackerCountBg.color = new Color(1f, 1f, 1f, 1f);
            firecrackerCount.color = new Color(1f, 1f, 1f, 1f);
        }

        if (!IsActive(BubbleType.Fire)) {  //false
            fire.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            fireCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            fireCount.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {    //true
            fire.color = new Color(1f, 1f, 1f, 1f);
            fireCountBg.color = new Color(1f, 1f, 1f, 1f);
            fireCount.color = new Color(1f, 1f, 1f, 1f);
        }

        if (!IsActive(BubbleType.Rainbow)) {  //false
            rainbow.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            rainbowCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            rainbowCount.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {    //true
            rainbow.color = new Color(1f, 1f, 1f, 1f);
            rainbowCountBg.color = new Color(1f, 1f, 1f, 1f);
            rainbowCount.color = new Color(1f, 1f, 1f, 1f);
        }

        // The guide greys out only after it has been switched on and used, matching the check in
        // OnClickSuperguide.
        if (puzzleCtrl.isFullGuide && puzzleCtrl.useFullGuide) {
            superguide.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            superguideCountBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            superguideCount.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        } else {
            superguide.color = new Color(1f, 1f, 1f, 1f);
            superguideCountBg.color = new Color(1f, 1f, 1f, 1f);
            superguideCount.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    /// <summary>
    /// A count of zero or less shows "+" instead of a number.
    /// </summary>
    void SetItemCounts() {
        lightningCount.text = PriveLio.Wallet.GetItemCount("lightning") <= 0 ? "+" : PriveLio.Wallet.GetItemCount("lightning") + "";
        firecrackerCount.text = PriveLio.Wallet.GetItemCount("firecracker") <= 0 ? "+" : PriveLio.Wallet.GetItemCount("firecracker") + "";
        fireCount.text = PriveLio.Wallet.GetItemCount("fire") <= 0 ? "+" : PriveLio.Wallet.GetItemCount("fire") + "";
        superguideCount.text = PriveLio.Wallet.GetItemCount("superguide") <= 0 ? "+" : PriveLio.Wallet.GetItemCount("superguide") + "";
        rainbowCount.text = PriveLio.Wallet.GetItemCount("rainbow") <= 0 ? "+" : PriveLio.Wallet.GetItemCount("rainbow") + "";
    }

	/// <summary>
	/// Hides the add-move button as soon as the clear sequence begins.
	/// </summary>
	void OnClearStart(){
		addMove.SetActive(false);
	}

	/// <summary>
	/// Runs the full win flow in order: event counter, level record, next-level unlock, package
	/// clear, coin reward, clear ribbon popup, analytics, then sync.
	/// </summary>
	void OnClear(ScoreInfo scoreInfo){
        BMSoundHelper.StopBGM(stopImmediately:true, fadeOutTime:0.5f);
        
        if (SpecialEvent.IsAvailableSpecial()) {
            int count = PlayerPrefs.GetInt("EventCompleteCount", 0);
            // Adds 5 plus the current package's index. Example: the third package (index 2) adds
            // 7; if the package is not found, FindIndex returns −1 and 4 is added.
            int loveCount = 5 + Array.FindIndex(DataContainer<Data.Root>.Data.packages, episode => episode == DataContainer<Data.Root>.Data.currentPackage);
            PlayerPrefs.SetInt("EventCompleteCount", count + loveCount);
        }
       
        // Read before the record is marked cleared below, so it is true only on a level's first
        // clear; it is passed to the level scene later.
        bool isMove = !currentlevel.record.isClear;

        if (!isEdit) {
            currentlevel.record.isClear = true;
            // Keeps the best star count and the best score across attempts, then saves the level.
            currentlevel.record.starCount = currentlevel.record.starCount >= scoreInfo.star ? currentlevel.record.starCount : scoreInfo.star;
            currentlevel.record.bestScore = currentlevel.record.bestScore >= scoreInfo.score ? currentlevel.record.bestScore : scoreInfo.score;
            currentlevel.SaveContext();
            AchievementReporter.Star3Count();

            Data.Level nextLevel = LevelInfo.NextLevel(DataContainer<Data.Root>.Data.currentPackage, currentlevel);
            if (nextLevel != null) {
                // Logged before unlocking, so the last value is the next level's locked state
                // before this clear.
                DWATTHelper.logEvent("TotalCollectedStar", currentlevel.levelNumber+1, DataContainer<Data.Root>.Data.StarCount(), nextLevel.record.locked);
                nextLevel.record.locked = false;
                nextLevel.SaveContext();
            }
        }

        // Runs when this is the package's last level and the package is not yet marked cleared.
        // Example: 20 levels and num 19 give 20 >= 20. The next package opens only if the total
        // stars reach its unlock count, but the current package is marked cleared either way, so
        // this branch runs once per package.
        if ( (DataContainer<Data.Root>.Data.currentLevel.num + 1) >= DataContainer<Data.Root>.Data.currentPackage.levels.Length && !DataContainer<Data.Root>.Data.currentPackage.record.isClear ) {
            int nextEpisodeIndex = DataContainer<Data.Root>.Data.currentPackage.index + 1;
            if (nextEpisodeIndex < DataContainer<Data.Root>.Data.packages.Length)
            {
            	var nextEpisode = DataContainer<Data.Root>.Data.packages[nextEpisodeIndex];

            	if(nextEpisode.unLockStarCount - DataContainer<Data.Root>.Data.StarCount() <= 0){
                    nextEpisode.record.locked = false;
                    nextEpisode.levels[0].record.locked = false;
                    nextEpisode.levels[0].SaveContext();
                    nextEpisode.SaveContext();
                
                    DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
                    DataContainer<Data.Root>.Data.currentPackage.SaveContext();
                }
            }

            DataContainer<Data.Root>.Data.currentPackage.record.isClear = true;
            DataContainer<Data.Root>.Data.currentPackage.SaveContext();
            AchievementReporter.ClearPackage();
        } else {
            Director.CheckUnlockEpisode();
        }

        // Coins are granted once per level. The flag is saved first, and isRewardAnimation is left
        // set for the screen that plays the reward.
        if (currentlevel.boardCondition.rewardCoin > 0 && !currentlevel.record.isGainReward) {
            currentlevel.record.isGainReward = true;
            currentlevel.SaveContext();
            currentlevel.isRewardAnimation = true;
        }

        BMSoundHelper.Play("play_clear");
        // The ribbon's callback queues ClearPopup, whose result then decides where the player
        // goes.
        Scene.QueuePopup("ClearRibbonPopup", currentlevel, (type) => {
            OnCloseClearRibbonPopup(isMove, scoreInfo);
        });

        DWATTHelper.logEvent("ClearMoveCount", puzzleCtrl.MoveCount.ToString(), "Level_" + (currentlevel.levelNumber + 1));
        DWATTHelper.logEvent("ClearScore", scoreInfo.score.ToString(), "Level_" + (currentlevel.levelNumber + 1));
        DWATTHelper.logEvent("TotalStar", DataContainer<Data.Root>.Data.StarCount(), "Level_" + (currentlevel.levelNumber + 1));
        DwattEnd(true, scoreInfo.star);
        OnSync();
    }

    /// <summary>
    /// A win scores (RemainCount − 1) / totalMoves × 100. The first and second tries add 5 and 10
    /// moves to the total, and any added moves halve the score. Example: 30 moves and 7 remaining
    /// on try 0 give 20; on try 1, 6 / 35 × 100 ≈ 17.1, halved to ≈ 8.6.
    /// </summary>
    void SendLevelQualityLog(bool isWin) {
        float quality = 0f;

        if (isWin) {
            int addCount = 0;
            if (puzzleCtrl.tryCount == 1) {
                addCount += 5;
            } else if (puzzleCtrl.tryCount == 2) {
                addCount += 10;
            }
            int totalMoves = currentlevel.clearCondition.moveCount + addCount;
            quality = (float)(puzzleCtrl.RemainCount - 1) / (float)totalMoves * 100f;
            if (addCount > 0) {
                quality *= 0.5f;
            }
            DWATTHelper.logEvent("LevelQuality", currentlevel.levelNumber + 1, 1, quality, puzzleCtrl.tryCount);
        } else {
            // A loss logs the negative percentage of the goal still left, checking babies, then
            // carrots, then wolf bubbles. Example: 3 of 10 babies left gives −30. A level with
            // none of these goals logs 0.
            if (currentlevel.clearCondition.isGetBaby) {
                int goalCount = currentlevel.clearCondition.getBabyCount;
                quality = (float)puzzleCtrl.grid.GetRemainBabyCount() / (float)goalCount * -100f;
            } else if (currentlevel.clearCondition.isGetCarrot) {
                int goalCount = currentlevel.clearCondition.carrotTotalCount;
                quality = (float)puzzleCtrl.grid.GetRemainCarrotCount() / (float)goalCount * -100f;
            } else if (currentlevel.clearCondition.isKillWolf) {
                int goalCount = currentlevel.bubbles.Length;
                quality = (float)puzzleCtrl.grid.GetRemainBubbles().Count / (float)goalCount * -100f;
            }
            DWATTHelper.logEvent("LevelQuality", currentlevel.levelNumber + 1, 0, quality, puzzleCtrl.tryCount);
        }
    }

    void OnFail(){
        BMSoundHelper.StopBGM(stopImmediately:true, fadeOutTime:0.5f);
        
        // Any result other than STOP counts as another try before moves are added. ADDFIVEMOVE
        // adds 5, and any other result adds 10.
        Scene.QueuePopup("ContinuePopup", puzzleCtrl.tryCount, (result) => {
            ContinuePopupHandler.CONTINUEPOPUP_RESULT popupResult = (ContinuePopupHandler.CONTINUEPOPUP_RESULT)result;
                    
            if(popupResult == ContinuePopupHandler.CONTINUEPOPUP_RESULT.STOP){
                NoContinue();
            } else {
                puzzleCtrl.tryCount++;

                if (popupResult == ContinuePopupHandler.CONTINUEPOPUP_RESULT.ADDFIVEMOVE){
                    Continue(5);
                } else {
                    Continue(10);
                }
            }
        });
    }

    /// <summary>
    /// Restarts the music stopped in OnFail. Ten moves are logged as "Continue", and any other
    /// amount as "Continue_RewardAds".
    /// </summary>
    void Continue(int addMoveCount) {
        Director.Instance.BGMSetting();
        
        if(addMoveCount == 10)
            DWATTHelper.logEvent("Use_Item", "Continue", "Level_" + (currentlevel.levelNumber + 1));
        else
            DWATTHelper.logEvent("Use_Item", "Continue_RewardAds", "Level_" + (currentlevel.levelNumber + 1));
        puzzleCtrl.AddMove(addMoveCount);
    }

    void NoContinue() {
        BMSoundHelper.Play("play_fail");
        
        isVaildOpenExitPopup = false;
        // A null or false result leaves the level: edit mode returns to the editor, and play mode
        // opens the level list with both flags false.
        Scene.QueuePopup("FailPopup", currentlevel, (isRePlay) => {
            DwattEnd(false);

            if (isRePlay != null && (bool)isRePlay) {
                RePlay();
            } else {
                if(isEdit)
                    Scene.ChangeTo("EditScene");
                else
                    Scene.ChangeTo("LevelScene", new object[]{ false, false });
            }
        });
    }

    /// <summary>
    /// Reloads the same currentlevel and resets the move label, since the controller's count events
    /// may not have fired yet.
    /// </summary>
    void RePlay() {
        LoadLevel();
        remainCount.text = currentlevel.clearCondition.moveCount + "";
    }

    void LoadLevel(){
        var theme = string.IsNullOrEmpty(DataContainer<Data.Root>.Data.currentPackage.theme) ? "ocean" : DataContainer<Data.Root>.Data.currentPackage.theme;
        // A wolf level uses the wolf track whatever the theme. An unknown theme leaves bgmName
        // unchanged before BGMSetting runs.
        if (currentlevel.clearCondition.isKillWolf){
            Director.Instance.bgmName = "bg_wolftheme";
        } else if(theme.Equals("forest")){
            Director.Instance.bgmName = "bg_bunnytheme";
        } else if(theme.Equals("ocean")){
            Director.Instance.bgmName = "bg_beachtheme";
        }  else if(theme.Equals("cave")){
            Director.Instance.bgmName = "bg_cavetheme";
        }
        Director.Instance.BGMSetting();

        // Resets the per-attempt state before the controller reloads the board.
        ballChangeCount = 0;
        isVaildOpenExitPopup = true;
        puzzleCtrl.LoadLevel(currentlevel);
        addMove.SetActive(false);

        // Anchors the bottom bar, then pushes it 4 units down out of view; OnPuzzleReady slides it
        // back up by the same 4 units.
        BunnyBannerAnchor.SetBottomPosition(bottom);
        bottom.transform.position = bottom.transform.position + Vector3.down * 4f;

        SetItemActive();

        DwattStart();
    }

    /// <summary>
    /// Called when the ready ribbon closes. Pending extra moves are animated in first, and that
    /// coroutine starts the game itself when it finishes.
    /// </summary>
    public void GameStart(){
        if (addMoveCount > 0) {
            StartCoroutine("CoAnimationAddMove");
        } else {
            puzzleCtrl.GameStart();
        }
    }

    /// <summary>
    /// Builds a path with aniPos.Length + 2 points. It starts at the first bubble's spawn point
    /// moved one unit along Vector3.back, passes through the waypoints and ends at the box tutorial
    /// position.
    /// </summary>
    private IEnumerator CoAnimationAddMove() {
        addBubbleCount.text = string.Format( "+{0}", addMoveCount );
        addBubble[0].SetActive(false);
        addBubble[1].SetActive(false);
        addBubble[2].SetActive(false);

        HOTween.Kill(addbubbleboxImg);
        HOTween.Kill(addBubbleCount);
        HOTween.Kill(addBubble[0].transform);
        addBubbleCount.color = Color.white;
        addbubbleboxImg.color = Color.white;
        addbubblebox.SetActive(true);

        addBubble[0].transform.localPosition = new Vector3(-0.32f, 0.72f, -2f);
        Vector3[] path = new Vector3[aniPos.Length + 2];
        path[0] = addBubble[0].transform.position + Vector3.back;
        path[aniPos.Length + 1] = boxTutorialPosition.transform.position + Vector3.back;

        int i, len;
        for (i = 0, len = aniPos.Length; i < len; ++i) {
            path[i + 1] = aniPos[i].transform.position;
        }

        yield return new WaitForSeconds(0.4f);

        // Launch gaps shrink by 0.02 s per bubble. Example: 5 moves wait 0.24, 0.22, 0.20, 0.18
        // and 0.16 s, 1.0 s in all.
        for (int k = 0; k < addMoveCount; k++) {
            yield return new WaitForSeconds(0.24f - 0.02f* k);

            StartCoroutine(CoCall(k, path));            
        }

        TweenParms tp = new TweenParms().Prop("color", new Color(1, 1, 1, 0));
        HOTween.To(addbubbleboxImg, 0.4f, tp);
        HOTween.To(addBubbleCount, 0.4f, tp);
        
        // Each flight takes 0.1 + 0.3 s, so waiting 0.45 s after the last launch lets the fade end
        // and the last move be granted before GameStart runs.
        yield return new WaitForSeconds(0.45f);

        addbubblebox.SetActive(false);
        addMoveCount = 0;
        puzzleCtrl.GameStart();
    }

    /// <summary>
    /// Flies one bubble from slot i % 3 along the path, counts the label down and grants a single
    /// move when the bubble lands. Example: i = 0 of 5 shows "+4". Killing the slot's tween first
    /// stops any earlier flight still using that slot.
    /// </summary>
    IEnumerator CoCall(int i, Vector3[] path) {
        int n = i % 3;

        TweenParms tp = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Curved));
        HOTween.Kill(addBubble[n].transform);
        addBubble[n].transform.localPosition = new Vector3(-0.32f, 0.72f, -2f);
        addBubble[n].transform.localScale = new Vector3(0, 0, 1);
        addBubble[n].SetActive(true);
        HOTween.To(addBubble[n].transform, 0.1f, "localScale", Vector3.one);
        addBubbleCount.text = string.Format("+{0}", addMoveCount - i -1);

        yield return new WaitForSeconds(0.1f);

        HOTween.To(addBubble[n].transform, 0.3f, tp);
        yield return new WaitForSeconds(0.3f);

        addBubble[n].SetActive(false);
        puzzleCtrl.InitAddMove(1);
    }

    /// <summary>
    /// Shows the ready ribbon at once rather than queuing it, and slides the bottom bar up while
    /// the ribbon is showing.
    /// </summary>
    void OnPuzzleReady(){
        Scene.ShowPopup("ReadyRibbonPopup", null, (isClose) => GameStart());
        HOTween.To(bottom.transform, 0.5f, new TweenParms().Prop("position", bottom.transform.position + Vector3.up * 4f));
    }

    /// <summary>
    /// Only before the first shot (move count 0) and outside edit mode, shows the level's tutorial
    /// pointing at a target chosen by its arrow type. An unrecognised type passes a null target.
    /// </summary>
    void OnMoveCount(int moveCount){
        if (moveCount == 0) {
            var tutorialInfo = TutorialInfo.GetTutorial(currentlevel.levelNumber + 1);
            if (tutorialInfo != null && !isEdit) {
                GameObject target = null;
                if (tutorialInfo.arrowType.Equals("point")) {
                    target = puzzleCtrl.GetGridPointGameObject(tutorialInfo.point).gameObject;
                } else if (tutorialInfo.arrowType.Equals("mission")) {
                    target = missionTutorialPosition;
                } else if (tutorialInfo.arrowType.Equals("box")) {
                    target = boxTutorialPosition;
                } else if (tutorialInfo.arrowType.Equals("left")) {
                    target = leftLine.gameObject;
                } else if (tutorialInfo.arrowType.Equals("superguide")) {
                    target = superguide.gameObject;
                } else if (tutorialInfo.arrowType.Equals("rainbow")) {
                    target = rainbow.gameObject;
                } else if (tutorialInfo.arrowType.Equals("fire")) {
                    target = fire.gameObject;
                } else if (tutorialInfo.arrowType.Equals("firecracker")) {
                    target = firecracker.gameObject;
                } else if (tutorialInfo.arrowType.Equals("lightning")) {
                    target = lightning.gameObject;
                }
                
                Scene.QueuePopup( "TutorialPopup", new object[]{tutorialInfo, cam, target} ,(isOk)=> {
                    if(tutorialInfo.arrowType.Equals("box"))
                        OnClickBallChange();
                });
            }
        }
    }

    void OnRemainCount(int count) {
        remainCount.text = count + "";
    }

    /// <summary>
    /// The add-move button shows for 1 to 10 moves left; the warning ribbon fires only at exactly
    /// 10.
    /// </summary>
    void OnMoveLeft(int count) {
        if(count <= 10 && count != 0) {
        	addMove.SetActive(true);
        } else {
        	addMove.SetActive(false);
        }

        if (count == 10) {
            Scene.ShowPopup("MoveLeftRibbonPopup");
        }
    }

    void OnClearRemainCount(int count) {
        remainCount.text = count + "";
    }

    /// <summary>
    /// Blocks the resume exit popup, then queues the result popup, whose ClearType decides the next
    /// step.
    /// </summary>
    void OnCloseClearRibbonPopup(bool isMove, ScoreInfo scoreInfo) {
        object[] param = new object[] { currentlevel, scoreInfo };
        isVaildOpenExitPopup = false;
        
        Scene.QueuePopup("ClearPopup", param, (type) => { OnCloseClearPopup((ClearType)type, isMove); });
    }

    /// <summary>
    /// Edit mode moves on to the package's next level and rebuilds the screen with DoDataExchange
    /// instead of leaving. From the last level it returns to the editor.
    /// </summary>
    void OnCloseClearPopup(ClearType type, bool isMove) {
        if(!isEdit)
            MoveLevel(type, isMove);
        else{

            if (DataContainer<Data.Root>.Data.currentLevel.num >= DataContainer<Data.Root>.Data.currentPackage.levels.Length - 1){
                Scene.ChangeTo("EditScene");
            } else {
                DataContainer<Data.Root>.Data.currentLevel = DataContainer<Data.Root>.Data.currentPackage.levels[DataContainer<Data.Root>.Data.currentLevel.num + 1];
                DoDataExchange();
            }
        }
    }

    /// <summary>
    /// Both level-list routes pass the first-clear flag and differ only in the second flag; a
    /// ClearType outside these three does nothing.
    /// </summary>
    void MoveLevel(ClearType type, bool isMove) {
        if (type == ClearType.MoveLevel) {
            Scene.ChangeTo("LevelScene", new object[]{ isMove, true });
        } else if (type == ClearType.Close) {
            Scene.ChangeTo("LevelScene", new object[]{ isMove, false});
        } else if (type == ClearType.Replay) {
            RePlay();
        }
    }

    /// <summary>
    /// Ignores which item changed and refreshes every count and every button state.
    /// </summary>
    private void OnChangedItem(PriveLio.InventoryItem item, int count) {
        SetItemCounts();
        SetItemActive();
    }

    /// <summary>
    /// Names are compared exactly and with case. "SuperGuide" has only a non-combo counter; a name
    /// that matches no counter is still logged.
    /// </summary>
    void OnUseItem(string item, bool isCombo) {
        if(!isCombo){
            DWATTHelper.logEvent("Use_Item", item, "Level_" + (currentlevel.levelNumber + 1));
            if(item.Equals("Rainbow")){
                 DataContainer<Data.Root>.Data.userdata.record.useItemRainbowCount += 1;
            } else if( item.Equals("Lightning")){
                 DataContainer<Data.Root>.Data.userdata.record.useItemLightningCount += 1;
            } else if( item.Equals("Firecracker")){
                 DataContainer<Data.Root>.Data.userdata.record.useItemFirecrackerCount += 1;
            } else if( item.Equals("Fire") ){
                 DataContainer<Data.Root>.Data.userdata.record.useItemFireCount += 1;
            } else if( item.Equals("SuperGuide") ){
                 DataContainer<Data.Root>.Data.userdata.record.useItemSuperguideCount += 1;
            }
        } else {
            DWATTHelper.logEvent("Combo_Item", item, "Level_" + (currentlevel.levelNumber + 1));
            if(item.Equals("Rainbow")){
                 DataContainer<Data.Root>.Data.userdata.record.useComboRainbowCount += 1;
            } else if( item.Equals("Lightning")){
                 DataContainer<Data.Root>.Data.userdata.record.useComboLightningCount += 1;
            } else if( item.Equals("Firecracker")){
                 DataContainer<Data.Root>.Data.userdata.record.useComboFirecrackerCount += 1;
            } else if( item.Equals("Fire") ){
                 DataContainer<Data.Root>.Data.userdata.record.useComboFireCount += 1;
            }
        }
    }

    void DwattStart() {
        // The stage id is "package number_name/level number@author" with every space removed.
        // Example: index 0, name "Blue Bay", level 4 and author "ab" give "1_BlueBay/5@ab".
        string packageName = (DataContainer<Data.Root>.Data.currentPackage.index + 1) + "_" + DataContainer<Data.Root>.Data.currentPackage.name;
        DWATTHelper.startStageEvent(string.Format("{0}/{1}@{2}", packageName, DataContainer<Data.Root>.Data.currentLevel.levelNumber + 1, DataContainer<Data.Root>.Data.currentLevel.author).Replace(" ", string.Empty));
        isProgressLevel = true;
    }

    /// <summary>
    /// Only the first call after DwattStart sends the stage end and the quality log; the
    /// ball-change count is logged on every call.
    /// </summary>
    void DwattEnd(bool isSuccess, int starCount = -1) {
        if (isProgressLevel) { 
            if(isSuccess){
                //dwatt stage-end
                DWATTHelper.endStageEvent(true, starCount);
                SendLevelQualityLog(true);
            } else {
                DWATTHelper.endStageEvent(false, -1);
                SendLevelQualityLog(false);
            }
            isProgressLevel = false;
        }
        DWATTHelper.logEvent("BallChangeCount", "Level_" + (currentlevel.levelNumber + 1), ballChangeCount);
    }

    /// <summary>
    /// Both success results save the package data locally; any other result saves nothing. User
    /// data is saved only when its sync reports true.
    /// </summary>
    void OnSync(){
        FacebookSync.SyncPackageLevelClearInfo(DataContainer<Data.Root>.Data.currentPackage, (SYNC_MESSAGE sync, Data.Package _package) => {
            if(sync == SYNC_MESSAGE.SUCCESS_CHANGED) {
                FacebookSync.SavePackageLevelClearInfo(DataContainer<Data.Root>.Data.currentPackage);
            }else if(sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED) {
                FacebookSync.SavePackageLevelClearInfo(DataContainer<Data.Root>.Data.currentPackage);
            }
        });

        FacebookSync.SyncUserDataInfo( (bool sync) => {
            if(sync){
                FacebookSync.SaveUserDataInfo();
            }
        });
            
    }

    /// <summary>
    /// On resume, resets timeScale to 1. If the player was aiming with no popup open, aiming is
    /// stopped, and the exit popup opens unless a clear or fail chain has blocked it.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (!pause) {
            Time.timeScale = 1f;
            if (!Scene.IsPopupOpen() && Scene.CurrentScene() != null && puzzleCtrl.shooterState == ShooterState.AimEnable) {
                puzzleCtrl.SetAimDisable();

                if (isVaildOpenExitPopup) {
                	ShowExitPopup();
                }
            }
        }
    }

    /// <summary>
    /// Ignored unless aiming, so Escape cannot open the exit popup during a shot or another popup.
    /// </summary>
    void OnEscape() {
        if(puzzleCtrl.shooterState == ShooterState.AimEnable) {
            puzzleCtrl.SetAimDisable();
            ShowExitPopup();
        }
    }

    void ShowExitPopup() {
        Scene.QueuePopup("ExitPopup", null, (result) => {
            ExitPopupHandler.EXIT_RESULT popupResult = (ExitPopupHandler.EXIT_RESULT)result;
            // QUIT leaves first and then closes the stage event; RETRY closes it before RePlay,
            // whose DwattStart begins a new one. Any other result does nothing here.
            if (popupResult == ExitPopupHandler.EXIT_RESULT.QUIT) {
                if (isEdit) {
                    Scene.ChangeTo("EditScene");
                } else {
                    Scene.ChangeTo("LevelScene", new object[]{ false, false });
                }

                DwattEnd(false);
            } else if (popupResult == ExitPopupHandler.EXIT_RESULT.RETRY) {
                DwattEnd(false);
                RePlay();
            }
        });
    }
}
