/*
 * Swaps the sibling SpriteRenderer's sprite to one chosen by index from a serialized array.
 * RequireComponent keeps a renderer on the object so Awake can cache it before SwitchToImage is
 * called.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteSwitcher : MonoBehaviour
{
    [SerializeField]
    private Sprite[] sprites;

    private SpriteRenderer switchableSprite;

    private void Awake()
    {
        switchableSprite = GetComponent<SpriteRenderer>();
    }

    public int Count
    {
        get
        {
            return sprites.Length;
        }
    }

    public void SwitchToImage(int index)
    {
        // Invalid indexes log an error and keep the current sprite: with 3 sprites, 3 fails here
        // and -1 fails below, so valid indexes run 0 to Count - 1.
        if (index >= sprites.Length)
        {
            Debug.LogError($"Cannot access index {index} as there are only {Count} sprites");
            return;
        }

        if (index < 0)
        {
            Debug.LogError($"Cannot access a negative index");
            return;
        }

        switchableSprite.sprite = sprites[index];
    }
    
}
