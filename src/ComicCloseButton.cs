/*
 * Broadcasts "Closing comic" with no payload on button click; the listener is attached only while
 * the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MidaVel.Plugin.Backend;

public class ComicCloseButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    void OnEnable()
    {
        button.onClick.AddListener(OnButtonClicked);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(OnButtonClicked);
    }

    private void OnButtonClicked()
    {
        Notifications.Instance.Dispatch("Closing comic", null);
    }
}
