/*
 * Lists one selectable item per game mode of the identity in the view object, rebuilding the items
 * on every Show. A selection stores the mode on the identity and dispatches "GameModeSelected". It
 * then blocks further input and closes the popup 0.4 seconds later. Hiding completes with a
 * "GameModePopupClosed" notification.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalneLia.MiniGameBase;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameModePopup : Popup<MiniGameModePopupPopupVO>
{
    [SerializeField]
    TextMeshProUGUI headerText;
    [SerializeField]
    Transform itemParent;

    /// <summary>
    /// Kept across shows and handed to each new item, so the previous choice is passed in when the
    /// popup reopens. It is 0 until a mode is chosen.
    /// </summary>
    private int lastSelectedMode;

    private void OnGameModeSelected(int mode)
    {
        lastSelectedMode = mode;

        // Disabling the raycaster stops taps on other items during the 0.4 second wait before
        // closing.
        GetComponent<GraphicRaycaster>().enabled = false;
        ViewObject.identity.SelectedGameMode = mode;
        Notifications.Instance.Dispatch("GameModeSelected", mode);
        StartCoroutine(WaitAMinuteOrLessMaybe());
    }

    IEnumerator WaitAMinuteOrLessMaybe()
    {
        yield return new WaitForSeconds(0.4f);
        OnCloseClick();
    }

    public override void Show(object viewObject)
    {
        base.Show(viewObject);
        // Re-enabled here because a previous selection left it off.
        GetComponent<GraphicRaycaster>().enabled = true;

        // ToList snapshots the children before any are destroyed, so every item from an earlier
        // Show is removed.
        itemParent.Cast<Transform>().ToList().ForEach(t => Destroy(t.gameObject));

        for (int i = 0; i < ViewObject.identity.gameMode.modes; i++)
        {
            var item = Instantiate(ViewObject.identity.gameMode.prefab, itemParent, false);
            item.Setup(i, availableActions, OnGameModeSelected, lastSelectedMode);
        }
        
        
        headerText.text = ViewObject.identity.gameMode.Header;

    }

    protected override void OnShowComplete()
    {
        base.OnShowComplete();

        if (ViewObject.ShowCompleteAction != null)
        {
            ViewObject.ShowCompleteAction();
        }
    }

    protected override void OnHideComplete()
    {
        base.OnHideComplete();

        Notifications.Instance.Dispatch("GameModePopupClosed", null);

    }
    
}
