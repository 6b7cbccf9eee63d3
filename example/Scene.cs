/*
 * Builds the objects of a level and its main menu and wires their fields, leaving them for Start
 * to bring to life. The GameController object carries the controls, the in-game options and the
 * coin pool. Menu carries the main-menu options whose widgets call its setters, the cloud save
 * panel and the Play Games manager, and Shop carries the centring list, its items and the preview.
 * Start snapshots the active objects and sends each lifecycle message to all of them before the
 * next, so every Awake runs before any OnEnable.
 */
using System.Collections.Generic;
using System.Linq;
using RoadCrossing;
using RoadCrossing.Types;
using UnityEngine;

/// <summary>
/// The scene as Unity would load it: the project's components on their objects, wired as in the
/// editor. Start sends the engine's lifecycle messages.
/// </summary>
public class Scene {
    public readonly GameObject gameController = new GameObject("GameController") { tag = "GameController" };
    public readonly RCGGameController controls;
    public readonly GameOptionsManager gameOptions;
    public readonly GenericObjectPooling pool;
    /// <summary>
    /// The template is itself a live, active object and gets lifecycle messages, but Coins leaves
    /// it out because its name lacks "(Clone)".
    /// </summary>
    public readonly GameObject coin = new GameObject("Coin");

    public readonly GameObject menu = new GameObject("Menu");
    public readonly GameOptionsManager menuOptions;
    public readonly CloudSaveManager cloud;

    public readonly UICenterOnChild shopList;
    public readonly GameObject[] shopItems;
    public readonly CharacterPreviewManager preview;

    public readonly Collider player;
    public readonly GameObject rock = new GameObject("Rock");
    public readonly GameObject deathFog = new GameObject("DeathFog");
    public readonly GameObject lane = new GameObject("Lane");
    public readonly Collider laneDestroyer;

    public Scene() {
        gameController.AddComponent<AudioSource>();
        controls = gameController.AddComponent<RCGGameController>();
        controls.leftControlsGroup = new GameObject("LeftControls").transform;
        controls.rightControlsGroup = new GameObject("RightControls").transform;
        gameOptions = gameController.AddComponent<GameOptionsManager>();
        gameOptions.mainLight = new GameObject("Sun").AddComponent<Light>();
        gameOptions.gameControl = controls;
        coin.AddComponent<Collider>();
        pool = gameController.AddComponent<GenericObjectPooling>();
        pool.objectToPool = new List<GameObject> { coin };
        pool.pooledAmount = new[] { 2 };

        // This is a second GameOptionsManager, separate from gameOptions, and the toggles and
        // popup belong to this main-menu one.
        menuOptions = menu.AddComponent<GameOptionsManager>();
        menuOptions.isMainMenu = true;
        menuOptions.graphicsToggle = menu.AddComponent<UIToggle>();
        // A new value makes the toggle current and then calls the setter, while setting the same
        // value calls nothing.
        menuOptions.graphicsToggle.onChange += menuOptions.SetGraphicToggle;
        menuOptions.shadowToggle = menu.AddComponent<UIToggle>();
        menuOptions.shadowToggle.onChange += menuOptions.SetShadowToggle;
        menuOptions.soundToggle = menu.AddComponent<UIToggle>();
        menuOptions.soundToggle.onChange += menuOptions.SetSoundToggle;
        menuOptions.gameControlsPopup = menu.AddComponent<UIPopupList>();
        menuOptions.gameControlsPopup.onChange += menuOptions.SetGameControls;

        string[] monsters = { "robot", "ghost", "dragon" };
        cloud = menu.AddComponent<CloudSaveManager>();
        cloud.cloudSaveGO = new GameObject("SavePanel");
        // The panel starts inactive, so its children Confirm and Cancel are inactive in the
        // hierarchy although their activeSelf is true, and Start skips all three.
        cloud.cloudSaveGO.SetActive(false);
        cloud.savingPromptLabel = cloud.cloudSaveGO.AddComponent<UILabel>();
        cloud.messageLabel = cloud.cloudSaveGO.AddComponent<UILabel>();
        cloud.confirmBtn = new GameObject("Confirm");
        cloud.confirmBtn.transform.parent = cloud.cloudSaveGO.transform;
        cloud.cancelBtn = new GameObject("Cancel");
        cloud.cancelBtn.transform.parent = cloud.cloudSaveGO.transform;
        // This runs parallel to monsterNames: index 0 pairs "CS_Monster_robot" with "robot".
        cloud.monsterPrefs = monsters.Select(m => "CS_Monster_" + m).ToArray();
        cloud.monsterNames = monsters;
        menu.AddComponent<AltaliaGPGManager>();

        GameObject shop = new GameObject("Shop");
        shopList = shop.AddComponent<UICenterOnChild>();
        shopItems = Enumerable.Range(0, monsters.Length).Select(i => new GameObject("Item " + i)).ToArray();
        for (int i = 0; i < shopItems.Length; i++) {
            shopItems[i].transform.parent = shop.transform;
            // itemIndex i matches monster i, since the items and the preview models are built in
            // order from the same array.
            shopItems[i].AddComponent<ShopItemManager>().itemIndex = i;
        }
        preview = shop.AddComponent<CharacterPreviewManager>();
        preview.shopCenterScript = shopList;
        preview.monster = monsters.Select(m => new GameObject("Monster " + m)).ToArray();

        player = new GameObject("Player") { tag = "Player" }.AddComponent<Collider>();

        RCGBlock rockBlock = rock.AddComponent<RCGBlock>();
        rockBlock.touchFunctions = new TouchFunction[0];
        rockBlock.removeAfterTouches = 2;
        rock.AddComponent<Animation>();
        rockBlock.hitAnimation = new AnimationClip { name = "RockHit" };
        rockBlock.soundHit = new AudioClip { name = "rock-hit" };
        // The death effect is a live object named RockDebris, and its copies carry the "(Clone)"
        // suffix that Show looks for.
        rockBlock.deathEffect = new GameObject("RockDebris").transform;
        rock.transform.position = new Vector3(2, 0, 5);
        deathFog.AddComponent<RCGBlock>().touchFunctions = new TouchFunction[0];
        laneDestroyer = new GameObject("LaneDestroyer") { tag = "LaneDestroyer" }.AddComponent<Collider>();
        // Lane owns the destroyer as a child, and Program reports whether Lane still exists.
        laneDestroyer.transform.parent = lane.transform;
    }

    public void Start() {
        // The snapshot keeps objects that a handler creates from receiving this round of messages.
        List<GameObject> active = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (string message in new[] { "Awake", "OnEnable", "Start" }) {
            active.ForEach(o => o.SendMessage(message));
        }
    }

    /// <summary>The pool's coins, prebuilt first.</summary>
    public List<GameObject> Coins => Engine.Objects.Where(o => o.name == "Coin(Clone)").ToList();
}
