/*
 * Saves player progress from PlayerPrefs to a Google Play Games saved game as UTF-16 JSON, and can
 * load it back. Saving goes SaveToCloud, then saveGameOpenedFileCheck, then saveGameOpened: it
 * reads the existing cloud file, adds its stored play time to the local unsaved seconds, and
 * commits a new snapshot. Loading lets the player pick a save and reads it into _playerData. It
 * then shows a summary with confirm and cancel buttons, and ConfirmLoad copies that data into
 * PlayerPrefs. Play time is counted in whole seconds and kept locally under playerTotalTimePlayed
 * until a save succeeds. Every outcome updates the shared prompt panel, which delaySavePromptClose
 * later hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System;
using Newtonsoft.Json;
using System.Text;

public class CloudSaveManager : MonoBehaviour {
    /// <summary>
    /// Holds the data last read from the cloud. Both the save path and the load path set it, and
    /// ConfirmLoad applies it.
    /// </summary>
    private PlayerDataModel _playerData;

    public GameObject cloudSaveGO;

    public GameObject savingPrompt;
    public UILabel savingPromptLabel;

    public UILabel messageLabel;

    public GameObject saveUIStatusGO;

    public GameObject confirmBtn;
    public GameObject cancelBtn;
    public UIButton saveBtn;
    public UIButton loadBtn;

    /// <summary>
    /// These PlayerPrefs keys are read when a snapshot is built and written back by ConfirmLoad.
    /// </summary>
    public string coinsPlayerPrefs = "Coins";
    public string coinsPlayerHighScore = "CS_Game_HighScore";
    public string distancePlayerHighScore = "CS_Game_HighDistance";
    public string playerTotalTimePlayed = "CS_Game_TotalTimePlayed";
    private string cloudSaveFileName = "sw_save_file";

    /// <summary>
    /// These two arrays run in parallel: monsterNames[i] is the label shown for the unlock flag
    /// stored under monsterPrefs[i].
    /// </summary>
    public string[] monsterPrefs;
    public string[] monsterNames;

    /// <summary>
    /// Total play time in seconds. It is cast to int both when stored in PlayerPrefs and when put
    /// in the payload.
    /// </summary>
    private long TotalPlayedTime;

    private string prefVIdeoAdHasPlayed = "CS_video_ad_has_played";

    void Start() {


    }

    /// <summary>
    /// At quit, the seconds of this session are added to the local total. For example, a stored
    /// value of 120 plus a session of 79.2 s (rounded up to 80) gives 200.
    /// </summary>
    void OnApplicationQuit(){
        int currenttimePlayed = Mathf.CeilToInt(Time.realtimeSinceStartup);

        TotalPlayedTime = PlayerPrefs.GetInt(playerTotalTimePlayed, 0);
        TotalPlayedTime = TotalPlayedTime + currenttimePlayed;

        // Deleting this key clears the ad flag, so it starts unset on the next launch.
        PlayerPrefs.DeleteKey(prefVIdeoAdHasPlayed);
        PlayerPrefs.SetInt(playerTotalTimePlayed, (int)TotalPlayedTime);
    }

    /// <summary>
    /// Returns the given seconds plus this session's seconds rounded up. For example, 100 plus 42.3
    /// s gives 143.
    /// </summary>
    public long getLatestPlayTime(int timePlayed) {
        int currenttimePlayed = Mathf.CeilToInt(Time.realtimeSinceStartup);

        return timePlayed + currenttimePlayed;
    }

    public void SaveToCloud() {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // The save picker shows up to 5 saves, offers creating a new one and offers no delete.
        // Whichever entry is chosen, the file opened is cloudSaveFileName.
        savedGameClient.ShowSelectSavedGameUI("Save Game Progress", 5, true, false, (status, game) => {
            if (status == SelectUIStatus.SavedGameSelected) {
                cloudSaveGO.SetActive(true);
                savingPromptLabel.text = "saving...";

                messageLabel.text = string.Empty;

                cancelBtn.SetActive(false);
                confirmBtn.SetActive(false);

                ISavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
                // UseLongestPlaytime keeps whichever conflicting version has the longer played
                // time. That is why each commit stores the total play time in its metadata.
                savedGame.OpenWithAutomaticConflictResolution(
                    cloudSaveFileName,
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime,
                    saveGameOpenedFileCheck);
            }
        });
    }

    /// <summary>
    /// The existing cloud file is read before writing so that its stored play time can be added to
    /// the local seconds not yet saved.
    /// </summary>
    private void saveGameOpenedFileCheck(SavedGameRequestStatus openStatus, ISavedGameMetadata game) {
        if (openStatus == SavedGameRequestStatus.Success) {

            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(game,
                (readStatus, data) => {
                    if(readStatus == SavedGameRequestStatus.Success){

                        // Decoding as Encoding.Unicode (UTF-16) matches the encoding
                        // saveGameOpened uses when it writes the file.
                        string jsonText = System.Text.Encoding.Unicode.GetString(data);
                        _playerData =  JsonConvert.DeserializeObject<PlayerDataModel>(jsonText);
                        if (_playerData != null) {
                            // New total is the cloud total plus unsaved local seconds, e.g. 500 +
                            // 80 = 580. With no local key, none are unsaved yet: quit adds the session.
                            saveGameOpened(openStatus, game, _playerData.totalGameTime + PlayerPrefs.GetInt(playerTotalTimePlayed, 0));
                        } else {
                            // When the file holds no data, such as a freshly created save, only
                            // the local unsaved seconds become the total.
                            saveGameOpened(openStatus, game, PlayerPrefs.GetInt(playerTotalTimePlayed, 0));
                        }
                    } else {
                        savingPromptLabel.text = "game saving failed!";
                        messageLabel.text = string.Empty;

                        cancelBtn.SetActive(false);
                        confirmBtn.SetActive(false);

                        // The close timer is stopped and restarted by name, so the panel closes
                        // one second after the latest message.
                        StopCoroutine("delaySavePromptClose");
                        StartCoroutine("delaySavePromptClose");
                    }

                }
            );
        } else {
            savingPromptLabel.text = "game saving failed!";
            messageLabel.text = string.Empty;

            cancelBtn.SetActive(false);
            confirmBtn.SetActive(false);

            StopCoroutine("delaySavePromptClose");
            StartCoroutine("delaySavePromptClose");
        }
    }

    /// <summary>
    /// Builds the snapshot from PlayerPrefs, records timePlayed as both totalGameTime and the
    /// metadata played time, and commits it to the opened file.
    /// </summary>
    private void saveGameOpened(SavedGameRequestStatus openStatus, ISavedGameMetadata game, int timePlayed) {
        if (openStatus == SavedGameRequestStatus.Success) {

            TotalPlayedTime = timePlayed;

            PlayerDataModel playerData = new PlayerDataModel();
            playerData.totalCoins = PlayerPrefs.GetInt(coinsPlayerPrefs, 0);
            playerData.highScoreCoins = PlayerPrefs.GetInt(coinsPlayerHighScore, 0);
            playerData.highScoreDistance = PlayerPrefs.GetInt(distancePlayerHighScore, 0);
            playerData.totalGameTime = (int)TotalPlayedTime;
            
            // Gives one unlock flag per entry of monsterPrefs, and a missing pref counts as 0.
            playerData.unlockedMonsters = new int[monsterPrefs.Length ];
            for (int i = 0; i < monsterPrefs.Length; i ++) {
                playerData.unlockedMonsters[i] = PlayerPrefs.GetInt(monsterPrefs[i], 0);
            }

            string jsonText = JsonConvert.SerializeObject(playerData);
            
            Debug.Log(jsonText);

            string description = "Modified data at: " + System.DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
            // The metadata played time comes from the same seconds. For example, 580 becomes 9
            // minutes 40 seconds.
            TimeSpan ts = TimeSpan.FromSeconds(TotalPlayedTime);

            SavedGameMetadataUpdate.Builder builder;
            builder = new SavedGameMetadataUpdate.Builder();
            builder = builder.WithUpdatedPlayedTime(ts).WithUpdatedDescription(description);
            byte[] savedData = Encoding.Unicode.GetBytes(jsonText);

            SavedGameMetadataUpdate updatedMetadata = builder.Build();

            // This cast needs Play Games to be the active social platform. Otherwise it throws
            // InvalidCastException.
            UnityEngine.SocialPlatforms.ISocialPlatform social = UnityEngine.Social.Active;
            ((GooglePlayGames.PlayGamesPlatform)social).SavedGame.CommitUpdate(
                game, updatedMetadata, savedData,
                (status, savedGame) => {
                    if(status == SavedGameRequestStatus.Success){
                        savingPromptLabel.text = "game saved!";
                        // After a successful commit the seconds are stored in the cloud, so the
                        // local counter goes back to 0. After a failure it is kept and counted
                        // again on the next save.
                        PlayerPrefs.SetInt(playerTotalTimePlayed, 0);
                    } else {
                        savingPromptLabel.text = "game saving failed!";
                    }
                    messageLabel.text = string.Empty;
                    cancelBtn.SetActive(false);
                    confirmBtn.SetActive(false);

                    StopCoroutine("delaySavePromptClose");
                    StartCoroutine("delaySavePromptClose");
                }
            );


        } else {
            savingPromptLabel.text = "game saving failed!";
            messageLabel.text = string.Empty;

            cancelBtn.SetActive(false);
            confirmBtn.SetActive(false);

            StopCoroutine("delaySavePromptClose");
            StartCoroutine("delaySavePromptClose");
        }
    }

    /// <summary>
    /// Loading does not change PlayerPrefs. It only fills _playerData and asks for confirmation,
    /// and ConfirmLoad applies the data once the player confirms.
    /// </summary>
    public void LoadSaveFromCloud() {

        AltaliaGPGManager.Instance.ShowSavedGamesUI(
            "Select saved game",
            (status, game) => {
                if (status == SelectUIStatus.SavedGameSelected) {
                    StopCoroutine("delaySavePromptClose");
                    cloudSaveGO.SetActive(true);
                    savingPromptLabel.text = "loading save...";
                    messageLabel.text = string.Empty;
                    cancelBtn.SetActive(false);
                    confirmBtn.SetActive(false);

                   ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                    // Unlike saving, this opens the file the player actually picked.
                    savedGameClient.OpenWithAutomaticConflictResolution(
                        game.Filename,
                        DataSource.ReadCacheOrNetwork,
                        ConflictResolutionStrategy.UseLongestPlaytime,
                        (openStatus, openedGame) => {
                            if (openStatus == SavedGameRequestStatus.Success) {
                                savedGameClient.ReadBinaryData(
                                openedGame,
                                (gamestatus, data) => {
                                    if (gamestatus == SavedGameRequestStatus.Success) {

                                        string jsonText = System.Text.Encoding.Unicode.GetString(data);
                                        _playerData = JsonConvert.DeserializeObject<PlayerDataModel>(jsonText);
                                        if (_playerData == null) {
                                            // An empty file deserialises to null: nothing to load.
                                            messageLabel.text = "save file is empty";
                                            cancelBtn.SetActive(true);
                                            confirmBtn.SetActive(false);
                                            return;
                                        }

                                        string messageDetails = "load save file?\n\n";
                                        messageDetails += "coins: " + _playerData.totalCoins + "\n\n";
                                        messageDetails += "unlocked:\n";
                                        // Trooper is always listed as unlocked. It has no entry in
                                        // monsterPrefs.
                                        messageDetails += "-trooper\n";
                                        // An unlock flag counts only when it equals 1. The loop
                                        // needs unlockedMonsters and monsterNames to have at least
                                        // as many entries as monsterPrefs.
                                        for (int i = 0; i < monsterPrefs.Length; i++) {
                                            if (_playerData.unlockedMonsters[i] == 1) {
                                                messageDetails += "-" + monsterNames[i] + "\n";
                                            }
                                        }

                                        messageLabel.text = messageDetails;
                                        
                                        savingPromptLabel.text = "confirm load?";
                                        
                                        cancelBtn.SetActive(true);
                                        confirmBtn.SetActive(true);
                                        
                                        cloudSaveGO.SetActive(transform);
                                    } else {
                                        // On a read failure the raw status is shown and only
                                        // cancel is offered, so nothing can be confirmed.
                                        messageLabel.text = "gamestatus\n" + gamestatus.ToString();
                                        cancelBtn.SetActive(true);
                                        confirmBtn.SetActive(false);

                                        cloudSaveGO.SetActive(transform);
                                    }
                                }
                            );
                            } else {
                                messageLabel.text = "openStatus\n" + openStatus.ToString();
                                cancelBtn.SetActive(true);
                                confirmBtn.SetActive(false);

                                cloudSaveGO.SetActive(transform);
                            }
                        }
                    );
                }
            }
        );
    }

    /// <summary>
    /// Does nothing unless a load has filled _playerData. This loop runs over the loaded array, so
    /// monsterPrefs must have at least that many entries.
    /// </summary>
    public void ConfirmLoad() {
        if (_playerData != null) {

            PlayerPrefs.SetInt(coinsPlayerPrefs, _playerData.totalCoins);
            PlayerPrefs.SetInt(coinsPlayerHighScore, _playerData.highScoreCoins);
            PlayerPrefs.SetInt(distancePlayerHighScore, _playerData.highScoreDistance);
            // The loaded total is already in the cloud, so no local seconds are left unsaved.
            PlayerPrefs.SetInt(playerTotalTimePlayed, 0);

            for (int i = 0; i < _playerData.unlockedMonsters.Length; i++) {
                PlayerPrefs.SetInt(monsterPrefs[i], _playerData.unlockedMonsters[i]);
            }
        }
    }

    /// <summary>
    /// After one second the prompt text is cleared and the whole cloud save panel is hidden.
    /// </summary>
    IEnumerator delaySavePromptClose() {
        yield return new WaitForSeconds(1f);
        savingPromptLabel.text = string.Empty;
        cloudSaveGO.SetActive(false);
    }
}
