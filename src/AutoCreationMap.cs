/*
 * Holds public serialized references to a map, a replacement map and ten prefab arrays, plus a
 * ten-value enum of short codes; it runs no code of its own.
 */
using UnityEngine;

public class AutoCreationMap : MonoBehaviour {

	public GameObject Map;
	public GameObject NewMap;
	public GameObject[] Buildings;
	public GameObject[] Walls;
	public GameObject[] Floor;
	public GameObject[] HideSmallObjects;
	public GameObject[] HideBigObjects;
	public GameObject[] Lamps;
	public GameObject[] Tires;
	public GameObject[] Terrain;
	public GameObject[] SkyCraper;
	public GameObject[] Trees;

	public enum typeOfObjects
	{
		BLD, WLL, FLR, HSO, HBO, LMP, TIR, TRR, SKY, TRE
	}
}
