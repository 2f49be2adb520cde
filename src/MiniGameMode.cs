using System;

/// <summary>
/// The modes a mini game offers before it starts (none: it starts at once), each shown as an item
/// made from the prefab under the header.
/// </summary>
[Serializable]
public class MiniGameMode
{
	public int modes;
	public MiniGameModeItem prefab;
	public string Header;

	public bool HasModes => modes > 0;
}
