/*
 * Per-game configuration asset holding display text, music, shop settings, and bun and key
 * generator data. Shop data is loaded from Resources by path only when LoadMiniGameDependencies is
 * called, and released by UnloadMiniGameDependencies. MiniGameController calls the first before
 * loading a game's scene and the second when a load screen begins.
 */
using UnityEngine;
using MidaVel.Plugin.Backend;

[CreateAssetMenu(menuName = "Minigames/Game Identity")]
public class MiniGameIdentity : ScriptableObject
{
    [Header("Game Info")]
    public string Name;
    public string Description;

    [ConstStringPicker(typeof(SoundNames.Music))]
    public string MusicName;
    
    public bool hasCustomShop;
    
    [ConstStringPicker(typeof(PopupNames))]
    public string shopPopupName;
    
    /// <summary>
    /// The asset's own name serves as the save key, so renaming the asset changes where play
    /// records are looked up.
    /// </summary>
    public string SaveDataName => name;
    
    private IngameShopData _shopData;
    [SerializeField]
    private string shopDataPath;

    public IngameShopData ShopData => _shopData;

	[SerializeField]
	private BunGeneratorData _bunData;
	
	[SerializeField]
	private KeyGeneratorData _keyData;

    public void LoadMiniGameDependencies()
    {
        // Loads only once, and skips loading when no path is set, so ShopData stays null in that
        // case.
        if (_shopData == null && !string.IsNullOrEmpty(shopDataPath))
            _shopData = Resources.Load<IngameShopData>(shopDataPath);
    }

    public void UnloadMiniGameDependencies()
    {
        if (_shopData != null)
        {
            Resources.UnloadAsset(_shopData);
            _shopData = null;
        }
    }

    public BunGeneratorData BunData
	{
		get => _bunData;
		set => _bunData = value;
	}
    
    public KeyGeneratorData KeyData
    {
	    get
	    {
		    // A missing asset is replaced by a default instance with the default curve, and it is
		    // cached so later reads return the same object.
		    if (_keyData == null)
		    {
			    Debug.Log("Key data was not found. Creating default bun data.");
			    _keyData = ScriptableObject.CreateInstance<KeyGeneratorData>();
		    }

		    return _keyData;
	    }
	    set => _keyData = value;
    }

	public bool IsGameType<T>() where T : MiniGameIdentity
	{
		// This is an exact type comparison, so a subclass of T does not match.
		return this.GetType() == typeof(T);
	}

	public int SelectedGameMode { get; set; }

	public MiniGameMode gameMode;
}
