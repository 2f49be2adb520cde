using System.Collections;
using UnityEngine;

/// <summary>
/// World points and bounds of the main camera's view, and a camera shake. The points lie at the
/// camera's depth.
/// </summary>
public static class CameraHelper
{
    public static Vector3 RightCenter
    {
        get { return Camera.main.ViewportToWorldPoint(new Vector3(1f, 0.5f, 0f)); }
    }

    public static Vector3 LeftCenter
    {
        get { return Camera.main.ViewportToWorldPoint(new Vector3(0f, 0.5f, 0f)); }
    }

    public static Vector3 BottomLeft
    {
        get { return Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)); }
    }

    public static Vector3 TopLeft
    {
        get { return Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)); }
    }

    /// <summary>
    /// The area an orthographic main camera sees, flat on its depth.
    /// </summary>
    public static Bounds GetWorldCameraBounds()
    {
        var camera = Camera.main;
        float height = camera.orthographicSize * 2f;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0f));
    }

    /// <summary>
    /// Moves the main camera randomly within magnitude of where it stands, then puts it back.
    /// </summary>
    public static void Shake(float duration = 0.2f, float magnitude = 0.1f)
    {
        CoroutineRunner.Run(ShakeRoutine(Camera.main.transform, duration, magnitude));
    }

    private static IEnumerator ShakeRoutine(Transform cameraTransform, float duration, float magnitude)
    {
        Vector3 origin = cameraTransform.position;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            cameraTransform.position = origin + (Vector3)(Random.insideUnitCircle * magnitude);
            yield return null;
        }
        cameraTransform.position = origin;
    }
}
