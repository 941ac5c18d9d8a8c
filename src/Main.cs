/*
 * Keeps one persistent Main object that loads scenes asynchronously behind a loading layer.
 * Instance creates it on first use and marks it DontDestroyOnLoad; LoadScene puts a LoadingLayer
 * under it, so the layer outlives the old scene, and a coroutine reports progress each frame,
 * destroys the layer when loading ends, then runs the optional callback.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class Main : MonoBehaviour
{
    #region Singleton
    static Main s_instance = null;
    public static Main Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = UIHelper.Instance.New<Main>(null);
                GameObject singletonHolder = s_instance.gameObject;
                singletonHolder.name = "Main";
                DontDestroyOnLoad(singletonHolder);
            }
            return s_instance;
        }
    }
    #endregion

    public void LoadScene(string sceneName, Action cb = null)
    {
        LoadingLayer loadingLayer = UIHelper.Instance.New<LoadingLayer>(this.transform);
        loadingLayer.Show();
        StartCoroutine(LoadAsyncScene(sceneName, loadingLayer, cb));
    }

    IEnumerator LoadAsyncScene(string sceneName, LoadingLayer loadingLayer, Action cb)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);

        while (!asyncLoad.isDone)
        {
            // [0, 0.9]
            // [0.9, 1]
            loadingLayer.UpdateProcessStep(asyncLoad.progress);
            // Wait until to next frame 
            // to load next part of loading progress
            yield return null;
        }

        if (loadingLayer != null)
        {
            // Destroyed only after isDone, so the callback runs with the new scene loaded and the
            // layer gone.
            DestroyObject(loadingLayer.gameObject);
        }

        if (cb != null)
        {
            cb();
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
