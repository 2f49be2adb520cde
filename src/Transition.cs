/*
 * Full-screen fade: OnRenderImage draws each camera frame through a material whose _Transition
 * value, with a transition texture and the screen size, drives the shader. The static Instance
 * returns the last awakened component or adds one to the main camera. Coroutines move _Transition
 * over a given time: TransitionToWhite raises it from 0 to 1, TransitionToBlack lowers it from 1
 * to 0, and StartTransition lowers it to 0, calls the first callback, waits 0.4 s, raises it to 1
 * and calls the second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class Transition : MonoBehaviour
{
    [SerializeField]
    private Material shaderMat;

    static Transition instance = null;
    public static Transition Instance
    {
        get
        {
            if (instance != null)
            {
                return instance;
            }
            else
            {
                // OnEnable, run inside AddComponent, gives the new component its material.
                instance = Camera.main.gameObject.AddComponent<Transition>();
                return instance;
            }
        }

        private set
        {
            instance = value;
        }
    }
    private void Awake()
    {
        instance = this;
    }

    public static void ResetOnMainCamera()
    {
        if(instance != null)
        {
            // Destroy removes the old component only at frame end; the new one's Awake sets
            // instance at once, and the assignment repeats that.
            Destroy(instance);
        }
        instance = Camera.main.gameObject.AddComponent<Transition>();
    }

    public void AssignTransition(Texture transitionTexture)
    {
        shaderMat.SetTexture("_TransitionTexture", transitionTexture);
    }

    public void ShowInstant()
    {
        shaderMat.SetFloat("_Transition", 1);
    }

    public void HideInstant()
    {
        shaderMat.SetFloat("_Transition", 0f);
    }

    public void StartTransition(float transitionTime = 1f,Action callbackOnFaded = null, Action callbackOnEnd = null)
    {
        StartCoroutine(DoFullTransition(transitionTime, callbackOnFaded,callbackOnEnd));
    }

    public void TransitionToBlack(float transitionTime = 1f, Action callback = null)
    {
        Debug.Log(Time.time + ": Transitioning to black");
        StartCoroutine(DoTransitionToBlack(transitionTime, callback));
    }

    public void TransitionToWhite(float transitionTime = 1f, Action callback = null)
    {
        Debug.Log(Time.time + ": Transitioning to white");
        StartCoroutine(DoTransitionToWhite(transitionTime, callback));
    }

    private void OnEnable()
    {
        if (shaderMat == null)
        {
            // Shader.Find returns null when the shader isn't included in the build.
            shaderMat = new Material(Shader.Find("Transitions/Transition"));
        }
        // Screen size is read only here, so a later resolution change reaches the shader only
        // after the component is re-enabled.
        shaderMat.SetFloat("_ScreenW", Screen.width);
        shaderMat.SetFloat("_ScreenH", Screen.height);
    }

    private IEnumerator DoFullTransition(float time, Action callbackOnFaded, Action callbackOnEnd)
    {
        float t;
        t = 0f;
        while (t < 1.0f)
        {
            yield return null;
            // Example: time 0.5 at 60 fps adds about 0.033 per frame, reaching 1 in about 30
            // frames; a time of 0 gives an infinite step that Clamp01 turns into 1 at once.
            t = Mathf.Clamp01(t + Time.deltaTime / (time));
            shaderMat.SetFloat("_Transition", 1f - t);
        }
        shaderMat.SetFloat("_Transition", 0f);

        if (callbackOnFaded != null)
        {
            callbackOnFaded();
        }
        // t is 1 here, so the loop below counts it back down while _Transition rises from 0 to 1.
        yield return new WaitForSeconds(0.4f);

        while (t > 0f)
        {
            yield return null;
            t = Mathf.Clamp01(t - Time.deltaTime / (time));
            shaderMat.SetFloat("_Transition", 1f - t);
        }
        shaderMat.SetFloat("_Transition", 1f);

        if (callbackOnEnd != null)
        {
            callbackOnEnd();
        }
    }
 

    private IEnumerator DoTransitionToWhite(float time, Action callback)
    {
        float t;
        t = 0f;
        while (t < 1.0f)
        {
            yield return null;
            t = Mathf.Clamp01(t + Time.deltaTime / (time));
            shaderMat.SetFloat("_Transition", t);
        }
        shaderMat.SetFloat("_Transition", 1f);
        if (callback != null)
        {
            callback();
        }
    }

    private IEnumerator DoTransitionToBlack(float time,Action callback)
    {
        float t = 1f;
        while (t > 0f)
        {
            yield return null;
            t = Mathf.Clamp01(t - Time.deltaTime / (time));
            shaderMat.SetFloat("_Transition", t);
        }
        shaderMat.SetFloat("_Transition", 0f);
        if (callback != null)
        {
            callback();
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // ExecuteInEditMode makes this blit run in the editor too, outside play mode.
        Graphics.Blit(source, destination, shaderMat);
    }
}
