/*
 * Keeps the main camera on the target each frame: x follows the target directly, y follows it but
 * never goes below 0, and z is set to the 2D value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


//プレイヤーに追従するカメラ
public class CameraManager : MonoBehaviour
{
    public GameObject target;
    private Vector3 pos;

    // Start is called before the first frame update
    void Start()
    {
        pos = Camera.main.gameObject.transform.position;
    }

    void Update()
    {
        // 追いかける...
        Vector3 fpos = target.transform.position;

        // プレイヤーのx座標が0未満ならカメラのy座標を0にする
        if (target.transform.position.x < 0)
        {
            fpos.y = 0;
        }

        // カメラのy座標を0以下にしない
        if (target.transform.position.y < 0)
        {
            // Together with the branch below, camera y becomes max(0, target y). For example,
            // target y = -3 gives 0, and target y = 2.5 gives 2.5.
            fpos.y = 0;
        }

        // カメラのy座標をプレイヤーのy座標に固定
        if (target.transform.position.y > 0)
        {
            fpos.y = target.transform.position.y;
        }

        fpos.z = -10; // 2Dの場合は z = -10
        Camera.main.gameObject.transform.position = fpos;
    }
}
