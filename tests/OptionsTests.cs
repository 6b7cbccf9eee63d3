/*
 * Checks how saved options are applied and how menu changes are stored. Graphics on means quality
 * level 6 and off means 3; sound off means volume 0; the shadows pref sets the main light; the
 * controls name chooses swipe or the left or right button group. With the menu object inactive,
 * only shadows are applied.
 */
using UnityEngine;
using Xunit;

public class OptionsTests : SceneTest {
    [Fact]
    public void StartAppliesSavedOptions() {
        PlayerPrefs.SetInt("_mrGraphicPref", 1);
        PlayerPrefs.SetInt("_mrShadowPref", 0);
        PlayerPrefs.SetInt("_mrSoundPref", 0);
        PlayerPrefs.SetString("_mrControlsPref", "Left Button Control");
        scene.Start();

        // Graphics pref 1 gives quality level 6.
        Assert.Equal(6, QualitySettings.GetQualityLevel());
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(LightShadows.None, scene.gameOptions.mainLight.shadows);
        Assert.True(scene.menuOptions.graphicsToggle.value);
        Assert.False(scene.menuOptions.shadowToggle.value);
        Assert.False(scene.menuOptions.soundToggle.value);
        Assert.Equal("Left Button Control", scene.menuOptions.gameControlsPopup.value);
        // Left buttons: swipe is off and only the left group is shown.
        Assert.False(scene.controls.swipeControls);
        Assert.True(scene.controls.leftControlsGroup.gameObject.activeSelf);
        Assert.False(scene.controls.rightControlsGroup.gameObject.activeSelf);
    }

    [Fact]
    public void GameSceneAppliesOnlyShadows() {
        PlayerPrefs.SetInt("_mrGraphicPref", 1);
        PlayerPrefs.SetInt("_mrSoundPref", 0);
        // An inactive menu models the game scene, where the graphics and sound prefs are ignored.
        scene.menu.SetActive(false);
        scene.Start();

        // Quality stays at its default 0 and volume at 1, though the prefs say otherwise.
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(LightShadows.Hard, scene.gameOptions.mainLight.shadows);
    }

    [Theory]
    [InlineData("Touch Control", true, false, false)]
    [InlineData("Right Button Control", false, false, true)]
    [InlineData("Nothing", true, true, true)]
    public void SavedControlsSetTheController(string controls, bool swipe, bool left, bool right) {
        PlayerPrefs.SetString("_mrControlsPref", controls);
        scene.Start();

        Assert.Equal(swipe, scene.controls.swipeControls);
        Assert.Equal(left, scene.controls.leftControlsGroup.gameObject.activeSelf);
        Assert.Equal(right, scene.controls.rightControlsGroup.gameObject.activeSelf);
    }

    [Fact]
    public void TogglesSaveAndApply() {
        scene.Start();
        scene.menuOptions.graphicsToggle.value = true;
        scene.menuOptions.soundToggle.value = false;
        scene.menuOptions.shadowToggle.value = false;

        Assert.Equal(6, QualitySettings.GetQualityLevel());
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("_mrGraphicPref"));
        Assert.Equal(0, PlayerPrefs.GetInt("_mrSoundPref"));
        Assert.Equal(0, PlayerPrefs.GetInt("_mrShadowPref"));
        Assert.Equal(LightShadows.Hard, scene.gameOptions.mainLight.shadows);

        scene.menuOptions.graphicsToggle.value = false;
        // Turning graphics off gives level 3 and saves 0.
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(0, PlayerPrefs.GetInt("_mrGraphicPref"));
    }

    [Fact]
    public void RepeatedGraphicsEventDoesNotReapply() {
        scene.Start();
        scene.menuOptions.graphicsToggle.value = true;
        // The level is moved by hand so a second apply would be visible.
        QualitySettings.SetQualityLevel(1, true);

        // Sets the static current toggle, as a real toggle event would, before the handler runs
        // again.
        UIToggle.current = scene.menuOptions.graphicsToggle;
        scene.menuOptions.SetGraphicToggle();

        // Level 1 remains: an event that repeats the same toggle value does not apply quality
        // again.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void ControlsChoiceSavesOnlyKnownNames() {
        scene.Start();
        scene.menuOptions.gameControlsPopup.value = "Right Button Control";
        Assert.Equal("Right Button Control", PlayerPrefs.GetString("_mrControlsPref"));

        scene.menuOptions.gameControlsPopup.value = "Nothing";
        // An unknown name is not saved, so the previous choice stays.
        Assert.Equal("Right Button Control", PlayerPrefs.GetString("_mrControlsPref"));
    }
}
