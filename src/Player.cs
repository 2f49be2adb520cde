/*
 * Serializable player data. Player adds children, IAP flags and purchased item ids to
 * CommonPlayer, and Child holds each child's progress and currencies. The events read and write
 * the childs array through the "childs" key, and AddChildEvent copies itemsBoughtThroughIAP into
 * each new child.
 */
using System.Collections.Generic;
using JalveRa;

[System.Serializable]
public class Player : CommonPlayer
{
	public bool userCompletedLoginFlow;
	public IAPPurchasses iapPurchasses = new IAPPurchasses();
	public Child[] childs = new Child[0];
	public string[] itemsBoughtThroughIAP = new string[0];
}

[System.Serializable]
public class Child
{
	public int gems = 0;
	public int keys;
	/// <summary>
	/// Each constructed Child gets a fresh random guid here, so it passes the events' empty-guid
	/// checks without being assigned one.
	/// </summary>
	public System.Guid guid = System.Guid.NewGuid();
	public ChildProfileData profileData = new ChildProfileData();
	/// <summary>
	/// CreateDefaultChildEvent treats this starting value of 1000, together with keys 0 and
	/// isDefaultCreated true, as the sign of an untouched default child.
	/// </summary>
	public int buns = 1000;
	public Dictionary<string, object> highscores = new Dictionary<string,object>();
	public Dictionary<string, string> selectedItems = new Dictionary<string, string>();
	public Dictionary<string, int> miniGamePlayCount = new Dictionary<string, int>();
	public Dictionary<string, int> bilkajagtenAttempts = new Dictionary<string, int>();
	public LevelPlayCount[] levelPlayCount = new LevelPlayCount[0];
	public string[] boughtItems = new string[0];
	public string[] readComics = new string[0];
	public string[] completedTutorials = new string[0];
	public bool hasSeenIntroVideo;
	public int guessedBilkajagtenForWeek = -1;
	public string lastPlayedGame = string.Empty;
	public bool receivedKeyLastGame;
	public int keysInCurrentSafe;
	public int safesOpened;
	public string towerSelectedCastle = string.Empty;
}

[System.Serializable]
public class ChildProfileData
{
	public int avatar = 0;
	public string name = string.Empty;
	public int gender = -1;
	public string birthdate = string.Empty;
	/// <summary>
	/// Starts true for every new profile; CreateDefaultChildEvent reads it when matching default
	/// children.
	/// </summary>
	public bool isDefaultCreated = true;
}

[System.Serializable]
public class IAPPurchasses
{
	public bool BuildPackTier1;
	public bool BuildPackTier2;
	public bool BuildPackTier3;
	public bool CakePackTier1;
	public bool CakePackTier2;
	public bool CakePackTier3;
	public bool CakePackTier4;
	public bool CakePackTier5;
	public bool CakePackTier6;
	public bool CakePackTier7;
	public bool DinnerPackTier1;
	public bool DinnerPackTier2;
	public bool DinnerPackTier3;
	public bool DinnerPackTier4;
	public bool DinnerPackTier5;
	public bool DinnerPackTier6;
	public bool DinnerPackTier7;
	public bool SortingPackTier1;
	public bool SortingPackTier2;
	public bool SortingPackTier3;
	public bool FlipPackTier1;
	public bool FlipPackTier2;
	public bool FlipPackTier3;
	public bool FlipPackTier4;
}
