/*
 * Loads a scene asynchronously on the shared coroutine host. It reports progress each frame on a 0
 * to 100 scale and raises on_scene_loaded_event with the scene name once loading finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneMgr
{
    public event Action<string> on_scene_loaded_event;

    public string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    // progress：0~100
    public void LoadScene(string name, Action<float> progress)
    {
        CoroutineProvider.Instance.StartCoroutine(Load(name, progress));
    }

    IEnumerator Load(string name, Action<float> progress)
    {
        AsyncOperation op = SceneManager.LoadSceneAsync(name);
        while (!op.isDone)
        {
            if (progress != null)
            {
                progress(op.progress * 100);
            }
            yield return null;
        }
        if (progress != null)
        {
            // A final 100 is always sent, because the loop exits before reporting the finished
            // state.
            progress(100);
        }
        if (on_scene_loaded_event != null)
        {
            on_scene_loaded_event(name);
        }
    }
}
