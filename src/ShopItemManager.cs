using UnityEngine;

/// <summary>
/// One item of the shop list; itemIndex picks its monster model in CharacterPreviewManager.
/// </summary>
public class ShopItemManager : MonoBehaviour {
    public int itemIndex;
}
