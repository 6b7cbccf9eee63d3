// The host's part: builds the scene, sends the engine's lifecycle messages, then turns each line of
// standard input into the player's action, ending each frame as the engine would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RoadCrossing;
using UnityEngine;

// Building the scene creates and registers every object, and Start then delivers Awake, OnEnable
// and Start, so components are set up before the first input line is read.
Scene scene = new Scene();
scene.Start();
Dictionary<string, UIToggle> toggles = new Dictionary<string, UIToggle> {
    ["graphics"] = scene.menuOptions.graphicsToggle,
    ["shadow"] = scene.menuOptions.shadowToggle,
    ["sound"] = scene.menuOptions.soundToggle,
};

string line;
// Reading stops at the end of input or at a line that is "quit" once trimmed, and the quit
// messages below run in both cases.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
    // Splitting at the first space only keeps the rest whole: "toggle shadow on" gives action
    // "toggle" and arg "shadow on".
    string[] words = line.Trim().Split(' ', 2);
    string arg = words.Length > 1 ? words[1] : string.Empty;
    if (!Act(words[0], arg)) {
        Console.WriteLine("unknown action: " + line);
    }
}
// Only objects active in the hierarchy get OnApplicationQuit, and the ToList snapshot lets a
// handler create or remove objects without breaking the loop.
foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy).ToList()) {
    o.SendMessage("OnApplicationQuit");
}
Console.WriteLine("played time stored: " + PlayerPrefs.GetInt("CS_Game_TotalTimePlayed"));

// Each recognised action ends exactly one frame through EndFrame, and a false result ends none.
// Seconds stays 0 except for "wait", so other actions end a frame without moving the clock.
bool Act(string action, string arg) {
    string[] args = arg.Split(' ');
    float seconds = 0f;
    switch (action) {
        // The guard needs exactly two words, a known toggle name and "on" or "off", and anything
        // else falls to default. Assigning the value a toggle already holds calls no handler.
        case "toggle" when args.Length == 2 && toggles.ContainsKey(args[0]) && (args[1] == "on" || args[1] == "off"):
            toggles[args[0]].value = args[1] == "on";
            break;
        case "controls" when arg != string.Empty:
            scene.menuOptions.gameControlsPopup.value = arg;
            break;
        // Valid indexes run from 0 to shopItems.Length - 1, which is 0 to 2 with three monsters,
        // so "center 3" or "center x" falls to default.
        case "center" when int.TryParse(arg, out int item) && item >= 0 && item < scene.shopItems.Length:
            scene.shopList.CenterOn(scene.shopItems[item].transform);
            break;
        case "save":
            scene.cloud.SaveToCloud();
            break;
        case "load":
            scene.cloud.LoadSaveFromCloud();
            break;
        case "confirm":
            scene.cloud.ConfirmLoad();
            break;
        case "spawn":
            GameObject coin = scene.pool.GetPooledObject(scene.coin);
            if (coin != null) {
                coin.SetActive(true);
            }
            // Coins lists clones in creation order, so a coin that is the second clone made prints
            // "coin 2 of" followed by the clone count.
            Console.WriteLine(coin == null ? "no coin" : $"coin {scene.Coins.IndexOf(coin) + 1} of {scene.Coins.Count} spawned");
            break;
        // This matches the first object of that name that carries an RCGBlock and passes the
        // player's collider as what entered it. A name with no such block falls to default.
        case "hit" when Engine.Objects.FirstOrDefault(o => o.name == arg && o.GetComponent<RCGBlock>()) is GameObject block:
            block.SendMessage("OnTriggerEnter", scene.player);
            break;
        case "fog":
            // Every active coin's collider, and the lane destroyer while it still exists, is fed
            // to the death fog in turn. A destroyed collider tests false.
            List<Collider> passed = scene.Coins.Where(c => c.activeInHierarchy).Select(c => c.GetComponent<Collider>()).ToList();
            if (scene.laneDestroyer) {
                passed.Add(scene.laneDestroyer);
            }
            passed.ForEach(c => scene.deathFog.SendMessage("OnTriggerEnter", c));
            break;
        // Invariant culture makes "0.5" parse in any locale, and negative or unparsable values
        // fall to default. The body is empty because the time passes in EndFrame below.
        case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0:
            break;
        case "show":
            Show();
            break;
        default:
            return false;
    }
    Engine.EndFrame(seconds);
    return true;
}

void Show() {
    string[] keys = { "_mrGraphicPref", "_mrShadowPref", "_mrSoundPref", "_mrControlsPref", "Coins", "CS_Game_HighScore",
        "CS_Game_HighDistance", "CS_Game_TotalTimePlayed", "CS_video_ad_has_played" };
    Console.WriteLine("prefs: " + string.Join(", ", keys.Concat(scene.cloud.monsterPrefs).Select(k => k + "=" + PlayerPrefs.GetString(k, "-"))));
    Console.WriteLine($"quality {QualitySettings.GetQualityLevel()}, volume {AudioListener.volume}, light shadows {scene.gameOptions.mainLight.shadows}");
    Console.WriteLine($"toggles: {string.Join(", ", toggles.Select(t => t.Key + (t.Value.value ? " on" : " off")))}; controls popup '{scene.menuOptions.gameControlsPopup.value}'");
    RCGGameController controls = scene.controls;
    Console.WriteLine($"controls: swipe {(controls.swipeControls ? "on" : "off")}, left buttons {OnOff(controls.leftControlsGroup.gameObject)}, right buttons {OnOff(controls.rightControlsGroup.gameObject)}");
    CloudSaveManager cloud = scene.cloud;
    Console.WriteLine($"save panel {(cloud.cloudSaveGO.activeSelf ? "open" : "closed")}: '{cloud.savingPromptLabel.text}', message '{cloud.messageLabel.text.Replace("\n", " ")}', confirm {OnOff(cloud.confirmBtn)}, cancel {OnOff(cloud.cancelBtn)}");
    Console.WriteLine("shop preview: " + string.Join(", ", scene.preview.monster.Where(m => m.activeSelf).Select(m => m.name)));
    Console.WriteLine("pool: " + string.Join(", ", scene.Coins.Select(c => c.name + (c.activeSelf ? " active" : " inactive"))));
    // A destroyed rock tests false through Object's bool conversion, so that is checked before its
    // Animation is read.
    string rock = !scene.rock ? "Rock destroyed" : scene.rock.GetComponent<Animation>().IsPlaying("RockHit") ? "Rock playing RockHit" : "Rock";
    IEnumerable<string> debris = Engine.Objects.Where(o => o.name == "RockDebris(Clone)").Select(o => ", " + o.name + " at " + o.transform.position);
    Console.WriteLine($"blocks: {rock}{string.Concat(debris)}, DeathFog; lane {(scene.lane ? "present" : "gone")}");
}

static string OnOff(GameObject o) => o.activeSelf ? "on" : "off";
