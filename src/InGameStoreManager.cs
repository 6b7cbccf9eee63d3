/*
 * Exposes arrays of shop item transforms, labels, prices and pref keys.
 */
using UnityEngine;

public class InGameStoreManager : MonoBehaviour {

	public Transform[] shopItems;
	public string[] shopLabels;
	public int[] priceList;
	public string[] itemPrefs;

	// Use this for initialization
	void Start () {
	}
	 
}
