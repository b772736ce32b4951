// Unityエンジンのスタンドイン（代役）：読み込まれたシーンの名前だけを持つ
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode
{
    Single,
    Additive
}

public static class SceneManager
{
    public static List<string> loadedSceneNames = new();

    // 前のシーンを置き換える
    public static void LoadScene(string sceneName)
    {
        // Unity finishes this load on the next frame; this stub swaps at once, dropping every
        // object.
        Engine.Clear();
        loadedSceneNames = new List<string> { sceneName };
    }

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        return Later(mode == LoadSceneMode.Single ? () => LoadScene(sceneName) : () => loadedSceneNames.Add(sceneName));
    }

    public static AsyncOperation UnloadSceneAsync(string sceneName)
    {
        return Later(() => loadedSceneNames.Remove(sceneName));
    }

    private static AsyncOperation Later(System.Action apply)
    {
        AsyncOperation operation = new() { apply = apply };
        Engine.operations.Add(operation);
        return operation;
    }
}
