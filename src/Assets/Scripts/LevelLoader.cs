/*
 * Shows a loading screen while another level streams and loads asynchronously. LoadToNextLevel
 * starts the coroutine that enables the component, picks a random background and hint, waits until
 * the level can be streamed, and loads it. Update turns stream and load progress into one value
 * that OnGUI draws as a bar, and once loading reaches 0.9 with activation held back, OnGUI waits
 * for a key or button. The static loadingNextLevel flag stays true while a load is running.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
[System.Serializable]
public class LevelLoader : MonoBehaviour
{
    /// <summary>
    /// It is static, so every instance shares it, and Awake on any instance resets it to false.
    /// </summary>
    [System.NonSerialized]
    public static bool loadingNextLevel = false;
    public LevelLoader()
    {
        // 1.9 is the top of the combined progress: stream progress lies from 0 to 1, and async
        // progress plus 1 stops at 1.9 while scene activation is held back.
        allProgress = 1.9f;
    }

    public GUISkin guiSkin;
    private AsyncOperation async = null; // ロードの進捗状況など
    private string[] hintMessages;
    private int currentHintIndex;
    private string loadTarget;
    public bool testMode = false;
    private float debugProgress;
    public virtual void Awake()
    {
        loadingNextLevel = false;
        hintMessages = Trang.LocalizeEnumList("LoadHint");
        // The component stays disabled until a load starts, so Update and OnGUI do nothing, except
        // in a debug build with testMode set.
        this.enabled = false;

        if (Debug.isDebugBuild && testMode)
            this.enabled = true;

    }
    public virtual void DebugLoader()
    {
        // Cycles from 0 to 1 and wraps every second, only to preview the bar.
        debugProgress = Mathf.Repeat(debugProgress + Time.deltaTime, 1);
    }
    public Texture2D[] textures;
    Texture2D currentTexture;
    public virtual void Update()
    {
        // Adding 1 keeps load progress above stream progress, so one value grows from the
        // streaming stage into the loading stage.
        if (loadingNextLevel)
            if (async != null)
                progress = async.progress + 1;
            else
                progress = Application.GetStreamProgressForLevel(loadTarget);
    }
    private float progress;
    float startProgress;
    float allProgress;
    public virtual void OnGUI()
    {
        GUI.skin = guiSkin;
        if (currentTexture)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), currentTexture, ScaleMode.ScaleAndCrop);
        if (async != null)
        {
            GUI.Label(new Rect(0, Screen.height - 150, Screen.width, 50), hintMessages[currentHintIndex], "LoadTip");
            if (async.allowSceneActivation == false && async.progress >= 0.9f)
            {
                if (GUI.Button(new Rect(Screen.width*0.4f, Screen.height - 80, Screen.width-Screen.width*.8f, 30), Trang.Localize("PressAnyKey")) || Input.anyKeyDown)
                    async.allowSceneActivation = true;
            }
            else if (async.progress < 0.9f)
                VellatiaGUI.ProgressBar(new Rect(Screen.width * 0.4f, Screen.height - 80, Screen.width - Screen.width * .8f, 30), Mathf.InverseLerp(0, 0.9f, Mathf.InverseLerp(startProgress,allProgress,progress)));

        }
        else if (loadingNextLevel)
        {
            GUI.Label(new Rect(0, Screen.height - 150, Screen.width, 50), hintMessages[currentHintIndex], "LoadTip");
            // Progress is normalised from startProgress to 1.9 and then divided by 0.9, so the bar
            // is full at 90% of that range; with startProgress 0.5 and progress 1.5, 1.0 / 1.4 ≈
            // 0.714 gives a bar of about 0.79.
            VellatiaGUI.ProgressBar(new Rect(Screen.width * 0.4f, Screen.height - 80, Screen.width - Screen.width * .8f, 30), Mathf.InverseLerp(0, 0.9f, Mathf.InverseLerp(startProgress,allProgress,progress)));
        }
        else
        {
            if (Debug.isDebugBuild && testMode)
            {
                DebugLoader();
                GUI.Label(new Rect(0, Screen.height - 150, Screen.width, 50), hintMessages[currentHintIndex], "LoadTip");
                VellatiaGUI.ProgressBar(new Rect(Screen.width * 0.4f, Screen.height - 80, Screen.width - Screen.width * .8f, 30), debugProgress);
            }
        }
    }
    // ロードを行うためのコルーチン
    public virtual IEnumerator LoadToNextLevel(string level, bool StartImmediate)
    {
        this.enabled = true;
        loadingNextLevel = true;
        loadTarget = level;
        // textures and hintMessages each need at least one entry, because an empty array makes
        // these indices fail.
        currentTexture = textures[Random.Range(0, textures.Length)];
        currentHintIndex = Random.Range(0, hintMessages.Length);
        startProgress = Application.GetStreamProgressForLevel(loadTarget);
        while (!Application.CanStreamedLevelBeLoaded(loadTarget))
        {
            yield return null;
        }
      
        async = Application.LoadLevelAsync(loadTarget); // 非同期でロードを開始
        // With false, loading pauses at 0.9 until OnGUI sets allowSceneActivation after a key
        // press or a button click.
        async.allowSceneActivation = StartImmediate;    // ロードが終わったら、すぐに読み込んだシーンに移行する
        yield return async;                     // すぐ次のレベルに移行する
        this.enabled = false;
        loadingNextLevel = false;
        loadTarget = string.Empty;
    }
    public virtual void OnDestroy()
    {
        async = null;
    }
    public virtual void LoadToNextLevel(string level)
    {
        StartCoroutine(this.LoadToNextLevel(level,true));
    }
}
