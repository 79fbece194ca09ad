// The "Game" level, built in code as the Unity scene would hold it: every object the game's
// scripts expect, with its wiring and values. The monster prefabs are blank placeholders.
using System;
using System.Linq;
using System.Reflection;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valrolix.InAppPurchase;

public static class GameScene {

    /// <summary>
    /// Builds the whole level in one call: services and settings first, then the monster prefabs,
    /// the camera, the world objects and last the interface tree, whose widgets are wired straight
    /// into Interface's fields.
    /// </summary>
    public static void Build(string level) {
        new GameObject("EventSystem", typeof(EventSystem));
        // Created only when no PurchaseManager instance exists yet, so building the level again
        // does not add a second one.
        if (!PurchaseManager.Instance) {
            new GameObject("PurchaseManager", typeof(PurchaseManager));
        }
        // The shared managers sit together on one object; the variable is kept so the interface
        // can take its analytics component further down.
        GameObject services = new GameObject("Services", typeof(Loader), typeof(CatalogManager), typeof(GameAudio), typeof(SocialManager), typeof(GoogleAnalyticsV3));
        new GameObject("Settings", typeof(Settings), typeof(GestureRecognizer));
        // Registers prefabs under the same "Monsters/Meshes/" paths that Monster.UseMonsterMesh
        // loads, so this must happen before the monster's Start asks for its mesh.
        RegisterMonsterPrefabs();

        // The game camera with its shake, special effect and sky.
        GameObject cam = new GameObject("GameCamera", typeof(Camera), typeof(ShakeBehaviour), typeof(GameCamera), typeof(ActiveFX), typeof(Sky));
        Camera camera = cam.GetComponent<Camera>();
        // This colour is also the first key of the sky gradient below, so the gradient at time 0
        // matches the camera's starting background.
        camera.backgroundColor = new Color(0.55f, 0.8f, 1.0f);
        cam.GetComponent<GameCamera>().m_Camera = camera;
        // m_Camera is internal and set directly on the line above; m_ShakeBehaviour is private, so
        // it goes through the reflection helper Set.
        Set(cam.GetComponent<GameCamera>(), "m_ShakeBehaviour", cam.GetComponent<ShakeBehaviour>());
        // Two name/value pairs in one call: a new SpecialFX child as the effect, and "dragon" as
        // the only listed monster, so ActiveFX turns the effect on only while the saved "Monster"
        // pref is "dragon".
        Set(cam.GetComponent<ActiveFX>(), "m_Effect", Child(cam, new GameObject("SpecialFX")), "m_Monsters", new[] { "dragon" });
        Sky sky = cam.GetComponent<Sky>();
        sky.gameCamera = camera;
        sky.maxFloor = 100;
        sky.gradient = new Gradient { colorKeys = new[] { new GradientColorKey(camera.backgroundColor, 0), new GradientColorKey(new Color(0.05f, 0.05f, 0.2f), 1) } };

        // The building, and the monster beside it with its fist.
        GameObject building = new GameObject("Building", typeof(SphereCollider)) { layer = LayerMask.NameToLayer("Building") };
        building.GetComponent<SphereCollider>().radius = 1.5f;
        GameObject monster = new GameObject("Monster", typeof(Monster), typeof(Puncher), typeof(AudioSource));
        // -1.5 matches Monster's default m_SideOffset, so the monster starts where Swap(Side.Left)
        // would put it.
        monster.transform.localPosition = new Vector3(-1.5f, 0, 0);
        Puncher puncher = monster.GetComponent<Puncher>();
        puncher.m_Colliders = new[] { Child(monster, new GameObject("Fist", typeof(SphereCollider))).GetComponent<SphereCollider>() };
        // The mask holds just the building's layer bit: with the layer at index 8, for instance,
        // the value is 1 << 8 = 256, so the fist hits nothing on other layers.
        Set(puncher, "m_PunchMask", new LayerMask { value = 1 << building.layer }, "m_PunchSource", monster.GetComponent<AudioSource>());
        Set(monster.GetComponent<Monster>(), "m_Puncher", puncher);
        new GameObject("Sign", typeof(Rotator)).GetComponent<Rotator>().speed = 45;

        Interface ui = new GameObject("Interface", typeof(Interface)).GetComponent<Interface>();
        ui.m_UiCamera = new GameObject("UICamera", typeof(Camera), typeof(FilterDistorted)).GetComponent<Camera>();
        ui.m_GA = services.GetComponent<GoogleAnalyticsV3>();
        ui.m_notifications = Child(ui.gameObject, new GameObject("Notifications"));
        ui.m_notifications.SetActive(false);
        // The three level groups get a null parent, so Ui leaves them at the scene root; every
        // screen below hangs under one of them.
        ui.m_Level0 = Ui<CanvasGroup>(null, "Level0");
        ui.m_Level1 = Ui<CanvasGroup>(null, "Level1");
        ui.m_Level2 = Ui<CanvasGroup>(null, "Level2");
        Canvas dev = Ui<Canvas>(ui.m_Level2, "DevButtons");
        ui.m_DevButtons = new[] { Ui<Button>(dev, "GimmeDaMoney"), Ui<Button>(dev, "DeleteData"), Ui<Button>(dev, "GoToGameOver") };

        Canvas menu = ui.m_MainMenu = Ui<Canvas>(ui.m_Level0, "MainMenu");
        ui.m_LogoAnimator = Ui<Animator>(menu, "Logo");
        ui.m_PlayButton = Ui<Button>(menu, "Play");
        ui.m_MenuLeaderboardButton = Ui<Button>(menu, "Leaderboards");
        ui.m_RateMyApp = Ui<Button>(menu, "RateApp");
        // Reuses the two buttons already stored and adds Shop and Achievements; the cast to
        // RectTransform holds because Ui gives every widget a RectTransform.
        ui.m_MenuHiddenButtons = new[] { Ui<Button>(menu, "Shop"), ui.m_MenuLeaderboardButton, ui.m_RateMyApp, Ui<Button>(menu, "Achievements") }
            .Select(b => (RectTransform)b.transform).ToArray();
        // Off hands back the same component after deactivating its object, so a widget can be
        // created, stored and hidden in one expression.
        ui.m_RemoveAdsBtn = Off(Ui<Button>(menu, "RemoveAds"));
        ui.m_MenuShopNotification = Ui<Image>(menu, "ShopBadge");
        ui.m_NewMonsterMain = Ui<Image>(menu, "NewMonster").gameObject;
        ui.m_ImgDailyReward = Off(Ui<Image>(menu, "DailyRewardBadge"));
        // The out parameter receives the Animator that SettingsPanel adds; the same builder makes
        // the in-game copy further down.
        ui.m_MainSettingsUI = SettingsPanel(menu, out ui.m_MainSettingsAnimator);

        Canvas hud = ui.m_InGame = Ui<Canvas>(ui.m_Level0, "InGame");
        ui.m_HudBackground = Ui<Image>(hud, "HudBackground");
        // The normal colour is stored as well as applied, so the HUD can return to it after
        // showing the warning colour.
        ui.m_HudBackground.color = ui.m_HudBackgroundColor = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        ui.m_HudBackgroundColorWarning = new Color(0.8f, 0.1f, 0.1f, 0.5f);
        ui.m_HudHeartIconSprite = Art("heart");
        ui.m_HudHeartIconSpriteWarning = Art("heart warning");
        ui.m_HudHealthIcon = Ui<Image>(ui.m_HudBackground, "Heart");
        ui.m_HudHealthIcon.sprite = ui.m_HudHeartIconSprite;
        ui.m_HudLifeSlider = Ui<Slider>(ui.m_HudBackground, "Life");
        ui.m_HudLifeSpeed = 5.0f;
        ui.m_HudFloorsHeader = Label(ui.m_HudBackground, "FloorsHeader", "FLOORS");
        ui.m_HudFloors = Label(ui.m_HudBackground, "Floors", "0");
        ui.m_HudCoinsIcon = Ui<Image>(ui.m_HudBackground, "CoinIcon");
        ui.m_HudCoins = Label(ui.m_HudBackground, "Coins", "0");
        ui.m_HudPauseButton = Ui<Button>(hud, "Pause");
        ((RectTransform)ui.m_HudPauseButton.transform).rect = new Rect(620, 1180, 100, 100);
        ui.m_HudPauseMenu = Off(Ui<RectTransform>(hud, "PauseMenu"));
        Ui<Button>(ui.m_HudPauseMenu, "Resume");
        ui.m_HudPauseRateMyApp = Ui<Button>(ui.m_HudPauseMenu, "RateApp");
        ui.m_IngameSettingsUI = SettingsPanel(hud, out ui.m_IngameSettingsAnimator);
        // The in-game settings panel starts hidden, unlike the main menu's copy.
        Off(ui.m_IngameSettingsUI);

        Canvas tutorial = ui.m_TutorialGame = Ui<Canvas>(ui.m_Level0, "Tutorial");
        ui.m_HudTutorialScreenParent = Off(Ui<RectTransform>(tutorial, "TutorialScreen"));
        // Both the tutorial screen and its inner HowToPlay panel start inactive, so showing the
        // tutorial takes activating both.
        ui.m_HudTutorialScreen = Off(Ui<RectTransform>(ui.m_HudTutorialScreenParent, "HowToPlay"));
        Label(ui.m_HudTutorialScreen, "Help", "TAP TO PUNCH, SWIPE TO CHANGE SIDE");
        ui.m_TutorialPlayButton = Ui<Button>(ui.m_HudTutorialScreen, "Play");
        ui.m_TutorialSwipes = new[] { Hint(tutorial, "SwipeLeftHint"), Hint(tutorial, "SwipeRightHint") };
        ui.m_TutorialTap = Hint(tutorial, "TapHint");
        ui.m_TutorialTapText = Hint(tutorial, "TapHintText");

        // The game-over canvas starts inactive, and its labels start empty because they are filled
        // when the run ends.
        Canvas over = ui.m_GameOver = Off(Ui<Canvas>(ui.m_Level0, "GameOver"));
        ui.m_GameOverDelay = 1.0f;
        Label(over, "FloorsHeader", "FLOORS");
        ui.m_GameOverFloors = Label(over, "Floors", "");
        Label(over, "BestHeader", "BEST");
        ui.m_GameOverTotalFloors = Label(over, "BestFloors", "");
        ui.m_CoinsInGame = Label(over, "Coins", "");
        ui.m_AmountToNext = Label(over, "CoinsToNextMonster", "");
        ui.m_GameOverPlayButton = Ui<Button>(over, "Play");
        ui.m_VideoRewards = Ui<Button>(over, "VideoReward");
        ui.m_GameOverShareButton = Ui<Button>(over, "Share");
        Ui<Button>(over, "Shop");
        Ui<Button>(over, "Leaderboards");
        ui.m_GameOverAdsBtn = Ui<Button>(over, "RemoveAds");
        ui.m_GameOverShopNotification = Ui<Image>(over, "ShopBadge");
        ui.m_NewMonsterGameOver = Ui<Image>(over, "NewMonster").gameObject;
        ui.m_ImgDailyRewardOnGameOver = Off(Ui<Image>(over, "DailyRewardBadge"));
        // Off returns the ParticleSystem, and .gameObject is taken because m_Confetti is a
        // GameObject field.
        ui.m_Confetti = Off(Ui<ParticleSystem>(over, "Confetti")).gameObject;
        ui.m_VideoRewardEffect = Off(Ui<ParticleSystem>(over, "VideoRewardEffect"));

        Canvas shop = ui.m_Shop = Off(Ui<Canvas>(ui.m_Level1, "Shop"));
        PreviewManager previews = Ui<PreviewManager>(shop, "Carousel");
        // The carousel's four neighbour slots, from far left to far right, are plain RectTransform
        // objects under the shop.
        previews.leftPlusObject = Ui<RectTransform>(shop, "FarLeft").gameObject;
        previews.leftObject = Ui<RectTransform>(shop, "Left").gameObject;
        previews.rightObject = Ui<RectTransform>(shop, "Right").gameObject;
        previews.rightPlusObject = Ui<RectTransform>(shop, "FarRight").gameObject;
        previews.text = Label(shop, "Name", "");
        previews.extraInfo = Label(shop, "StoreOnly", "ONLY IN THE STORE");
        previews.coins = Label(shop, "Coins", "");
        previews.monsters = Label(shop, "Unlocked", "");
        previews.play = Ui<Button>(shop, "Play");
        previews.buy = Ui<Button>(shop, "Buy");
        previews.buyText = Label(previews.buy, "Price", "");
        previews.buyInApp = Ui<Button>(shop, "BuyInStore");
        Ui<Button>(shop, "Close");
        previews.unlockEffect = Ui<ParticleSystem>(shop, "UnlockEffect");
        previews.coinRainEffect = Off(Ui<ParticleSystem>(shop, "CoinRain"));

        Canvas daily = ui.m_DailyReward = Off(Ui<Canvas>(ui.m_Level1, "DailyReward"));
        SMMGift gift = Ui<SMMGift>(daily, "Gift");
        gift.lblCoins = Label(daily, "Coins", "");
        gift.btnPlay = Off(Ui<Button>(daily, "Play"));
        gift.dayRewards = new[] { 25, 50, 75, 100, 200 };
        // Only the index of each reward is used: one hidden effect per day, numbered from 1, so
        // index 0 gives "Day1Effect" and index 4 gives "Day5Effect"; the length of dayRewards
        // fixes how many exist.
        gift.dailyRewardEffect = gift.dayRewards.Select((coins, day) => Off(Ui<ParticleSystem>(daily, "Day" + (day + 1) + "Effect"))).ToArray();

        ui.m_Spinner = Off(Ui<Canvas>(ui.m_Level2, "Spinner"));
        Ui<Image>(ui.m_Spinner, "Wheel");
    }

    /// <summary>A blank preview and mesh prefab for each monster of the catalog.</summary>
    static void RegisterMonsterPrefabs() {
        // Reads the same Catalog resource as CatalogManager.Awake, so each catalog id gets one
        // preview prefab and one mesh prefab.
        foreach (CatalogItem item in JsonUtility.FromJson<Catalog>(Resources.Load<TextAsset>("Catalog").text).items) {
            // The preview prefab is registered under "Monsters/Previews/" with monsterName set to
            // the id.
            GameObject preview = new GameObject(item.id, typeof(Preview));
            preview.GetComponent<Preview>().monsterName = item.id;
            Player.RegisterPrefab("Monsters/Previews/" + item.id, preview);

            // The mesh prefab's Animator is wired into MonsterMesh.animator, and its Body child
            // holds a SkinnedMeshRenderer whose material is named after the id; PrintWidgets later
            // reads it through GetComponentInChildren.
            GameObject mesh = new GameObject(item.id, typeof(MonsterMesh), typeof(Animator));
            mesh.GetComponent<MonsterMesh>().animator = mesh.GetComponent<Animator>();
            Child(mesh, new GameObject("Body", typeof(SkinnedMeshRenderer))).GetComponent<SkinnedMeshRenderer>().material = new Material { name = item.id };
            Player.RegisterPrefab("Monsters/Meshes/" + item.id, mesh);
        }
    }

    /// <summary>
    /// Builds one settings panel; it is called for both the main menu and the in-game HUD, each
    /// copy getting its own buttons and sprites and an added Animator passed back through animator.
    /// </summary>
    static SettingsUI SettingsPanel(Component parent, out Animator animator) {
        SettingsUI settings = Ui<SettingsUI>(parent, "Settings");
        animator = settings.gameObject.AddComponent<Animator>();
        settings.m_GooglePayBtn = Ui<Button>(settings, "GooglePlay");
        settings.m_GoogleAchievementBtn = Ui<Button>(settings, "Achievements");
        settings.m_soundBtn = Ui<Button>(settings, "Sound");
        // Ui gave the sound button only a RectTransform and a Button, so an Image is added to show
        // the on and off sprites, each with a pressed variant.
        settings.m_soundBtn.gameObject.AddComponent<Image>();
        settings.m_soundNormalSprite = Art("sound on");
        settings.m_soundPressedSprite = Art("sound on pressed");
        settings.m_noSoundNormalSprite = Art("sound off");
        settings.m_noSoundPressedSprite = Art("sound off pressed");
        Ui<Button>(settings, "MoreGames");
        Ui<Button>(settings, "RestorePurchases");
        return settings;
    }

    /// <summary>A tutorial hint: a hidden image whose ImageSwap cycles two frames.</summary>
    static Image Hint(Component parent, string name) {
        // The image is disabled instead of its object being deactivated, and the two frames are
        // named after the hint, for example "TapHint 1" and "TapHint 2".
        Image image = Ui<Image>(parent, name);
        image.enabled = false;
        Set(image.gameObject.AddComponent<ImageSwap>(), "m_Sprites", new[] { Art(name + " 1"), Art(name + " 2") });
        return image;
    }

    /// <summary>
    /// Creates a named object with a RectTransform and the requested component, and returns that
    /// component; a null parent leaves the object at the scene root.
    /// </summary>
    static T Ui<T>(Component parent, string name) where T : Component {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(T));
        go.transform.parent = parent ? parent.transform : null;
        return go.GetComponent<T>();
    }

    static Text Label(Component parent, string name, string text) {
        Text label = Ui<Text>(parent, name);
        label.text = text;
        return label;
    }

    static Sprite Art(string name) {
        return new Sprite { name = name };
    }

    /// <summary>
    /// Returns the child, so creating and parenting fit in one expression.
    /// </summary>
    static GameObject Child(GameObject parent, GameObject child) {
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Deactivates the component's whole GameObject, children included, and returns the component
    /// unchanged.
    /// </summary>
    static T Off<T>(T component) where T : Component {
        component.gameObject.SetActive(false);
        return component;
    }

    /// <summary>Sets private serialized fields, as loading the scene would.</summary>
    static void Set(object target, params object[] fieldsAndValues) {
        // Reads name/value pairs, such as ("m_Effect", obj, "m_Monsters", names); an odd count
        // throws on the missing value.
        for (int i = 0; i < fieldsAndValues.Length; i += 2) {
            // Only non-public instance fields declared on the target's runtime type are found; any
            // other name makes GetField return null, and SetValue then throws.
            target.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fieldsAndValues[i + 1]);
        }
    }
}
