// The scenes, built in code as the Unity editor would have laid them out (scenes are not written;
// the art is blank placeholders). SceneManager.LoadScene rebuilds through the same builder.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build fills these two static fields, and Program reads them for its toggle and language
/// commands. A scene must therefore be built before those commands run, and each rebuild after
/// SceneManager.LoadScene replaces them with the new objects.
/// </summary>
public static class GameScene
{
    public static GameManager game;
    public static Toggle clickModeToggle;

    /// <summary>
    /// Every new GameObject starts as a scene root, and Child then hangs it under its parent, so
    /// only the camera, Canvas and GameManager holder stay roots. Of Canvas's six panels only
    /// startMenuPanel starts active. The frame loop skips an inactive object's children when it
    /// looks for behaviours, so scripts on the other panels wait until their panel is shown.
    /// </summary>
    public static void Build()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>().Play();              //背景音乐

        GameObject canvas = new GameObject("Canvas");
        GameObject holder = new GameObject("GameManager");
        game = holder.AddComponent<GameManager>();
        AdsManager ads = holder.AddComponent<AdsManager>();
        listener payListener = holder.AddComponent<listener>();
        // GetComponents returns components in the order they were added, so this loop's order
        // fixes which of the three sources each index names.
        for (int i = 0; i < 3; i++)
        {
            holder.AddComponent<AudioSource>();                 //0 combo, 1 delete, 2 ready
        }
        game.bMObKey = "app-key";
        ads.admobInterstitialUIDAndroid = "interstitial-unit";
        ads.admobVideoUIDAndroid = "video-unit";

        game.mainUi = Child(canvas, "mainUi", false);
        game.startMenuPanel = Child(canvas, "startMenuPanel", true);
        game.helpPanel = Child(canvas, "helpPanel", false);
        game.giftPanel = Child(canvas, "giftPanel", false);
        game.shopPanel = Child(canvas, "shopPanel", false);
        game.relivePanel = Child(canvas, "relivePanel", false);
        // The payment listener's message label lives in the shop panel, so it is listed on screen
        // only while that panel is active.
        payListener.messageText = Label(game.shopPanel, "messageText");

        game.starNumlabel = Label(game.mainUi, "starNumlabel");
        game.currentScoreLabel = Label(game.mainUi, "currentScoreLabel");
        game.topLevelLabel = Label(game.mainUi, "topLevelLabel");
        game.topTargetLabel = Label(game.mainUi, "topTargetLabel");
        game.highestScoreLabel = Label(game.mainUi, "highestScoreLabel");
        game.deleteTipsLabel = Label(game.mainUi, "deleteTipsLabel");
        game.comboImage = Child(game.mainUi, "comboImage", true).AddComponent<Image>();
        game.comboes = new Sprite[] { new Sprite(), new Sprite(), new Sprite() };

        // Banners wait off screen on the right and slide in and out.
        game.midLabels = Banner(game.mainUi, "midLabels");
        game.midLevelLabel = Label(game.midLabels, "midLevelLabel");
        game.midTargetLabel = Label(game.midLabels, "midTargetLabel");
        game.overLabels = Banner(game.mainUi, "overLabels");
        game.passImage = Banner(game.mainUi, "passImage");
        game.rewardGameObject = Banner(game.mainUi, "rewardGameObject");
        game.endLeaveNumLabel = Label(game.rewardGameObject, "endLeaveNumLabel");
        game.rewardNumLabel = Label(game.rewardGameObject, "rewardNumLabel");

        clickModeToggle = Child(game.mainUi, "clickModeToggle", true).AddComponent<Toggle>();
        // The listener ignores the new toggle value and hands GameManager the toggle's GameObject;
        // it reads the static field when it fires, not when it was added.
        clickModeToggle.onValueChanged.AddListener(delegate { game.ClickModeClicked(clickModeToggle.gameObject); });
        HelpCanvasScript help = game.helpPanel.AddComponent<HelpCanvasScript>();
        help.languageDropDown = Child(game.helpPanel, "languageDropDown", true).AddComponent<Dropdown>();
        // The listener ignores the index that onValueChanged passes in, since Dropdown_Language
        // takes no argument.
        help.languageDropDown.onValueChanged.AddListener(delegate { help.Dropdown_Language(); });

        game.starPrefabs = new GameObject[5];
        for (int i = 0; i < game.starPrefabs.Length; i++)
        {
            game.starPrefabs[i] = new GameObject("Star" + i);
            game.starPrefabs[i].AddComponent<Star>();
            // Removing each built star from the scene makes it a template: it is never found or
            // updated, and only its Instantiate copies, named like Star2(Clone), take part in
            // play.
            Host.Prefab(game.starPrefabs[i]);
        }
        game.starEffectPrefab = new GameObject("StarEffect");
        game.starEffectPrefab.AddComponent<ParticleSystem>();
        game.starEffectPrefab.AddComponent<AutoDestroyParticle>();
        Host.Prefab(game.starEffectPrefab);
        game.deleteClip = new AudioClip();
        game.comb1Clip = new AudioClip();
        game.readyClip = new AudioClip();
    }

    // The payment bridge's demo page.
    public static void BuildPay()
    {
        // No Canvas is built here, so the screen text has no panels line.
        new GameObject("unityObj").AddComponent<pay>();
    }

    private static GameObject Child(GameObject parent, string name, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    private static Text Label(GameObject parent, string name)
    {
        return Child(parent, name, true).AddComponent<Text>();
    }

    private static GameObject Banner(GameObject parent, string name)
    {
        GameObject banner = Child(parent, name, true);
        banner.AddComponent<Image>();
        // Local and world position are one value in this engine. With a screen width of, say,
        // 1080, the banner's x is 1080, a full screen width right of its parent's origin.
        banner.transform.localPosition = new Vector3(Screen.width, 0f, 0f);
        return banner;
    }
}
