using UnityEngine;
using Data;
using TMPro;

public class MainSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    [SerializeField]
    private Camera cam;

    [SerializeField]
    private GameObject curtain;

    public GameObject bottom;
    public GameObject btnDataSetA;
    public GameObject btnDataSetB;

    public void DoDataExchange()
    {
    }

    public void OnEnterScene(object param)
    {
        Debug.Log("dev--MainSceneHandler--OnEnterScene==" + transform.childCount);
        #region Scene 초기화
        Scene.TransitionName = "Custom";
        Scene.SceneChangeTime = 0.6f;
        Scene.ClearHistory();
        #endregion

        BunnyBannerAnchor.SetBottomPosition(bottom);
        RefreshDataSetButtons();
        OnChinesization();
    }

    public void OnLeaveScene()
    {

    }

    #region 버튼 이벤트

    //플레이 터치 이벤트
    private void OnClickPlay()
    {
        Debug.Log("dev--MainSceneHandler--OnClickPlay");

        // 퍼스트 플레이 저장
        if (DataContainer<Root>.Data.userdata.record.isFirstPlay == false)
        {
            DataContainer<Root>.Data.userdata.record.isFirstPlay = true;
            DataContainer<Root>.Data.userdata.SaveContext();
        }

        AchievementReporter.FirstPlay();



        BMSoundHelper.Play("common_button");

        if (DataContainer<Root>.Data.packages[0].record.locked == true)
        {
            DataContainer<Root>.Data.packages[0].record.locked = false;
            DataContainer<Root>.Data.packages[0].SaveContext();

            DataContainer<Root>.Data.packages[0].levels[0].record.locked = false;
            DataContainer<Root>.Data.packages[0].levels[0].SaveContext();
        }

        object[] param = { false, false };
        if (DataContainer<Root>.Data.packages[0].levels[0].record.isClear == false)
        {
            DataContainer<Root>.Data.currentPackage = DataContainer<Root>.Data.packages[0];
            DataContainer<Root>.Data.currentLevel = DataContainer<Root>.Data.packages[0].levels[0];
            Scene.ChangeTo("PlayScene", new System.Collections.Generic.Dictionary<string, object>
            {
                {"isEdit", false },
                {"addMoveCount", 0 }
            });
        }
        else
        {
            Scene.ChangeTo("LevelScene", param);
        }
    }

    private void OnGetCoin()
    {
        if (PriveLio.Profile.IsEnableCheat == true)
        {
            PriveLio.Wallet.Gain("bunnycoin", 500);
        }
    }

    private void OnClickEdit()
    {
        Scene.ChangeTo("EditScene");

    }

    private void OnClickMenu()
    {
        Debug.Log("dev--MainSceneHandler--OnClickMenu");

        BMSoundHelper.Play("common_button");
        Scene.QueuePopup("MenuPopup", "MainScene");
    }

    #endregion




    private void OnEscape()
    {
        Debug.Log("dev--MainSceneHandler--OnEscape");

        #region 프로그램 종료
#if UNITY_ANDROID     
        AndroidJavaClass ilBridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
        AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        ilBridge.CallStatic("exit", currentActivity);
#endif
        #endregion
    }

    // 데이타셋 버튼 UI 설정
    void RefreshDataSetButtons()
    {
        var postFix = DataContainer<Root>.GetPostfix();
        if (PriveLio.Profile.IsEnableCheat == true)
        {
            btnDataSetA.SetActive(postFix.Equals("B"));
            btnDataSetB.SetActive(postFix.Equals("A"));
        }
        else
        {
            btnDataSetA.SetActive(false);
            btnDataSetB.SetActive(false);

        }
    }

    //A 버튼 온클릭
    private void OnClickDataSetA()
    {
        Debug.Log("dev--MainSceneHandler--OnClickDataSetA");
        DataContainer<Root>.SetPostfix("A");
        DataContainer<Root>.Reload();
        Director.InitLevelNumber();
        RefreshDataSetButtons();
    }
    //B 버튼 온클릭
    private void OnClickDataSetB()
    {
        DataContainer<Root>.SetPostfix("B");
        DataContainer<Root>.Reload();
        Director.InitLevelNumber();
        RefreshDataSetButtons();
    }

    private void OnChinesization()
    {
        transform.Find("Form/btn/Play/Button/level").GetComponent<TextMeshPro>().text = "开始";
    }

}
