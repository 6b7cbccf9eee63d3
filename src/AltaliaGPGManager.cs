using System;
using UnityEngine;

using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;

/// <summary>
/// Activates the Play Games platform and opens its saved-game picker for the other scripts.
/// </summary>
public class AltaliaGPGManager : MonoBehaviour {
    public static AltaliaGPGManager Instance;

    void Awake() {
        Instance = this;
        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Shows up to 5 saves to pick from; creating and deleting a save are not offered.
    /// </summary>
    public void ShowSavedGamesUI(string title, Action<SelectUIStatus, ISavedGameMetadata> callback) {
        PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI(title, 5, false, false, callback);
    }
}
