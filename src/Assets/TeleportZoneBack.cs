/*
 * Works like the other teleport zone, but the scoring is inverted. After the same additive loading
 * scene and three-second wait, returning from a normal map resets the sign counter. Returning from
 * an anomaly map increments it and loads GoalScene once it reaches 8. Afterwards it switches the
 * map, moves the player to the start point and waits for the loading scene to unload.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine; 
using UnityEngine.SceneManagement;


public class TeleportZoneBack : MonoBehaviour
{
    public Transform player; 
    public Transform playerStartPos;
    private string loadingSceneName = "LoadingScene";
    private bool isTeleporting; // 待ち時間中の再進入で二重に判定しない
    public MapManager mapManager; 
    public SignUIManager signUIManager; 

    void OnTriggerEnter2D(Collider2D other)
    {
        if (!other.CompareTag("Player") || isTeleporting)
            return;

        isTeleporting = true;
        StartCoroutine(HandleTeleportBack());
    }

    IEnumerator HandleTeleportBack()
    {
        // The three-second wait starts only after the loading scene has finished loading.
        yield return SceneManager.LoadSceneAsync(loadingSceneName, LoadSceneMode.Additive);
        yield return new WaitForSeconds(3f);

        if (mapManager.IsCurrentMapNormal())
        {
            // 正解の場合：看板を0にリセット
            signUIManager.ResetSign();
        }
        else
        {
            // 不正解の場合：看板を増やす
            signUIManager.IncrementSign();
            // If this increment brings the count to 8, the goal scene loads and the coroutine ends
            // here, so the map switch and position reset below are skipped.
            if (signUIManager.CurrentNumber >= 8)
            {
                SceneManager.LoadScene("GoalScene");
                yield break;
            }
        }

        mapManager.SwitchMap();

        player.position = playerStartPos.position;
        isTeleporting = false;

        yield return SceneManager.UnloadSceneAsync(loadingSceneName);
    }

    IEnumerator LoadGameScene()
    {
        // プレイヤーの操作を無効化
        player.GetComponent<TokoMove>().SetCanMove(false);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("GameScene");
        asyncLoad.allowSceneActivation = false;

        while (!asyncLoad.isDone)
        {
            if (asyncLoad.progress >= 0.9f)
            {
                asyncLoad.allowSceneActivation = true;
            }
            yield return null;
        }

        // 操作を復帰（必要なら）
        player.GetComponent<TokoMove>().SetCanMove(true);
        player.GetComponent<TokoMove>().FaceRight();
    }
}
