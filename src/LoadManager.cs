using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MidaVel.Plugin.Backend;

public class LoadManager : MonoBehaviour
{
    public class SceneNames
    {
        public const string LOADING = "LoadScreen";
        public const string GAME = "Game";
        public const string PRELOAD = "Preload";
        public const string MENU = "Menu";
        public const string SPLASH = "Splash";
        public const string GAMEOVER = "GameOver";
        public const string INTROVIDEO = "Introvideo";
        public const string PYRAMID = "Pyramid";
        public const string DEPENDENCY = "Dependencies";
    }

    static LoadManager _instance;

    /// <summary>
    /// Lazy singleton: uses one already in the scene, or creates one; the object is kept across
    /// scene loads from Start.
    /// </summary>
    public static LoadManager Instance
    {
        get
        {
            if (!_instance) _instance = FindObjectOfType<LoadManager>();
            if (!_instance)
            {
                var go = new GameObject("Load Manager");
                _instance = go.AddComponent<LoadManager>();
            }

            return _instance;
        }
    }

    private bool loadInProgress;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Loads a scene while unloading the one currently loaded(if any). Loading progress will be displayed.
    /// </summary>
    /// <param name="sceneName">Nme of the scene to load</param>
    /// <param name="OnLoaded">The scene will be active before this call back so this can be used in case you need any scene specific initialization.</param>
    /// <param name="minLoadTime">Minimum time to display the loading progress. Can be used to avoid that the load screen flashes on to fast - or to ensure progres is displayed at all.</param>
    public void GetScene(string sceneName, Action OnLoaded = null, float minLoadTime = 0f)
    {
        Debug.Log("<-- loading scene: " + sceneName);
        // Only one load may run at a time; a second request is logged and dropped, and its
        // callback never runs.
        if (!loadInProgress)
        {
            var sceneLoader = LoadScene(sceneName, OnLoaded, minLoadTime);
            StartCoroutine(sceneLoader);
        }
        else
        {
            Debug.LogError("Trying to load a scene while another scene load is in progress. You should never do that - pls fix. SceneName: " + sceneName);
        }
    }

    /// <summary>
    /// Loads the loading scene alone, which unloads everything else, then loads the target
    /// additively behind it, waits, activates the target and unloads the loading scene.
    /// </summary>
    IEnumerator LoadScene(string sceneName, Action OnSceneLoaded, float minLoadTime)
    {
        loadInProgress = true;
        float timeStamp = Time.time;

        // load the loading screen
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(SceneNames.LOADING);

        // dispatch show screen
        Notifications.Instance.Dispatch(NotificationIds.GameEvents.BeginLoadScreen);
        
        // wait until it is loaded
        yield return new WaitUntil(() => asyncLoad.isDone);
        Debug.Log("Loading scene loaded in " + (Time.time - timeStamp)+"\nLoading "+sceneName+" now.");
        
        // find progress displaying objects
        var progressBars = FindObjectsOfType<MonoBehaviour>().OfType<ILoadProgressDisplay>();

        var dependencies = FindObjectOfType<AssetDependencies>();
        if (dependencies != null)
        {
            dependencies.UnloadDependencies();
        }
        
        // load the target scene
        AsyncOperation asyncScene = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        
        // TAGS MUST BE UNIQUE in all scenes LOADED!!!!!!!!!!!
        Camera.main.gameObject.tag = "Untagged";
        
        // wait until it is loaded and the minload time is done
        while (!asyncScene.isDone || Time.time < timeStamp + minLoadTime)
        {
            foreach (var progressBar in progressBars)
            {
                progressBar.UpdateProgress(asyncScene.progress);
            }
            yield return null;
        }
        
        if (sceneName == SceneNames.GAME || sceneName == SceneNames.SPLASH) 
            Notifications.Instance.Dispatch(NotificationIds.GameEvents.LoadingIsDone);

        // Searched again because the earlier instance belonged to scenes that have since been
        // unloaded.
        dependencies = FindObjectOfType<AssetDependencies>();
        
        if (dependencies != null)
        {
            yield return new WaitUntil(() => dependencies.IsReady());
        }
        
        // Done after the dependencies are ready so that scene-wide settings come from the target
        // scene.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        
        // unload the loading screen
        AsyncOperation asyncLoading = SceneManager.UnloadSceneAsync(SceneNames.LOADING);
        while (!asyncLoading.isDone)
        {
            yield return new WaitForEndOfFrame();
        }


        // Cleared before the callback so the callback may start another load.
        loadInProgress = false;
        if (OnSceneLoaded != null)
        {
            yield return new WaitForEndOfFrame();
            OnSceneLoaded.Invoke();
        }
    }

    public string GetCurrentScene()
    {
        return SceneManager.GetActiveScene().name;
    }
}
