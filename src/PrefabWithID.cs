/*
 * Asset-menu ScriptableObject pairing a string id with a prefab GameObject.
 */
using UnityEngine;

[CreateAssetMenu(menuName="PrefabWithID")]
public class PrefabWithID : ScriptableObject
{
	public string id;
	public GameObject prefab;
}
