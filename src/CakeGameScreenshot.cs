/*
 * Shows a captured texture as a full-size centered sprite; closing sends 'Closing Screenshot',
 * which restores the camera UI, then destroys this object.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;

public class CakeGameScreenshot : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer image;

    public void CloseClicked()
    {
        Notifications.Instance.Dispatch("Closing Screenshot");
        Destroy(gameObject);
    }

    public void Init(Texture2D texture)
    {
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));;
    }
}
