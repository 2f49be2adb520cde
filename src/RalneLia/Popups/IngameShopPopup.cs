/*
 * Pregame shop listing a game's items on two shelves. Show stores the view object, dispatches Shop
 * Opened and runs any opened action. It then clears old item views, marks ownership and sorts the
 * entries, picks the selected entry and spawns one view per entry, in that order. Each step reads
 * the stored data, and spawning needs the selection. While enabled, the popup marks items owned as
 * BuyItem notifications arrive. Hiding dispatches Shop Closed and, for a pregame shop,
 * ShopClosedAfterPlayeClicked, which the game controller uses to move on to mode choice or play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVel.PopupMediator;
using MidaVel.Plugin.Backend;
using JalveRa.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RalneLia.Popups
{
    public class IngameShopPopup : Popup<IngameShopPopup.IngameShopPopupVO>
    {
        private const int ITEMS_PER_PAGE = 8;

        private const float ITEM_WIDTH = 500f;

        /// <summary>
        /// Evaluates to 500 * 8 / 2 = 2000.
        /// </summary>
        private const float CONTENT_WIDTH = 500f * ITEMS_PER_PAGE / 2f;

        [SerializeField]
        private IngameShopItemView shopItemPrefab;

        [SerializeField]
        private PopupButton playbutton;

        [SerializeField]
        private Image shelfBackground;

        [SerializeField]
        private Image shelfBottom;

        [SerializeField]
        private Image shelfTop;

        [SerializeField]
        private Transform layoutItemsContainerTop;

        [SerializeField]
        private Transform layoutItemsContainerBottom;

        private IngameShopPopupVO popupData;

        private float pageScrollWidth;

        private IngameShopItemData selectedPackage;

        void OnEnable()
        {
            availableActions [playbutton.uiAction] = (_) => {
                // The play button only closes the popup; the game moves on from OnHideComplete.
                OnCloseClick();
            };
            Notifications.Instance.Register("BuyItem", OnItemBought);
        }

        void OnDisable()
        {
            Notifications.Instance.Unregister("BuyItem", OnItemBought);
        }

        public struct IngameShopPopupVO
        {
            public bool IsPregame;

            public string currentGameName;

            public IngameShopData shopData;

            public Action ShopOpenedAction;
        }

        public override void Show(IngameShopPopupVO vo)
        {
            base.Show(vo);
            Notifications.Instance.Dispatch("Shop Opened");
            popupData = vo;
            if (vo.ShopOpenedAction != null)
            {
                vo.ShopOpenedAction();
            }
            DeleteAll();
            OrderItems();
            SetShopSelection();
            SpawnShopItems();
        }

        protected override void OnShowComplete()
        {
            base.OnShowComplete();


            Notifications.Instance.Dispatch("Updated widget counts", new BunsWidget {
                animateCount = false,
                getCount = () => AccountService.Child.buns
            });
        }

        protected override void OnHideComplete()
        {
            base.OnHideComplete();
            Notifications.Instance.Dispatch("Shop Closed");

            if (popupData.IsPregame)
            {
                Notifications.Instance.Dispatch("ShopClosedAfterPlayeClicked");
            }
        }

        private void OnItemBought(object payload)
        {
            var boughtDataItem = payload as IngameShopItemData;
            foreach (var data in popupData.shopData.data)
            {
                // Entries are matched by id rather than by reference.
                if (data.id == boughtDataItem.id)
                {
                    data.isOwned = true;
                }
            }
        }

        void DeleteAll()
        {
            // Children are copied to a list before each one is destroyed. Unity defers the
            // destruction itself to the end of the frame.
            layoutItemsContainerTop.Cast<Transform>().ToList().ForEach(o => Destroy(o.gameObject));
            layoutItemsContainerBottom.Cast<Transform>().ToList().ForEach(o => Destroy(o.gameObject));
        }

        void OrderItems()
        {
            string[] owned = AccountService.Child.boughtItems;
            IngameShopItemData[] dataEntries = popupData.shopData.data;
            foreach (IngameShopItemData dataEntry in dataEntries)
            {
                if (owned.Contains(dataEntry.id))
                {
                    dataEntry.isOwned = true;
                }
                else if (dataEntry.price == 0)
                {
                    dataEntry.isOwned = true;
                    Notifications.Instance.DispatchGameEvent(new BuyIngameItemEvent
                    {
                        childId = AccountService.Child.guid,
                        id = dataEntry.id,
                        price = dataEntry.price
                    });
                }
                else
                {
                    dataEntry.isOwned = false;
                }
            }
            // Owned entries come first, then entries by price ascending: owned A at 30, unowned B
            // at 10, owned C at 0 and unowned D at 5 sort to C, A, D, B.
            dataEntries = (from data in dataEntries
                           orderby data.isOwned descending, data.price
                           select data).ToArray();
            popupData.shopData.data = dataEntries;
        }

        protected virtual void SpawnShopItems()
        {
            IngameShopItemData[] dataToShow = popupData.shopData.data;

            var prefabParent = shopItemPrefab.transform.parent;

            for (int i = 0; i < dataToShow.Length; i++)
            {
                IngameShopItemView createdObj;
                // Indexes 0 to 3 go on the top shelf and the rest go on the bottom one.
                if (i < 4)
                {
                    createdObj = UnityEngine.Object.Instantiate(shopItemPrefab, layoutItemsContainerTop, false);
                }
                else
                {
                    createdObj = UnityEngine.Object.Instantiate(shopItemPrefab, layoutItemsContainerBottom, false);
                }

                createdObj.SetContent(dataToShow[i], availableActions);
                // This is a reference comparison with the entry chosen in SetShopSelection, and a
                // match also runs the entry's selected action.
                if (dataToShow[i] == selectedPackage)
                {
                    dataToShow[i].OnSelectedAction();
                    createdObj.Select();
                }
                else
                {
                    createdObj.Deselect();
                }
            }

            // The bottom shelf is switched on only when entries reach the second row.
            if (popupData.shopData.data.Length > 4)
            {
                shelfBottom.gameObject.SetActive(true);
            }
        }

        protected virtual void SetShopSelection()
        {
            IngameShopItemData[] dataEntries = popupData.shopData.data;
            // The saved choice for this game is used when it is among the entries. Otherwise the
            // first free entry in sorted order is chosen, or null when none is free, which leaves
            // every view deselected.
            Dictionary<string, string> selectedItems = AccountService.Child.selectedItems;
            string selectedItem = string.Empty;
            if (selectedItems.ContainsKey(popupData.currentGameName))
            {
                selectedItem = selectedItems[popupData.currentGameName];
            }

            if (dataEntries.Any(data => data.id == selectedItem))
            {
                selectedPackage = dataEntries.FirstOrDefault(item => item.id == selectedItem);
            }
            else
            {
                selectedPackage = dataEntries.FirstOrDefault(item => item.price == 0);
            }
        }
    }
}
