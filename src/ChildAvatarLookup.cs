/*
 * ScriptableObject asset, creatable from the asset menu, holding boy and girl avatar sprite lists
 * plus a separate pair of lists for editing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName="ChildAvatarLookup")]
public class ChildAvatarLookup : ScriptableObject
{
	public List<Sprite> boyAvatarSprites;
	public List<Sprite> girlAvatarSprites;

	public List<Sprite> editBoyAvatarSprites;
	public List<Sprite> editGirlAvatarSprites;
}
