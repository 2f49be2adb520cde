/*
 * Drives the parent-area account panel. It shows login or logout controls based on
 * PlayerUtility.IsLoggedIn, opens the web pages and the login, add-child and edit-child popups,
 * and maps a fixed row of child buttons onto the player's children. UpdateUI and UpdateChildren
 * are the two refresh steps; they run on enable and again whenever the signup popup, the "SignUp
 * Closed" notification or the add-child flow reports that it has closed. Child buttons do not call
 * their handlers directly: their actions are written into the enclosing ParentAreaPopup's
 * availableActions table, keyed by each button's uiAction.
 */
using System;
using System.Collections.Generic;
using RalneLia;
using RalneLia.ApplicationFlow;
using RalneLia.ChildrenAccountFlow;
using MidaVel.Interface;
using I2.Loc;
using MidaVel.Plugin.Backend;
using MidaVel.Plugin.LitJson;
using MidaVel.PopupMediator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class AccountArea : MonoBehaviour
{
    [SerializeField] private Button accountButton;
    [SerializeField] private Button vouchershopButton;

    public Button logInButton;
    public Button logOutButton;
    public GameObject logInPanel;
    public GameObject logOutPanel;

    public ChildAvatarLookup childAvatarLookup;
    public Sprite defaultAddChildAvatar;

    public List<PopupButton> childrenButtons;
    private static Action<bool> aad;
    private ParentAreaPopup areaPopup;
    private int childIndexForEdit = -1;

    void OnEnable()
    {
        Notifications.Instance.Register("SignUp Closed", OnSignUpFlowClosed);
        // Looked up before UpdateChildren runs below, because both Setup methods write into this
        // popup's action table.
        areaPopup = GetComponentInParent<ParentAreaPopup>();

        accountButton.onClick.AddListener(OnAccountClicked);
        vouchershopButton.onClick.AddListener(OnVouchershopClicked);
        logInButton.onClick.AddListener(OnLoginClicked);
        logOutButton.onClick.AddListener(OnLogoutClicked);

        UpdateUI();
        UpdateChildren();
    }

    void OnDisable()
    {
        Notifications.Instance.Unregister("SignUp Closed", OnSignUpFlowClosed);

        accountButton.onClick.RemoveListener(OnAccountClicked);
        vouchershopButton.onClick.RemoveListener(OnVouchershopClicked);
        logInButton.onClick.RemoveListener(OnLoginClicked);
        logOutButton.onClick.RemoveListener(OnLogoutClicked);

        //reset buttons
        for (int i = 0; i < childrenButtons.Count; i++)
        {
            childrenButtons[i].onClick.RemoveListener(OnAddChildClicked);
        }
    }

    private void UpdateUI()
    {
        // The logInPanel is shown while logged in and the logOutPanel while logged out; the logout
        // button only appears for a logged-in player.
        logInPanel.gameObject.SetActive(PlayerUtility.IsLoggedIn);
        logOutPanel.gameObject.SetActive(!PlayerUtility.IsLoggedIn);
        logOutButton.gameObject.SetActive(PlayerUtility.IsLoggedIn);
    }

    private void UpdateChildren()
    {
        Player player = AccountService.Player;
        Child[] children = player.childs;

        // The first pass resets every button to the add-child state. This stops a button left over
        // from a removed child from keeping its old avatar, name or edit action.
        for (int j = 0; j < childrenButtons.Count; j++)
        {
            childrenButtons[j].GetComponent<Image>().sprite = defaultAddChildAvatar;
            childrenButtons[j].GetComponentInChildren<TextMeshProUGUI>().text = "Opret barn";
            childrenButtons[j].overrideUIAction = true;
            childrenButtons[j].customUIAction = "Opret_barn_" + j;
            SetupAddChildButton(childrenButtons[j], areaPopup);
        }

        // Child i is drawn on button i, so the player must not have more children than there are
        // buttons. Default-created children are skipped but still use up their index: with
        // children [default, real], button 0 stays an add button and button 1 shows the real
        // child.
        for (int i = 0; i < children.Length; i++)
        {
            if (children[i].profileData.isDefaultCreated)
                continue;

            childrenButtons[i].gameObject.SetActive(true);
            // The avatar value indexes the sprite array for the child's gender; a gender other
            // than Boy or Girl keeps the default add-child sprite.
            if (children[i].profileData.gender == Gender.Boy)
            {
                childrenButtons[i]
                    .GetComponent<Image>().sprite =
                        childAvatarLookup.editBoyAvatarSprites[children[i].profileData.avatar];
            }
            else if (children[i].profileData.gender == Gender.Girl)
            {
                childrenButtons[i]
                    .GetComponent<Image>().sprite =
                        childAvatarLookup.editGirlAvatarSprites[children[i].profileData.avatar];
            }
            
            childrenButtons[i].GetComponentInChildren<TextMeshProUGUI>().text = children[i].profileData.name;
            childrenButtons[i].overrideUIAction = true;
            // For example, a uiAction of "Child" and a name of "A" gives the custom action
            // "Child_A".
            childrenButtons[i].customUIAction = childrenButtons[i].uiAction + "_" + children[i].profileData.name;

            childrenButtons[i].onClick.RemoveListener(OnAddChildClicked);

            // Overwrites the add-child action stored under this button's uiAction, which is why
            // the reset pass has to run before this one.
            SetupEditChildButton(childrenButtons[i], areaPopup, i);
        }
    }

    public void SetupAddChildButton(PopupButton popupButton, ParentAreaPopup controller)
    {
        controller.availableActions[popupButton.uiAction] =
            (o) => OnAddChildClicked();
    }

    public void SetupEditChildButton(PopupButton popupButton, ParentAreaPopup controller, int childIndex)
    {
        var children = AccountService.Player.childs;
        // The lambda captures the array fetched here rather than re-reading it at click time. A
        // click made after the children change but before UpdateChildren runs again still indexes
        // the old array.
        controller.availableActions[popupButton.uiAction] =
            (o) => OnEditChild(children[childIndex], childIndex);
    }

    private void OnAddChildClicked()
    {
        // Only logged-in players can add a child; everyone else gets the login message popup
        // instead.
        if (PlayerUtility.IsLoggedIn)
        {
            PopupMediator.OpenPopup("AddChildFlowPopup", new AddChildFlowPopup.AddChildFlowVO()
            {
                behaviour = AddChildFlowPopup.AddChildFlowVO.Behaviour.Add,
                AddChildFlowPopupClosed = OnAddChildFlowClosed
            });
        }
        else
        {
            PopupMediator.OpenPopup("LoginMessagePopup", null);
        }
    }

    private void OnEditChild(Child child, int index)
    {
        childIndexForEdit = index;
        PopupMediator.OpenPopup("AddChildFlowPopup", new AddChildFlowPopup.AddChildFlowVO()
        {
            behaviour = AddChildFlowPopup.AddChildFlowVO.Behaviour.Edit,
            AddChildFlowPopupClosed = OnAddChildFlowClosed,
            childForEdit = child
        });
    }

    private void OnAddChildFlowClosed()
    {
        UpdateChildren();
    }


    private void OnVouchershopClicked()
    {
        PopupMediator.OpenPopup("WebViewPopup", WebViewPopupVO.VoucherShopUrl());
    }

    private void OnAccountClicked()
    {
        PopupMediator.OpenPopup("WebViewPopup", WebViewPopupVO.MyAccountUrl());
    }

    private void OnLoginClicked()
    {
        var popup = SignupPopupUtility.Create(authenticationMethod: null, modifyUIBecauseOfSafety: null, 
            onSignupAction:onSignupPopupClosed);
        popup.Open();
    }

    private void onSignupPopupClosed(AuthenticationMethod authenticationMethod)
    {
            // Update UI
            UpdateUI();
            UpdateChildren();
    }


    private void OnLogoutClicked()
    {
        // The success flag is never read, so the flow reset and the WorldMap reload happen
        // whenever the logout call completes.
        BackendAdapter.Instance.LogOut(success =>
        {
            ApplicationFlowManager.Instance
                .ResetFlow(); //always reset the flow, so we can then start flow on the next frame - this is how teh initial login works as well.
            // BeginFlow is passed as the load callback, so the flow restarts only once the
            // WorldMap scene has loaded.
            LoadManager.Instance.GetScene("WorldMap", 
                ApplicationFlowManager.Instance.BeginFlow);
        });
    }


    #region NotificationCallbacks

    private void OnSignUpFlowClosed(object payload)
    {
        // Update UI
        UpdateUI();
        UpdateChildren();
    }

    #endregion
}
