/*
 * Checks the cloud save flow end to end: progress is seeded into PlayerPrefs, the scene is
 * started, and each save is read back from a file in the test's own data folder. The tests cover
 * the saved fields, the prompt text and how long the panel stays up, how play time adds up across
 * saves, a failed write, load with confirm, empty or absent saves, and the session time added on
 * quit.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class CloudSaveTests : SceneTest {
    /// <summary>
    /// The file sits in the empty temp folder the base class makes per test, so no save exists
    /// until a test writes one.
    /// </summary>
    string SavePath => Path.Combine(dataDir, "sw_save_file.save");

    /// <summary>
    /// The bytes are UTF-16 little-endian (Encoding.Unicode) JSON, parsed afresh on each read so
    /// the latest save is seen.
    /// </summary>
    PlayerDataModel Saved => JsonConvert.DeserializeObject<PlayerDataModel>(Encoding.Unicode.GetString(File.ReadAllBytes(SavePath)));

    /// <summary>
    /// Prefs are set before scene.Start so the started scene begins with this progress.
    /// </summary>
    CloudSaveManager StartWithProgress() {
        PlayerPrefs.SetInt("Coins", 120);
        PlayerPrefs.SetInt("CS_Game_HighScore", 300);
        PlayerPrefs.SetInt("CS_Game_HighDistance", 75);
        PlayerPrefs.SetInt("CS_Monster_robot", 1);
        PlayerPrefs.SetInt("CS_Monster_dragon", 1);
        PlayerPrefs.SetInt("CS_Game_TotalTimePlayed", 30);
        scene.Start();
        return scene.cloud;
    }

    [Fact]
    public void SaveUploadsProgressAndClosesThePanel() {
        CloudSaveManager cloud = StartWithProgress();
        cloud.SaveToCloud();

        PlayerDataModel saved = Saved;
        Assert.Equal(new[] { 120, 300, 75, 30 }, new[] { saved.totalCoins, saved.highScoreCoins, saved.highScoreDistance, saved.totalGameTime });
        // Only the robot and dragon flags are seeded, so the middle slot is expected to stay 0.
        Assert.Equal(new[] { 1, 0, 1 }, saved.unlockedMonsters);
        Assert.Equal("game saved!", cloud.savingPromptLabel.text);
        // A successful save leaves 0 local seconds, since the 30 are now in the cloud total.
        Assert.Equal(0, PlayerPrefs.GetInt("CS_Game_TotalTimePlayed"));

        // Panel timing: it is still shown at 0.9 s and hidden once 1.0 s has passed.
        Engine.EndFrame(0.9f);
        Assert.True(cloud.cloudSaveGO.activeSelf);
        Engine.EndFrame(0.1f);
        Assert.False(cloud.cloudSaveGO.activeSelf);
    }

    [Fact]
    public void SaveAddsLocalSecondsToTheCloudTotal() {
        CloudSaveManager cloud = StartWithProgress();
        cloud.SaveToCloud();
        PlayerPrefs.SetInt("CS_Game_TotalTimePlayed", 20);
        cloud.SaveToCloud();

        // Worked total: 30 seconds from the first save plus 20 new local seconds gives 50.
        Assert.Equal(50, Saved.totalGameTime);
    }

    [Fact]
    public void FailedSaveKeepsLocalSeconds() {
        // A folder with the meta file's name makes that write fail, so the save reports failure.
        Directory.CreateDirectory(Path.Combine(dataDir, "sw_save_file.meta"));
        CloudSaveManager cloud = StartWithProgress();
        cloud.SaveToCloud();

        Assert.Equal("game saving failed!", cloud.savingPromptLabel.text);
        Assert.Equal(30, PlayerPrefs.GetInt("CS_Game_TotalTimePlayed"));
    }

    [Fact]
    public void LoadShowsTheSaveAndConfirmOverwrites() {
        CloudSaveManager cloud = StartWithProgress();
        cloud.SaveToCloud();
        // Local values are changed so that confirming visibly restores the saved ones.
        PlayerPrefs.SetInt("Coins", 5);
        PlayerPrefs.SetInt("CS_Monster_dragon", 0);
        cloud.LoadSaveFromCloud();

        Assert.Equal("confirm load?", cloud.savingPromptLabel.text);
        Assert.Contains("coins: 120", cloud.messageLabel.text);
        Assert.Contains("-robot\n-dragon\n", cloud.messageLabel.text);
        Assert.True(cloud.confirmBtn.activeSelf && cloud.cancelBtn.activeSelf && cloud.cloudSaveGO.activeSelf);
        // Loading only shows the save; prefs stay unchanged until ConfirmLoad.
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));

        cloud.ConfirmLoad();
        Assert.Equal(120, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("CS_Monster_dragon"));

        cloud.SaveToCloud();
        // Expected 30, not 60: the loaded total plus no new local seconds.
        Assert.Equal(30, Saved.totalGameTime);
    }

    [Fact]
    public void LoadOfAnEmptySaveOffersOnlyCancel() {
        File.WriteAllBytes(SavePath, new byte[0]);
        CloudSaveManager cloud = StartWithProgress();
        cloud.LoadSaveFromCloud();
        cloud.ConfirmLoad();

        // A zero-byte save offers only cancel, and confirming changes no prefs.
        Assert.True(cloud.cancelBtn.activeSelf && !cloud.confirmBtn.activeSelf);
        Assert.Equal(120, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void NothingLoadsWithoutASave() {
        CloudSaveManager cloud = StartWithProgress();
        cloud.LoadSaveFromCloud();
        cloud.ConfirmLoad();

        Assert.False(cloud.cloudSaveGO.activeSelf);
        Assert.Equal(120, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(30, PlayerPrefs.GetInt("CS_Game_TotalTimePlayed"));
    }

    [Fact]
    public void QuitAddsSessionSecondsRoundedUp() {
        PlayerPrefs.SetInt("CS_Game_TotalTimePlayed", 120);
        PlayerPrefs.SetInt("CS_video_ad_has_played", 1);
        scene.Start();
        Engine.EndFrame(45.2f);

        // Worked sum: 120 stored seconds plus 45.2 rounded up to 46 gives 166.
        Assert.Equal(166, scene.cloud.getLatestPlayTime(120));
        scene.menu.SendMessage("OnApplicationQuit");
        Assert.Equal(166, PlayerPrefs.GetInt("CS_Game_TotalTimePlayed"));
        // The -1 default comes back, so quitting removed the ad flag.
        Assert.Equal(-1, PlayerPrefs.GetInt("CS_video_ad_has_played", -1));
    }
}
