/*
 * Holds one normal map and any number of anomaly maps, and shows one at a time. Start hides them
 * all and then shows the normal map. Each SwitchMap call hides the current map, draws a random
 * replacement and records whether it is the normal one. IsCurrentMapNormal later reports that flag
 * to the teleport zones.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    public GameObject normalMap; //通常マップ
    public GameObject[] anomalyMaps; //異常マップ（複数設定可能）
       [Range(0f, 1f)] // インスペクター上で0～1のスライダー表示
    public float anomalyProbability = 0.6f; // 異常マップ選ばれる確率（0.5=50%）

    private GameObject currentMap; // 現在表示中のマップ
    /// <summary>
    /// IsCurrentMapNormal reads this flag; it is set at start and again on each switch.
    /// </summary>
    private bool isNormalMapActive;

    void Start()
    {
        InitializeMaps();
    }

    void InitializeMaps()
    {
        // 通常マップの初期状態
        if (normalMap != null)
        {
            normalMap.SetActive(false); //初期状態では非表示にする
        }

        //異常マップの初期化
        foreach (GameObject anomaly in anomalyMaps)
        {
            if (anomaly != null)
            {
                anomaly.SetActive(false);
            }
        }

        //最初通常マップを表示
         if (normalMap != null)
        {
            currentMap = normalMap;
            currentMap.SetActive(true);
            isNormalMapActive = true;
        }
    }

    //次に表示するマップを切り替え
    public bool SwitchMap()
    {
        //現在のマップを非表示にする
        if (currentMap != null)
        {
            currentMap.SetActive(false);
        }

        //ランダムにマップを選択（anomalyProbabilityの確率で異常、それ以外は通常）
        bool isNormalSelected = true;   //変数isNormalSelectedを宣言。通常マップを表示するか決める。 //初めはtrue
        // Random.value lies between 0 and 1, so with probability 0.6 a draw of 0.42 picks an
        // anomaly and 0.75 picks the normal map. An empty anomaly array falls back to the normal
        // map.
        if (Random.value < anomalyProbability && anomalyMaps.Length > 0)
        {
            int randomIndex = Random.Range(0, anomalyMaps.Length);
            currentMap = anomalyMaps[randomIndex];
            isNormalSelected = false; // 異常マップを選択
        }
        else
        {
            currentMap = normalMap; // 通常マップを選択
        }

        //選択したマップを表示
        currentMap.SetActive(true);
        isNormalMapActive = isNormalSelected;
        return isNormalSelected;
    }

    // テレポート時に正解・不正解を判定するためのメソッド
    public bool IsCurrentMapNormal()
    {
        return isNormalMapActive;
    }


}
