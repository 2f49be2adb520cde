/*
 * Moves its object from where it stands to an end point over a set duration, shaped by an
 * animation curve, then invokes the optional callback and destroys the object. SetPath records the
 * start state and launches the Move coroutine, which samples the curve once per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundObject : MonoBehaviour
{
    public float Depth;

    private float origCamY;
    private Vector3 origPos;

    private float speed;

    public void SetPath(Vector3 endPoint, float duration, AnimationCurve curve, Action callback = null)
    {
        origCamY = Camera.main.transform.position.y;
        origPos = transform.position;

        speed = duration;

        StartCoroutine(Move(endPoint, duration, curve, callback));
    }

    private IEnumerator Move(Vector3 endPoint, float duration, AnimationCurve curve, Action callback = null)
    {
        Vector3 startPos = transform.position;
        for (float t = 0; t < 1f; t += Time.deltaTime / duration)
        {
            float s = curve.Evaluate(t);
            // Unclamped, so curve values above 1 or below 0 carry the object past either end of
            // the path.
            transform.position = Vector3.LerpUnclamped(startPos, endPoint, s);

            yield return null;
        }
        transform.position = endPoint;

        callback?.Invoke();
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
