/*
 * Shows the tower base that matches the current theme and exposes its starting block through
 * static properties. Awake stores the instance and applies the theme, so the static members work
 * only after a TowerBase has awoken; a later SelectedItem from the shop switches the base. Every
 * switch asks the camera to move to the starting block's height.
 */
using RalneLia.TowerBuildingGame;
using RalneLia.TowerBuildingGame.Decoration;
using MidaVel.Plugin.Backend;
using UnityEngine;

public class TowerBase : MonoBehaviour
{
    [Header("Bases")]
    [SerializeField] private GameObject defaultHouse;
    [SerializeField] private GameObject castleBase;
    [SerializeField] private GameObject woodBase;
    [SerializeField] private GameObject pinkBase;
    
    [Header("Starting blocks")]
    [SerializeField] private BuildingBlock defaultHouseStartingBlock;
    [SerializeField] private BuildingBlock castleStartingBlock;
    [SerializeField] private BuildingBlock woodStartingBlock;
    [SerializeField] private BuildingBlock pinkStartingBlock;

    private static TowerBase privateInstance;
    
    private BuildingBlock currentStartingBlock;
    public static BuildingBlock Block => privateInstance.currentStartingBlock;
    /// <summary>
    /// Block, bounds and position all come from the starting block of the active theme.
    /// </summary>
    public static Bounds Bounds => privateInstance.currentStartingBlock.GetBounds();
    public static Vector3 Position => privateInstance.currentStartingBlock.transform.position;

    private void OnEnable()
    {
        Notifications.Instance.Register("SelectedItem", shopItemSelected);
    }

    private void OnDisable()
    {
        Notifications.Instance.Unregister("SelectedItem", shopItemSelected);
    }

    private void Awake()
    {
        privateInstance = this;
        SetBase(DecorationController.Instance.CurrentTheme);
    }
    
    
    private void shopItemSelected(object payload)
    {
        // The payload is cast directly, so SelectedItem is expected to carry a
        // TowerBuildingShopItemData.
        var cpData = (TowerBuildingShopItemData) payload;
        var theme = cpData.Theme;
       SetBase(theme);
    }
    /// <summary>
    /// All bases are hidden first so that at most one is shown; a theme without a branch leaves
    /// every base hidden and keeps the previous starting block.
    /// </summary>
    private void SetBase(Themes theme)
    {
        defaultHouse.SetActive(false);
        castleBase.SetActive(false);
        woodBase.SetActive(false);
        pinkBase.SetActive(false);

        if (theme == Themes.DefaultTower)
        {
            defaultHouse.SetActive(true);
            currentStartingBlock = defaultHouseStartingBlock;
        }
        else if (theme == Themes.WoodTower)
        {
            woodBase.SetActive(true);
            currentStartingBlock = woodStartingBlock;
        }
        else if (theme == Themes.CastleTower)
        {
            castleBase.SetActive(true);
            currentStartingBlock = castleStartingBlock;
        }
        else if (theme == Themes.PinkHouse)
        {
            pinkBase.SetActive(true);
            currentStartingBlock = pinkStartingBlock;
        }
        
        

       Notifications.Instance.Dispatch("move camera to position", currentStartingBlock.transform.position.y);
    }

}
