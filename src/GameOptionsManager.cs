/*
 * Loads saved graphics, shadow, sound and control choices from PlayerPrefs in Start and applies
 * them to the scene, then saves each new choice when a UI callback fires. In the main menu, Start
 * sets the quality level and audio volume and syncs the toggles. Elsewhere it only sets the main
 * light's shadows. The control choice is stored as its display string, so the popup's item text
 * must match the three constants exactly.
 */
using UnityEngine;

public class GameOptionsManager : MonoBehaviour
{
	// control types
	private const string controlType1 = "Touch Control";
	private const string controlType2 = "Left Button Control";
	private const string controlType3 = "Right Button Control";

	public bool isMainMenu = false;
	private int isGraphicSettingHigh;
	private int isShadowOn;
	private int isSoundOn;

	public UIToggle graphicsToggle;
	public UIToggle shadowToggle;
	public UIToggle soundToggle;
	public UIPopupList gameControlsPopup;

	public Light mainLight;
	public RoadCrossing.RCGGameController gameControl;

	private string graphicPrefKey = "_mrGraphicPref";
	private string shadowPrefKey = "_mrShadowPref";
	private string soundPrefKey = "_mrSoundPref";
	private string controlsPrefKey = "_mrControlsPref";
	
	private void Start ()
	{
		// Defaults apply only when a key has never been saved: graphics low (0), shadows on (1),
		// sound on (1) and touch control.
		isGraphicSettingHigh = PlayerPrefs.GetInt(graphicPrefKey, 0);
		isShadowOn = PlayerPrefs.GetInt(shadowPrefKey, 1);
		isSoundOn = PlayerPrefs.GetInt(soundPrefKey, 1);
		string controls = PlayerPrefs.GetString(controlsPrefKey, controlType1);

		if (isMainMenu) {
			if (isGraphicSettingHigh == 1) {
				QualitySettings.SetQualityLevel (6, true);
				if (graphicsToggle != null)
					graphicsToggle.value = true;
			} else {
				QualitySettings.SetQualityLevel (3, true);
				if (graphicsToggle != null)
					graphicsToggle.value = false;
			}
			if (isSoundOn == 1) {
				AudioListener.volume = 1f;
				if (soundToggle != null)
					soundToggle.value = true;
			} else {
				AudioListener.volume = 0f;
				if (soundToggle != null)
					soundToggle.value = false;
			}
			if (isShadowOn == 1) {
				if (shadowToggle != null)
					shadowToggle.value = true;
			} else {
				if (shadowToggle != null)
					shadowToggle.value = false;
			}
		} else if (mainLight != null) {
			// Outside the main menu the saved shadow flag drives the light, while the shadow
			// callback only saves it, so a change appears when a non-menu Start next runs.
			if (isShadowOn == 1)
				mainLight.shadows = LightShadows.Hard;
			else
				mainLight.shadows = LightShadows.None;
		}

		if (gameControlsPopup != null)
			gameControlsPopup.value = controls;

		if (gameControl != null) {
			// A stored string that matches no case leaves the controller's swipe flag and button
			// groups as they are.
			switch (controls) {
			case controlType1:
				gameControl.swipeControls = true;
				gameControl.leftControlsGroup.gameObject.SetActive (false);
				gameControl.rightControlsGroup.gameObject.SetActive (false);
				break;
			case controlType2:
				gameControl.swipeControls = false;
				gameControl.leftControlsGroup.gameObject.SetActive (true);
				gameControl.rightControlsGroup.gameObject.SetActive (false);
				break;
			case controlType3:
				gameControl.swipeControls = false;
				gameControl.leftControlsGroup.gameObject.SetActive (false);
				gameControl.rightControlsGroup.gameObject.SetActive (true);
				break;
			}
		}
	}

	public void SetGraphicToggle ()
	{
		// UIToggle.current is the toggle raising this callback, so this method must be wired as a
		// toggle's change handler.
		bool graphicOn = UIToggle.current.value;

		// Acts only when the toggle differs from the stored flag, so repeated events with the same
		// value neither rewrite the pref nor reset the quality level.
		if (graphicOn && (isGraphicSettingHigh != 1)) {
			isGraphicSettingHigh = 1;
			PlayerPrefs.SetInt (graphicPrefKey, isGraphicSettingHigh);

			if (isGraphicSettingHigh == 1)
				QualitySettings.SetQualityLevel (6, true);
			else
				QualitySettings.SetQualityLevel (3, true);

		} else if (!graphicOn && (isGraphicSettingHigh == 1)) {
			isGraphicSettingHigh = 0;
			PlayerPrefs.SetInt(graphicPrefKey, isGraphicSettingHigh);

			if (isGraphicSettingHigh == 1)
				QualitySettings.SetQualityLevel (6, true);
			else
				QualitySettings.SetQualityLevel (3, true);
		}

	}

	public void SetShadowToggle ()
	{
		bool shadowOn = UIToggle.current.value;
		isShadowOn = shadowOn ? 1 : 0;
		PlayerPrefs.SetInt(shadowPrefKey, isShadowOn);
	}

	public void SetSoundToggle ()
	{
		bool soundOn = UIToggle.current.value;
		isSoundOn = soundOn ? 1 : 0;
		PlayerPrefs.SetInt(soundPrefKey, isSoundOn);

		// AudioListener.volume is global, so sound turns fully on or off at once.
		AudioListener.volume = soundOn ? 1f : 0f;
	}

	public void SetGameControls ()
	{
		// A popup value outside the three constants is not saved, so the previous choice is kept.
		switch (UIPopupList.current.value) {
		case controlType1:
			PlayerPrefs.SetString (controlsPrefKey, controlType1);
			break;
		case controlType2:
			PlayerPrefs.SetString(controlsPrefKey, controlType2);
			break;
		case controlType3:
			PlayerPrefs.SetString(controlsPrefKey, controlType3);
			break;
		}
	}
}
