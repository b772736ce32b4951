// ホストの役目：エディタが持つ GameScene を組み立て、入力されたコマンドでフレームを進める
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scene's objects in code, then turns each text command into engine frames and a
/// one-line status report.
/// </summary>
public class GameScene
{
    public GameObject player;
    public GameObject[] maps;
    public SpriteRenderer[] signRenderers;
    public MapManager mapManager;
    public SignUIManager signUIManager;
    private Transform startPos;

    static void Main()
    {
        new GameScene().Play(Console.In, Console.Out);
    }

    // インスペクターの値はシリアライザーと同じくリフレクションで入れる
    static void Serialize(object target, string field, object value)
    {
        // GetField gives null for a missing name, so a misspelt field throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Adds a 1×4 trigger box centred at (x, 0) carrying a T wired to the player, start point and
    /// managers, so those must already be set; against the player's 1×2 box, the zone at 10
    /// overlaps while the player's x is between 9 and 11.
    /// </summary>
    void Exit<T>(float x) where T : MonoBehaviour, new()
    {
        GameObject zone = new GameObject(typeof(T).Name);
        zone.transform.position = new Vector3(x, 0, 0);
        Collider2D collider = zone.AddComponent<Collider2D>();
        collider.size = new Vector2(1, 4);
        collider.isTrigger = true;
        T exit = zone.AddComponent<T>();
        Serialize(exit, "player", player.transform);
        Serialize(exit, "playerStartPos", startPos);
        Serialize(exit, "mapManager", mapManager);
        Serialize(exit, "signUIManager", signUIManager);
    }

    // GameScene を読み込んで中身を作る
    public GameScene()
    {
        // Must come first: the stub's LoadScene clears the engine's object list, so objects made
        // earlier would never be stepped.
        SceneManager.LoadScene("GameScene");
        player = new GameObject("Toko");
        player.tag = "Player";
        player.AddComponent<TokoMove>().footstepClip = new AudioClip();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Collider2D>().size = new Vector2(1, 2);

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraManager>().target = player;

        // Index 0 is the normal map; Run reports the first active map and throws if none is
        // active.
        maps = new[] { new GameObject("NormalMap"), new GameObject("AnomalyMap1"), new GameObject("AnomalyMap2") };
        mapManager = new GameObject("MapManager").AddComponent<MapManager>();
        mapManager.normalMap = maps[0];
        mapManager.anomalyMaps = maps.Skip(1).ToArray();

        signRenderers = new[] { 1, 2, 3 }.Select(n => new GameObject("Sign" + n).AddComponent<SpriteRenderer>()).ToArray();
        signUIManager = new GameObject("SignUIManager").AddComponent<SignUIManager>();
        Serialize(signUIManager, "signRenderers", signRenderers);
        Serialize(signUIManager, "numberSprites", Enumerable.Range(0, 9).Select(n => new Sprite { name = n.ToString() }).ToArray());

        startPos = new GameObject("PlayerStartPos").transform;
        Exit<TeleportZone>(10);
        Exit<TeleportZoneBack>(-5);
        Engine.Step(); // 読み込んだ時の最初のフレーム
    }

    /// <summary>
    /// The goal check runs before each read, so no line is consumed after GoalScene loads.
    /// </summary>
    public void Play(TextReader input, TextWriter output)
    {
        string line;
        while (!SceneManager.loadedSceneNames.Contains("GoalScene") && (line = input.ReadLine()) != null)
        {
            output.WriteLine(Run(line));
        }
    }

    // 1行のコマンドでフレームを進め、画面に見えるものを返す
    public string Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Needs exactly two space-separated words and an invariant-culture number such as 0.5;
        // otherwise no frame runs.
        if (words.Length != 2 || !float.TryParse(words[1], CultureInfo.InvariantCulture, out float seconds))
        {
            return "d N, a N or . N";
        }
        // Any first word other than d or a, such as ".", stands still.
        Input.axes["Horizontal"] = words[0] == "d" ? 1 : words[0] == "a" ? -1 : 0;
        // Counted first so the report gives only this command's footsteps.
        int heard = player.GetComponent<AudioSource>().played.Count;
        // At 0.02 s per frame, "d 2" runs 100 frames and "a 0.5" runs 25; stepping stops
        // mid-command once GoalScene loads.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !SceneManager.loadedSceneNames.Contains("GoalScene"); i++)
        {
            Engine.Step();
        }
        Input.axes["Horizontal"] = 0;
        // The camera part is empty when no MainCamera-tagged object exists, as after a scene load
        // clears the engine.
        return FormattableString.Invariant($"x {player.transform.position.x:0.00} {(player.GetComponent<SpriteRenderer>().flipX ? "left" : "right")} ")
            + $"{(player.GetComponent<Animator>().GetBool("isWalking") ? "walking" : "standing")} | camera {Camera.main?.transform.position} | "
            + $"{maps.First(m => m.activeSelf).name} | signs {signRenderers[0].sprite.name} | {string.Join(", ", SceneManager.loadedSceneNames)} | "
            + $"footsteps {player.GetComponent<AudioSource>().played.Count - heard}";
    }
}
