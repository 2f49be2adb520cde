/*
 * Flies a set of transforms from a start point to a target, each in its own coroutine, with starts
 * staggered across duration. Callers set the objects, start and target with SetupObjects,
 * optionally an animator to switch off and a notification id, then call StartAnimation. After its
 * wait, each object disables the target animator, shows showAtStart and follows an eased path bent
 * by the X/Y curves while scaling and turning. On arrival it may be destroyed, dispatches the
 * notification, clones showAtEnd and restarts startAnimatorAtEnd.
 */
using MidaVel.Plugin.Backend;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MovingAnimation : MonoBehaviour
{
    public List<GameObject> showAtStart;

    public List<GameObject> showAtEnd;

    public Animator startAnimatorAtEnd;

    public bool hasAnimationDelay;

    public float startAnimationDelay = 0.5f;

    public List<Transform> animatableObjects;
    
    public bool hasRotation = true;
    public float objectEndRotation = 360f;

    public float duration = 1f;

    [Header("animationCurve length should be same as ^ duration ^")]

    public AnimationCurve delayObjSizeAnimation = new AnimationCurve(new Keyframe(0f, 1f, 1f, 1f));

    /// <summary>
    /// Size and X/Y curves are sampled at elapsed seconds, not a 0–1 fraction, hence the length
    /// rule above.
    /// </summary>
    public AnimationCurve objectSizeAnimation = new AnimationCurve(new Keyframe(0f, 1f, 1f, 1f));
    public AnimationCurve animationCurveX = new AnimationCurve(new Keyframe(0f, 1f, 1f, 1f));
    public AnimationCurve animationCurveY = new AnimationCurve(new Keyframe(0f, 1f, 1f, 1f));

    protected Transform targetTransform;

    protected Transform startTransform;

    protected bool destroyAtEnd;

    protected Animator targetAnimator;

    protected string notificationId;

    #region for test
    [Header("_-_-_-_-_-_-_-_-|For Win Stars Test|-_-_-_-_-_-_-_-_")]
    public int TestNumberOfStars = 3;

    public Transform TestTargetTransform;

    public Transform TestStartTransform;

    public Animator TestTargetAnimator;
    #endregion
    /// <summary>
    /// Takes the caller's list itself as the object list, replacing the previous one.
    /// </summary>
    public void SetupObjects(List<Transform> objects, Transform start, Transform target, bool destroyAtEnd = false)
    {
        targetTransform = target;
        startTransform = start;
        animatableObjects = objects;
        this.destroyAtEnd = destroyAtEnd;
    }
    public void SetupObjects(Transform _object, Transform start, Transform target, bool destroyAtEnd = false)
    {
        targetTransform = target;
        startTransform = start;
        // First drops one null or destroyed entry, if any, so the new object takes a dead slot's
        // place instead of adding to it.
        animatableObjects.Remove(animatableObjects.Find(x => x == null));
        animatableObjects.Add(_object);
        this.destroyAtEnd = destroyAtEnd;
    }

    public void SetupAnimator(Animator animator)
    {
        targetAnimator = animator;
    }

    public void SetupNotification(string notificationId)
    {
        this.notificationId = notificationId;
    }

    #region Test code
    /// <summary>
    /// Editor test: uses the Test fields and picks stars by count (one uses index 1, two use 0 and
    /// 2, three use all), then staggers them like StartAnimation.
    /// </summary>
    [ContextMenu("Start Animation")]
    public void TestAnimation()
    {
        targetAnimator = TestTargetAnimator;
        targetAnimator.enabled = true;
        targetAnimator.SetInteger("Count", TestNumberOfStars);
        targetAnimator.Play("Empty");
        
        targetTransform = TestTargetTransform;
        startTransform = TestStartTransform;
      
        gameObject.SetActive(true);

        List<Transform> stars = new List<Transform>();

        if(TestNumberOfStars == 1)
        {
            stars.Add(animatableObjects[1]);
            stars[0].gameObject.SetActive(true);
            stars[0].position = animatableObjects[1].position;
        }

        if (TestNumberOfStars == 2)
        {
            stars.Add(animatableObjects[0]);
            stars[0].gameObject.SetActive(true);
            stars[0].position = animatableObjects[0].position;
            stars.Add(animatableObjects[2]);
            stars[1].gameObject.SetActive(true);
            stars[1].position = animatableObjects[2].position;
        }

        if (TestNumberOfStars == 3)
        {
            for (int i = 0; i < TestNumberOfStars; i++)
            {
                stars.Add(animatableObjects[i]);
                stars[i].gameObject.SetActive(true);
                stars[i].position = animatableObjects[i].position;
            }
        }

        for (int i = 0; i < TestNumberOfStars; i++)
        {
            stars[i].position = startTransform.position;
            StartCoroutine(AnimateObjectCO(stars[i],i * (duration/ TestNumberOfStars)));
        }

    }
    #endregion

    public void StartAnimation()
    {   
        gameObject.SetActive(true);
        // Float so duration / objectCount isn't integer division. Example: 4 objects and duration
        // 1 start moving 0, 0.25, 0.5 and 0.75 s after startAnimationDelay.
        float objectCount = animatableObjects.Count;
        for (int i = 0; i < objectCount; i++)
        {
            // Every object is first put on the start point, so its earlier position doesn't
            // matter.
            animatableObjects[i].position = startTransform.position;
            StartCoroutine(AnimateObjectCO(animatableObjects[i], i*(duration/ objectCount)));
        }
    }

    IEnumerator AnimateObjectCO(Transform _moveObject, float _waitTime)
    {
        var startPos = _moveObject.position;
        var startAngles = _moveObject.localEulerAngles;
        var startScale = _moveObject.localScale;
        _moveObject.gameObject.SetActive(true);
        
        if (hasAnimationDelay)
        {

            float elapsedDelay = 0;
            // During the wait, scale eases from its start toward start times delayObjSizeAnimation
            // at the elapsed time, with the blend reaching 1 as the wait ends.
            while (elapsedDelay <= (startAnimationDelay + _waitTime))
            {
                elapsedDelay += Time.deltaTime;

                _moveObject.localScale = Mathfx.Hermite(startScale, new Vector3(startScale.x, startScale.y, startScale.z) * delayObjSizeAnimation.Evaluate(elapsedDelay),
                                             (elapsedDelay) / (startAnimationDelay + _waitTime));
                
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(startAnimationDelay + _waitTime);
        }
        if (targetAnimator != null)
        {
            targetAnimator.enabled = false; 
        }
        for (int i = 0; i < showAtStart.Count; i++)
        {
            showAtStart[i].SetActive(true);
        }
        // Re-read after the wait, so the flight starts from the scale and place reached there.
        startScale = _moveObject.localScale;
        startPos = _moveObject.position;
        startAngles = _moveObject.localEulerAngles;
        float elapsedTime = 0;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Eases along the straight line to the target, read each frame so a moving target is
            // followed, then adds the X and Y curve offsets.
            _moveObject.position = Mathfx.Hermite(startPos, targetTransform.position, elapsedTime / duration);
            _moveObject.position = new Vector3(_moveObject.position.x + animationCurveX.Evaluate(elapsedTime), _moveObject.position.y + animationCurveY.Evaluate(elapsedTime), _moveObject.position.z);

            _moveObject.localScale = Mathfx.Hermite(startScale, new Vector3(startScale.x, startScale.y, startScale.z) * objectSizeAnimation.Evaluate(elapsedTime),
                                             elapsedTime / duration);
            if (hasRotation)
            {
                // Only Z turns, from its starting angle to objectEndRotation degrees; X and Y keep
                // their values.
                _moveObject.localEulerAngles = new Vector3(_moveObject.localEulerAngles.x, _moveObject.localEulerAngles.y, Mathf.Lerp(startAngles.z, objectEndRotation, elapsedTime / duration));

            }
            yield return null;
        }

        // Destroy takes effect later, so the notification and showAtEnd steps below still run for
        // this object.
        if (destroyAtEnd)
        {
            Destroy(_moveObject.gameObject);
        }

        if(!string.IsNullOrEmpty(notificationId))
        {
            // Dispatched once per object, so three objects give three notifications.
            Notifications.Instance.Dispatch(notificationId, null);
        }

        for (int i = 0; i < showAtEnd.Count; i++)
        {
            // Each finished object clones every template under the template's parent: 3 objects
            // and 2 templates give 6 active clones, with the templates untouched.
            GameObject star = Instantiate(showAtEnd[i], showAtEnd[i].transform.parent);
            star.SetActive(true);
        }

        if (startAnimatorAtEnd != null)
        {
            BounceAtEnd(startAnimatorAtEnd);
        }
    }

    private void BounceAtEnd(Animator animator)
    {
        // Reset to Empty first so the Start trigger plays from a known state each time.
        animator.Play("Empty");
        animator.SetTrigger("Start");
    }

    public void CleanObjects()
    {
        // Stops all flights, destroys the objects listed in objectLst and starts it afresh as an
        // empty list.
        StopAllCoroutines();
        if (objectLst != null)
        {
            for (int i = 0; i < objectLst.Count; i++)
            {
                if (objectLst[i] != null)
                {
                    Destroy(objectLst[i].gameObject);
                }
            }
        }
        objectLst = new List<RectTransform>();
    }


    List<RectTransform> objectLst;
    Vector3 bounceStartScale;
}
