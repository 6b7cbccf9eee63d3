/*
 * Shows only the monster preview that matches the shop item now centred. It listens to the
 * centring script's onCenter event while enabled and stops listening when disabled. Each time a
 * different item index is centred, it waits 0.3 seconds, hides every entry of monster, and then
 * shows the entry at that index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterPreviewManager : MonoBehaviour {
    public GameObject[] monster;
    public UICenterOnChild shopCenterScript;
    int oldItemIndex;

    void OnEnable() {
        // Starting at -1 makes the first centred item count as a change, unless that item's index
        // is also -1.
        oldItemIndex = -1;
        shopCenterScript.onCenter += HandlerOnShopItemCenter;
    }

    void OnDisable() {
        shopCenterScript.onCenter -= HandlerOnShopItemCenter;
    }

    void Start() {

    }

    /// <summary>
    /// Repeat events for the item already shown are ignored, so the preview is not reloaded while
    /// that same item stays centred.
    /// </summary>
    void HandlerOnShopItemCenter(GameObject target) {
        ShopItemManager shopScript = target.GetComponent<ShopItemManager>();
        int itemIndex = shopScript.itemIndex;
        if (oldItemIndex != itemIndex) {
            oldItemIndex = itemIndex;
            StopCoroutine("delayLoadItem");
            StartCoroutine(delayLoadItem(itemIndex));
        }
    }

    IEnumerator delayLoadItem(int monster_id) {
        yield return new WaitForSeconds(0.3f);
        foreach (GameObject monsterObj in monster) {
            monsterObj.SetActive(false);
        }
        // monster_id must be a valid index into monster, so each shop item's itemIndex has to line
        // up with the order of that array.
        monster[monster_id].SetActive(true);
    }
}
