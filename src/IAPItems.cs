/*
 * Drives a shop panel that shows a connecting view, a failed view or the shop itself, depending on
 * whether the store purchaser has initialized. Start puts the panel into Connecting and waits for
 * the purchaser's callback, which moves it to Connected or FailedConnect. The first switch to
 * Connected clones title and row templates for every configured package and records each row in a
 * dictionary keyed by product type. Rows the player already owns, and products named by a
 * purchase-success notification, are marked bought: the buy button is swapped for a checkmark and
 * the row leaves the dictionary. Buy buttons are wired through the parent popup's action table to
 * a handler that checks connectivity and store readiness before buying.
 */
using MidaVel.Plugin.Backend;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using MidaVel.IAP;

public class IAPItems : MonoBehaviour
{
    /// <summary>
    /// NONE is the enum's default value, so currentState starts as NONE and the first
    /// SetState(Connecting) in Start always differs from it and refreshes the view.
    /// </summary>
    enum States
    {
        NONE,
        Connecting,
        Connected,
        FailedConnect
    }
    /// <summary>
    /// Maps each product to its row. It is created in SetupShopView and entries are removed once a
    /// row is marked purchased, so it holds only rows that can still be bought.
    /// </summary>
    Dictionary<PVIAPProducts.ProductType, IAPPackageContentUI> allIapItems;

    public GameObject shopGameObj;
    public GameObject connectingGameObj;
    public GameObject failedConnectGameObj;
    public GameObject packageTitleTemplate;
    public GameObject packageContentTemplate;
    public PopupButton restoreButton;

    /// <summary>
    /// Each entry becomes one title and one group of rows; a product type may appear only once
    /// across all entries, because Initialize adds rows with Dictionary.Add.
    /// </summary>
    public List<IAPPackageDataObject> IAPPackages;

    /// <summary>
    /// Set by SetupShopView so that entering Connected again does not rebuild the rows.
    /// </summary>
    private bool isSetup = false;
    private States currentState;
    private ParentAreaPopup areaPopup;

    /// <summary>
    /// Registration is paired with the unregistration in OnDisable, so a disabled panel gets no
    /// purchase or restore callbacks.
    /// </summary>
    private void OnEnable()
    {
        Notifications.Instance.Register("PurchaseProductSucces", OnPurchaseSuccess);
        Notifications.Instance.Register("PurchasesRestored", OnPurchaseRestored);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("PurchaseProductSucces", OnPurchaseSuccess);
        Notifications.Instance.Unregister("PurchasesRestored", OnPurchaseRestored);
    }

    // Use this for initialization
    void Start()
    {
        // Stored before NotifyOnInitialize is called, because Initialize passes it to
        // SetupBuyButton when the connection succeeds.
        areaPopup = GetComponentInParent<ParentAreaPopup>();

        restoreButton.gameObject.SetActive(false);

        // Disable all children initially.
        if (packageContentTemplate.transform.childCount > 0)
        {
            // The clones made in Initialize copy these children inactive, so the prototype row
            // inside each cloned group stays hidden and only its explicit copies are shown.
            for (int i = 0; i < packageContentTemplate.transform.childCount; i++)
            {
                packageContentTemplate.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        SetState(States.Connecting);
        // The result arrives in OnIapInitialized, which picks Connected or FailedConnect.
        UnityIAPPurchaser.Instance.NotifyOnInitialize(OnIapInitialized);
    }

    void OnIapInitialized(bool success)
    {
        if (success)
        {
            SetState(States.Connected);
        }
        else
        {
            SetState(States.FailedConnect);
        }
    }

    private void OnRestorePurchase()
    {
        Notifications.Instance.Dispatch("RestorePurchases", null);
    }

    void OnPurchaseRestored(object payload)
    {
        // The payload is ignored; every restore notification opens the same popup.
        PopupUtility.OpenPopup("IAPRestoredSuccessPopup", null);
    }

    void SetState(States newState)
    {
        // Returning early on an unchanged state keeps UpdateViewState from running again for no
        // change.
        if (currentState == newState)
        {
            return;
        }

        currentState = newState;
        UpdateViewState();
    }

    void UpdateViewState()
    {
        // Hiding all three views first leaves exactly one visible for the three real states, and
        // none for NONE.
        shopGameObj.SetActive(false);
        connectingGameObj.SetActive(false);
        failedConnectGameObj.SetActive(false);

        if (currentState == States.Connected)
        {
            shopGameObj.SetActive(true);

            if (!isSetup)
            {
                SetupShopView();
            }
        }
        else if (currentState == States.Connecting)
        {
            connectingGameObj.SetActive(true);
        }
        else if (currentState == States.FailedConnect)
        {
            failedConnectGameObj.SetActive(true);
        }
    }

    public void SetupShopView()
    {
        // A fresh dictionary is needed before Initialize, which fills it.
        allIapItems = new Dictionary<PVIAPProducts.ProductType, IAPPackageContentUI>();
        Initialize();

        isSetup = true;

        // Each ownership flag marks the matching row as bought. Tiers with no row are skipped
        // inside RemoveProductFromScrollView, but each call still starts a layout rebuild.
        var player = BackendAdapter.Instance.GetPlayer();
        if (player.iapPurchasses.BuildPackTier1)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.BuildPackTier1);
        }

        if (player.iapPurchasses.BuildPackTier2)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.BuildPackTier2);
        }

        if (player.iapPurchasses.BuildPackTier3)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.BuildPackTier3);
        }

        if (player.iapPurchasses.CakePackTier1)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier1);
        }

        if (player.iapPurchasses.CakePackTier2)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier2);
        }

        if (player.iapPurchasses.CakePackTier3)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier3);
        }

        if (player.iapPurchasses.CakePackTier4)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier4);
        }

        if (player.iapPurchasses.CakePackTier5)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier5);
        }

        if (player.iapPurchasses.CakePackTier6)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier6);
        }

        if (player.iapPurchasses.CakePackTier7)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.CakePackTier7);
        }

        if (player.iapPurchasses.DinnerPackTier1)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier1);
        }

        if (player.iapPurchasses.DinnerPackTier2)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier2);
        }

        if (player.iapPurchasses.DinnerPackTier3)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier3);
        }

        if (player.iapPurchasses.DinnerPackTier4)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier4);
        }

        if (player.iapPurchasses.DinnerPackTier5)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier5);
        }

        if (player.iapPurchasses.DinnerPackTier6)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier6);
        }

        if (player.iapPurchasses.DinnerPackTier7)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.DinnerPackTier7);
        }

        if (player.iapPurchasses.FlipPackTier1)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.FlipPackTier1);
        }

        if (player.iapPurchasses.FlipPackTier2)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.FlipPackTier2);
        }

        if (player.iapPurchasses.FlipPackTier3)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.FlipPackTier3);
        }

        if (player.iapPurchasses.FlipPackTier4)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.FlipPackTier4);
        }

        if (player.iapPurchasses.SortingPackTier1)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.SortingPackTier1);
        }

        if (player.iapPurchasses.SortingPackTier2)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.SortingPackTier2);
        }

        if (player.iapPurchasses.SortingPackTier3)
        {
            RemoveProductFromScrollView(PVIAPProducts.ProductType.SortingPackTier3);
        }

        // Moves the restore button to the end of its parent's child list, after any groups cloned
        // there.
        restoreButton.transform.SetAsLastSibling();
    }

    IEnumerator RebuildLayout()
    {
        yield return null;

        // Force a rebuild.
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        if (scrollRect == null)
        {
            Debug.LogError("cant find scroll rect");
            yield break;
        }

        scrollRect.verticalNormalizedPosition = 1f;
        LayoutRebuilder.MarkLayoutForRebuild(scrollRect.content);
    }

    void Awake()
    {
        // Awake runs before Start, so both templates are already inactive when they are cloned.
        // Each clone is then activated explicitly.
        packageTitleTemplate.SetActive(false);
        packageContentTemplate.SetActive(false);
    }

    IEnumerable<PVIAPProducts.ProductType> MakePacksProductList()
    {
        var player = BackendAdapter.Instance.GetPlayer();

        // Packs
        yield return PVIAPProducts.ProductType.BuildPackTier1;
        yield return PVIAPProducts.ProductType.BuildPackTier2;
        yield return PVIAPProducts.ProductType.BuildPackTier3;

        yield return PVIAPProducts.ProductType.CakePackTier1;
        yield return PVIAPProducts.ProductType.CakePackTier2;
        yield return PVIAPProducts.ProductType.CakePackTier3;
        yield return PVIAPProducts.ProductType.CakePackTier4;
        yield return PVIAPProducts.ProductType.CakePackTier5;
        yield return PVIAPProducts.ProductType.CakePackTier6;
        yield return PVIAPProducts.ProductType.CakePackTier7;

        yield return PVIAPProducts.ProductType.DinnerPackTier1;
        yield return PVIAPProducts.ProductType.DinnerPackTier2;
        yield return PVIAPProducts.ProductType.DinnerPackTier3;
        yield return PVIAPProducts.ProductType.DinnerPackTier4;
        yield return PVIAPProducts.ProductType.DinnerPackTier5;
        yield return PVIAPProducts.ProductType.DinnerPackTier6;
        yield return PVIAPProducts.ProductType.DinnerPackTier7;

        yield return PVIAPProducts.ProductType.SortingPackTier1;
        yield return PVIAPProducts.ProductType.SortingPackTier2;
        yield return PVIAPProducts.ProductType.SortingPackTier3;

        yield return PVIAPProducts.ProductType.FlipPackTier1;
        yield return PVIAPProducts.ProductType.FlipPackTier2;
        yield return PVIAPProducts.ProductType.FlipPackTier3;
        yield return PVIAPProducts.ProductType.FlipPackTier4;
    }

    /// <summary>
    /// For each package, clones the title template and the content template next to the originals.
    /// It then copies the group's prototype row once per package item, fills the copy in and
    /// registers it in allIapItems.
    /// </summary>
    void Initialize()
    {
        // Initialize IAP Scroll View
        for (int i = 0; i < IAPPackages.Count; ++i)
        {
            IAPPackageDataObject.Package package = IAPPackages[i].package;
            GameObject packageTitleObj = Instantiate(packageTitleTemplate, packageTitleTemplate.transform.parent);
            packageTitleObj.name = package.packageTitleText + "_Title";
            packageTitleObj.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = package.packageTitleText;
            packageTitleObj.SetActive(true);

            GameObject packageParent = Instantiate(packageContentTemplate, packageContentTemplate.transform.parent);
            packageParent.name = package.packageTitleText;
            for (int j = 0; j < package.packageItems.Count; ++j)
            {
                // GetComponentInChildren with true also finds inactive objects, so the hidden
                // prototype row in the new group is used as the source. Each copy is parented to
                // the group.
                IAPPackageContentUI packageItemHolder = Instantiate(packageParent.GetComponentInChildren<IAPPackageContentUI>(true), packageParent.transform);
                SetupBuyButton(packageItemHolder.buyButton, areaPopup, package.packageItems[j].productType);

                packageItemHolder.packageNameTxt.text = package.packageItems[j].packageNameText;
                packageItemHolder.name = package.packageItems[j].packageNameText;
                // A '$' in the data marks a line break, so "A$B" is shown as two lines.
                packageItemHolder.packageDescriptionTxt.text = package.packageItems[j].packageDescription.Replace('$', '\n');
                // Reads the localized price from the store; this runs only from the Connected
                // state, after initialization succeeded.
                packageItemHolder.packagePriceTxt.text = UnityIAPPurchaser.Instance.GetProduct(PVIAPProducts.IdFromType(package.packageItems[j].productType)).metadata.localizedPriceString;

                packageItemHolder.packageSpriteRenderer.sprite = package.packageItems[j].packageImage;

                // Reference to main title object.
                packageItemHolder.packageMainTitle = packageTitleObj;

                // Turn active at last.
                packageItemHolder.gameObject.SetActive(true);

                // Add throws ArgumentException if the same product type occurs twice across
                // packages.
                allIapItems.Add(package.packageItems[j].productType, packageItemHolder);
            }

            packageParent.SetActive(true);
        }
    }

    /// <summary>
    /// Routes the button's click to OnScrollItemClicked through the controller's action table. The
    /// uiAction key is read only after both override fields are set.
    /// </summary>
    public void SetupBuyButton(PopupButton popupButton, ParentAreaPopup controller, PVIAPProducts.ProductType product)
    {
        popupButton.overrideUIAction = true;
        // For example, CakePackTier3 gives the action name "buy.CakePackTier3".
        popupButton.customUIAction = "buy." + product;

        // The lambda captures this call's product parameter, so each button buys its own product.
        controller.availableActions[popupButton.uiAction] = (o) =>
        {
            OnScrollItemClicked(product);
        };
    }

    public void OnScrollItemClicked(PVIAPProducts.ProductType product)
    {
        // With no network, a message popup is shown and nothing is bought.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            DradetoMessagePopup.ShowMessagePopup("Forbindelse til internettet mislykkedes", null, null);
            Debug.LogWarning("cant buy no internet");
        }
        else
        {
            // If the network is up but the store has not initialized, a different popup is shown
            // and the purchase is not attempted.
            if (!UnityIAPPurchaser.Instance.IsInitialized())
            {
                DradetoMessagePopup.ShowMessagePopup("Forbindelse til butikken mislykkedes. Kontroller din internetforbindelse", null, null);
                Debug.LogWarning("cant buy not initialized");
                return;
            }

            UnityIAPPurchaser.Instance.BuyProduct(product);
        }
    }

    void OnPurchaseSuccess(object payload)
    {
        // The payload must be a boxed ProductType; any other object makes this unboxing cast throw
        // InvalidCastException.
        PVIAPProducts.ProductType product = (PVIAPProducts.ProductType)payload;

        RemoveProductFromScrollView(product);
    }

    /// <summary>
    /// Keeps the row visible: it hides the buy graphic, disables the button and shows the
    /// checkmark. It needs allIapItems, which exists only after SetupShopView has run.
    /// </summary>
    void RemoveProductFromScrollView(PVIAPProducts.ProductType type)
    {
        IAPPackageContentUI item;
        if (allIapItems.TryGetValue(type, out item))
        {
            // Removing the entry means a second call for the same product finds nothing and
            // changes no UI.
            allIapItems.Remove(type);

            item.buyButtonGraphic.gameObject.SetActive(false);
            item.buyButton.interactable = false;
            item.checkMark.gameObject.SetActive(true);
        }

        // Starts a rebuild even when the product had no row.
        StartCoroutine(UpdateUI());
    }

    IEnumerator UpdateUI()
    {
        // Waiting until the end of the frame lets the toggled objects take effect before the shop
        // layout is recomputed.
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(shopGameObj.GetComponent<RectTransform>());
    }

    IEnumerator RemoveHeader(Transform packageParent, GameObject header)
    {
        yield return new WaitForEndOfFrame();
        if (packageParent.childCount == 1)
        {
            Destroy(header);
            Destroy(packageParent.gameObject);
        }
    }
}
