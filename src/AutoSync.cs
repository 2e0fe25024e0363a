/*
 * Runs a one-time Facebook data sync as a coroutine once an instance is enabled. It waits for the
 * SDK to initialise; skips local builds, offline play and logged-out users; logs in first when no
 * user id is stored; then issues the package, purchase and user-data sync calls in OnSync. The
 * static isFinish flag ends the loop, and since nothing here resets it, later instances do not
 * sync again in the same run.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using Data;

public class AutoSync : MonoBehaviour
{
    public static bool isFinish = false;

    void OnEnable()
    {
        StartCoroutine("CoDataSync");
    }

    void OnDisable()
    {
        StopCoroutine("CoDataSync");
    }

    IEnumerator CoDataSync()
    {
        while (!isFinish)
        {
            // 로컬 환경이면 동기화 안함.
            if (MyGameManager.isMyGame)
            {
                isFinish = true;
                // isFinish is now true, so continue leaves the loop.
                continue;
            }

            // 페이스북 초기화가 안되면 대기
            if (!FB.IsInitialized)
            {
                yield return new WaitForSeconds(0.5f);
                continue;
            }

            // 네트워크 연결이 없거나, 로그인 안되있으면 넘김.
            if (Application.internetReachability == NetworkReachability.NotReachable || !FB.IsLoggedIn)
            {
                isFinish = true;
                continue;
            }

            // 페이스북 로그인 완료
            if (PlayerPrefs.GetString("DATASYNC_FB_USERID", string.Empty) == string.Empty)
            {
                FacebookSync.LogIn((bool login) => {
                    OnSync();

                    isFinish = true;
                });
                // Polls each frame until the login callback sets isFinish; that callback runs
                // OnSync whatever bool it receives.
                while (!isFinish)
                    yield return null;
            }
            else
            {
                OnSync();

                isFinish = true;
            }
        }
    }

    void OnSync()
    {
        // Both success results save the package; any other SYNC_MESSAGE saves nothing.
        FacebookSync.SyncAllPackageLevelClearInfo((SYNC_MESSAGE sync, Package package) =>
        {
            // 드디어 동기화 된 곳이 있으면 저장.
            // NOTE: 이제부터 로컬보다 페이스북에 저장된 값이 우선. 무엇보다 저장이 최우선.
            if (sync == SYNC_MESSAGE.SUCCESS_CHANGED)
            {
                FacebookSync.SavePackageLevelClearInfo(package);
            }

            // 서버에 저장시켜줄 때가 되었다.
            else if (sync == SYNC_MESSAGE.SUCCESS_NOTCHANGED)
            {
                FacebookSync.SavePackageLevelClearInfo(package);
            }
        });

        FacebookSync.SyncPurchasedInfo((bool sync) =>
        {
            if (sync)
            {
                FacebookSync.SavePurchasedInfo();
            }
        });

        FacebookSync.SyncUserDataInfo((bool sync) =>
        {
            if (sync)
            {
                FacebookSync.SaveUserDataInfo();
            }
        });
    }
}
