/*
 * Marks its GameObject to survive scene loads once Start runs.
 */
using UnityEngine;

public class PermanentObject : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
