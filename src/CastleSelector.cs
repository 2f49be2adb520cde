/*
 * Builds one CastleItem for each castle the current child has bought and lets the child choose
 * which one is selected. Awake filters castleShopIds by the child's boughtItems, so items follow
 * castleShopIds order and castlesBought and castles share indexes. With several castles, each gets
 * a click handler that moves the highlight and dispatches an UpdateCastleSelectionEvent. A single
 * castle is shown selected with no handler, and its selection is dispatched at once; with none,
 * nothing is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalneLia.ApplicationFlow.States;
using I2.Loc;
using MidaVel.Interface;
using MidaVel.Plugin.Backend;
using MidaVel.PopupMediator;
using UnityEngine;
using UnityEngine.UI;

public class CastleSelector : UIView
{
    [SerializeField] private string[] castleShopIds;
    [SerializeField] private GameObject castlePrefab;
    [SerializeField] private IngameShopData towerShopData;
    private string selectedCastle;

    private List<string> castlesBought = new List<string>();
    private List<CastleItem> castles = new List<CastleItem>();

    public override void Awake()
    {
        base.Awake();

        foreach (var castle in castleShopIds)
        {
            if (AccountService.Child.boughtItems.Contains(castle))
            {
                castlesBought.Add(castle);
            }
        }

        if (castlesBought.Count > 1)
        {
            for (int i = 0; i < castlesBought.Count; i++)
            {
                Debug.Log("Castle bought: " + castlesBought[i]);
                CastleItem newCastle = Instantiate(castlePrefab, transform, false).GetComponent<CastleItem>();
                var image = newCastle.GetComponent<Image>();
                PopupButton button = image.GetComponent<PopupButton>();
                castles.Add(newCastle);

                button.overrideUIAction = true;
                button.customUIAction += i.ToString();
                var tempIndex = i;
                // tempIndex copies i because the lambda would otherwise capture the shared loop
                // variable and see its final value, castlesBought.Count, on every click.
                button.onClick.AddListener(() => { CastleClicked(tempIndex); });

                // First throws if a bought id has no entry in towerShopData, so every id in
                // castleShopIds needs matching shop data.
                image.sprite = towerShopData.data.First(item => item.id == castlesBought[i]).sprite;
                newCastle.SetSelected(false);

                // If the stored selection matches no bought castle, every item stays deselected.
                if (AccountService.Child.towerSelectedCastle == castlesBought[i])
                {
                    newCastle.SetSelected(true);
                }
            }
        }
        else if (castlesBought.Count == 1)
        {
            
        Debug.Log("Castle bought: " + castlesBought[0]);
        CastleItem newCastle = Instantiate(castlePrefab, transform, false).GetComponent<CastleItem>();
        var image = newCastle.GetComponent<Image>();
        castles.Add(newCastle);
        
        image.sprite = towerShopData.data.First(item => item.id == castlesBought[0]).sprite;
        newCastle.SetSelected(true);
        
        // tell backend check
        Notifications.Instance.DispatchGameEvent(new UpdateCastleSelectionEvent
        {
            childId = AccountService.Child.guid, 
            selectedCastle = castlesBought[0]
        });
        }
    }

    private void SelectCastle(int castleIndex)
    {
        for (int i = 0; i < castles.Count; i++)
        {
            // An index outside the list deselects every item.
            if (i == castleIndex)
                castles[i].SetSelected(true);
            else
                castles[i].SetSelected(false);
        }
    }

    private void CastleClicked(int castleIndex)
    {
        Debug.Log("Clicked castle: " + castleIndex);
        SelectCastle(castleIndex);
        
        Notifications.Instance.DispatchGameEvent(new UpdateCastleSelectionEvent
        {
            childId = AccountService.Child.guid, 
            selectedCastle = castlesBought[castleIndex]
        });
    }
}
