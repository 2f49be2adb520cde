/*
 * Lets a character icon be dragged by touch and dropped onto a BilkajagtenCharacterReceiver, which
 * passes the character's code and sprite on. The drag offset is taken on pointer down, and Update
 * follows the first touch while dragging. At the end of a drag the icon snaps back to its Awake
 * position before the UI under the pointer is raycast. A "Set bilkajagten character" notification
 * carrying this character's sprite turns off its active ring.
 */
using System.Collections.Generic;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MidaVel;
using MidaVel.Plugin.Backend;

public class BilkajagtenCharacter: MonoBehaviour
{
    [SerializeField] GameObject activeRing;
    [SerializeField] RectTransform rectTransform;
    [SerializeField] Sprite imageSprite;
    [SerializeField] string characterCode;

    bool isDragging = false;
    
    public bool IsActivated
    {
        get{ return activeRing.activeSelf; }
        set { activeRing.SetActive(value);}
    }

    private Vector3 startPosition;
    private Vector3 offset;

    public void OnPointerDown()
    {
        // Offset between the first touch and the icon, so the grabbed point stays under the finger
        // while Update moves it.
        offset = Input.GetTouch(0).position.ToVector3() - transform.position;
    }

    public void OnBeginDrag()
    {
        isDragging = true;
    }

    public void OnEndDrag()
    {
        isDragging = false;
        // Returned to the start position captured in Awake whether or not a receiver is hit.
        rectTransform.anchoredPosition = startPosition;

        var list = GetUIElementsAtPosition(Input.mousePosition);
        if (list.Count > 0)
        {
            // RaycastAll returns hits sorted topmost first, so the first receiver found wins and
            // the loop stops there.
            foreach (var result in list)
            {
                var cc = result.gameObject.GetComponent<BilkajagtenCharacterReceiver>();
                if (cc != null)
                {
                    cc.SetCharacter(characterCode, imageSprite, this);
                    break;
                }
            }
        }
    }

    private void Awake()
    {
        startPosition = rectTransform.anchoredPosition;
    }

    private void OnEnable()
    {
        Notifications.Instance.Register("Set bilkajagten character", SetCharacter);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("Set bilkajagten character", SetCharacter);
    }

    void Update()
    {
        if (isDragging)
        {
            transform.position = Input.GetTouch(0).position.ToVector3() - offset;
        }
    }

    private void SetCharacter(object payload)
    {
        // A payload that is not a Sprite becomes null and matches only if imageSprite is unset.
        if (imageSprite == (payload as Sprite))
        {
            IsActivated = false;
        }
    }

    private List<RaycastResult> GetUIElementsAtPosition(Vector3 screenPosition)
    {
        // Raycast using the Graphics Raycaster and mouse click position
        PointerEventData ped = new PointerEventData(EventSystem.current);
        ped.position = screenPosition;
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(ped, results);
        return results;
    }
}
