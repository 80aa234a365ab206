// The host's part of the Unity editor: builds the scene and the prefabs that the scripts expect,
// with every inspector field they read set, opens the bubble game and runs the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// Find, Send, Type and Show all search Engine.objects, so they only see what Start has built.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Each name becomes a clip on the cat's Animation in BuildScene, and Show lists the states
    /// that are enabled.
    /// </summary>
    static readonly string[] catStates =
    {
        "default", "mout1mute", "mouTalk", "showBubbleBottle", "pushBubble", "fishEye", "talk", "lookUp", "sad", "happy", "goHome"
    };

    /// <summary>Loads the saved game from the folder, builds the scene and opens the bubble game.</summary>
    public static MiniGameMenu Start(string saveFolder)
    {
        // SavePath in GameData is built from persistentDataPath, so it must be set before
        // GameData.Load reads the save file.
        Application.persistentDataPath = saveFolder;
        GameData.Load();
        // These keys are the paths that MiniGameTopTableMenu.Create and PreloaderMenu.Show pass to
        // Resources.Load, so they must be registered before any panel opens.
        RegisterPrefabs();
        // menu is set only inside the callback. SetData on the next line therefore needs
        // Engine.Build to have run that callback.
        MiniGameMenu menu = null;
        Engine.Build(() => { menu = BuildScene(); return menu.gameObject; });
        menu.SetData();
        Engine.Frame();
        return menu;
    }

    /// <summary>
    /// A null parent makes a root object. The name is what Find matches and what Show prints.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        return go;
    }

    /// <summary>
    /// Returns the component, not the object, so callers reach the object through .gameObject.
    /// </summary>
    static T Add<T>(GameObject parent, string name) where T : Component, new()
    {
        return Child(parent, name).AddComponent<T>();
    }

    /// <summary>
    /// The returned component sits on the same object as the UIButton, which is why the level menu
    /// can find each button from its label. A click is sent as "send &lt;name&gt; OnClick", and
    /// UIButton passes it on only while isEnabled.
    /// </summary>
    static T Button<T>(GameObject parent, string name, MonoBehaviour target, string method) where T : Component, new()
    {
        var go = Child(parent, name);
        go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Both panel openers call GetComponent&lt;UIWidget&gt;().SetAnchor on the new instance, so
    /// every panel prefab needs a UIWidget.
    /// </summary>
    static T Panel<T>(GameObject go) where T : Component, new()
    {
        go.AddComponent<UIWidget>();
        return go.AddComponent<T>();
    }

    static AudioClip Clip(string name)
    {
        return (AudioClip)Resources.Load("Audio/BubbleGame/" + name);
    }

    static void RegisterPrefabs()
    {
        Resources.prefabs["Prefabs/Panels/MiniGameLevelMenu"] = GameObject.Prefab("MiniGameLevelMenu", go =>
        {
            var menu = Panel<MiniGameLevelMenu>(go);
            // Each difficulty label and its button share one object, so the button fields are read
            // back from the labels.
            menu.labelDifficultySimple = Button<UILabel>(go, "BtnSimple", menu, "OnBtnClickSelectSimple");
            menu.labelDifficultyMiddle = Button<UILabel>(go, "BtnMiddle", menu, "OnBtnClickSelectMiddle");
            menu.labelDifficultyHard = Button<UILabel>(go, "BtnHard", menu, "OnBtnClickSelectHard");
            menu.btnDifficultySimple = menu.labelDifficultySimple.GetComponent<UIButton>();
            menu.btnDifficultyMiddle = menu.labelDifficultyMiddle.GetComponent<UIButton>();
            menu.btnDifficultyHard = menu.labelDifficultyHard.GetComponent<UIButton>();
            Button<UISprite>(go, "BtnLevelClose", menu, "OnBtnClickClose");
        });
        Resources.prefabs["Prefabs/Panels/MiniGamePurchaseMenu"] = GameObject.Prefab("MiniGamePurchaseMenu", go =>
        {
            var menu = Panel<MiniGamePurchaseMenu>(go);
            Button<UISprite>(go, "BtnPurchase", menu, "OnBtnClickPurchase");
            Button<UISprite>(go, "BtnRestore", menu, "OnBtnClickRestore");
            Button<UISprite>(go, "BtnPurchaseClose", menu, "OnBtnClickClose");
        });
        Resources.prefabs["Prefabs/Panels/MiniGameEnterNameMenu"] = GameObject.Prefab("MiniGameEnterNameMenu", go =>
        {
            var menu = Panel<MiniGameEnterNameMenu>(go);
            // inputName sits under activeContainer. While that container is inactive, Find cannot
            // reach the field, so neither can Type.
            menu.activeContainer = Child(go, "Active");
            menu.waitContainer = Child(go, "Wait");
            menu.inputName = Add<UIInput>(menu.activeContainer, "InputName");
            Button<UISprite>(menu.activeContainer, "BtnYes", menu, "OnBtnClickYes");
            Button<UISprite>(go, "BtnNameClose", menu, "OnBtnClickClose");
        });
        Resources.prefabs["Prefabs/Panels/MiniGameTopTableMenu"] = GameObject.Prefab("MiniGameTopTableMenu", go =>
        {
            var menu = Panel<MiniGameTopTableMenu>(go);
            // Ten rows, named Row1 to Row10, one for each line that MiniGameTopTableMenu.SetData
            // fills.
            menu.labelRows = Enumerable.Range(1, 10).Select(i => Add<UILabel>(go, "Row" + i)).ToList();
            Button<UISprite>(go, "BtnTopClose", menu, "OnBtnClickClose");
        });
        Resources.prefabs["Prefabs/Panels/PreloaderMenu"] = GameObject.Prefab("PreloaderMenu", go => Panel<PreloaderMenu>(go));
        Resources.prefabs["Prefabs/MiniGame/BubbleSplash"] = GameObject.Prefab("BubbleSplash", go =>
        {
            go.AddComponent<ParticleSystemRenderer>();
            var sprite = go.AddComponent<SpriteRenderer>();
            sprite.sortingLayerID = 2;
            sprite.sortingOrder = 5;
            go.AddComponent<ParticleSystem>();
            go.AddComponent<SetParticleRenderLayerScript>();
        });
    }

    /// <summary>
    /// Builds five root objects (camera, 3D world, sound, cat events and UI) and returns the menu
    /// that Start then fills.
    /// </summary>
    static MiniGameMenu BuildScene()
    {
        var camera = Add<Camera>(null, "Camera");

        var world = Add<World3D>(null, "World3D");
        world.targetCamera = camera;
        world.background = Child(world.gameObject, "Background");
        world.catModel = Child(world.gameObject, "Cat");
        // Adding every clip named in catStates lets the scripts cross-fade between them by name.
        // The cat starts in "default".
        var animation = world.catModel.AddComponent<Animation>();
        foreach (var state in catStates) animation.AddClip(state);
        animation.CrossFade("default");
        // Bottle and stick carry Renderers so that they can be hidden, and Show reports "hidden"
        // while a Renderer is disabled.
        world.bottle = Add<Renderer>(world.catModel, "Bottle").gameObject;
        world.stick = Add<Renderer>(world.catModel, "Stick").gameObject;
        world.cup = Child(world.catModel, "Cup").transform;
        world.jaw = Child(world.catModel, "Jaw").transform;
        // Lip and Tongue are listed in bones; Show prints any of them that an animation state
        // mixes as "mixes".
        world.bones = new[] { Child(world.catModel, "Lip").transform, Child(world.catModel, "Tongue").transform };
        world.bubbleSpawnPoint = Child(world.gameObject, "BubbleSpawnPoint");
        // Show prints this offset as "at", since it leaves out only zero positions.
        world.bubbleSpawnPoint.transform.localPosition = new Vector3(0, -200, 0);

        // The three AudioSources share one object, and SoundManager.Awake stores the component in
        // SoundManager.instance for the static calls.
        var sounds = Child(null, "SoundManager");
        var soundManager = sounds.AddComponent<SoundManager>();
        soundManager.soundSource = sounds.AddComponent<AudioSource>();
        soundManager.effectSource = sounds.AddComponent<AudioSource>();
        soundManager.catEventSource = sounds.AddComponent<AudioSource>();
        // Each of these three components stores itself in a static field when it wakes, and the
        // sound and cat-event code reaches the others through those fields. Show also reads the
        // cat's event from SoundsManager.GetInstance().
        var events = Child(null, "CatEvents");
        events.AddComponent<SoundsManager>();
        events.AddComponent<CattVoiceCpuCodeLogicManager>();
        events.AddComponent<CatEventProcessor>();

        // The root object has no UIWidget of its own. SetAnchor on a panel added under it
        // therefore returns early, and the panel keeps its own size.
        var uiRoot = Add<UIRoot>(null, "UIRoot").gameObject;
        world.viewBounds = Add<UIWidget>(uiRoot, "ViewBounds");
        world.viewBounds.width = 1024;
        world.viewBounds.height = 768;
        Add<iTweenPath>(uiRoot, "ItemPath").nodes = new List<Vector3> { new Vector3(-300, 300, 0), new Vector3(300, 300, 0) };

        // The packs panel starts with "play next" inactive. Find skips objects that are not active
        // in the hierarchy, so nothing under it can be sent to until it is shown.
        var packs = Add<UIPurchaseMenu>(uiRoot, "PacksPanel");
        packs.textWidget = Add<UILabel>(packs.gameObject, "PacksText");
        packs.purchaseWidget = Add<UIWidget>(packs.gameObject, "PacksPurchase");
        packs.playNextWidget = Add<UIWidget>(packs.gameObject, "PacksPlayNext");
        packs.playNextWidget.gameObject.SetActive(false);
        Button<UISprite>(packs.purchaseWidget.gameObject, "BtnGumptionPack", packs, "OnBtnClickPurchaseGumptionPack");
        Button<UISprite>(packs.purchaseWidget.gameObject, "BtnImaginationPack", packs, "OnBtnClickPurchaseImaginationPack");
        Button<UISprite>(packs.purchaseWidget.gameObject, "BtnEducationalPack", packs, "OnBtnClickPurchaseEducationalPack");
        Button<UISprite>(packs.purchaseWidget.gameObject, "BtnContinue", packs, "OnBtnClickContinue");

        var menu = Add<MiniGameMenu>(uiRoot, "MiniGameMenu");
        var screen = menu.gameObject;
        menu.labelScores = Add<UILabel>(screen, "LabelScores");
        menu.labelRecord = Add<UILabel>(screen, "LabelRecord");
        menu.labelLevel = Add<UILabel>(screen, "LabelLevel");
        menu.labelInfo = Add<UILabel>(screen, "LabelInfo");
        // Gives the info label a Renderer whose enabled flag Show reports as "hidden".
        menu.labelInfo.gameObject.AddComponent<Renderer>();
        // Three attempt sprites, Attempt1 to Attempt3.
        menu.attemptsBubbles = Enumerable.Range(1, 3).Select(i => Add<UISprite>(screen, "Attempt" + i).transform).ToList();
        menu.btnPlayIcon = Button<UISprite>(screen, "BtnPlay", menu, "OnBtnClickPlay");
        menu.btnBackgroundMuiscIcon = Button<UISprite>(screen, "BtnMusic", menu, "OnBtnClickBackgroundMusic");
        Button<UISprite>(screen, "BtnBack", menu, "OnBtnClickBack");
        Button<UISprite>(screen, "BtnTop10", menu, "OnBtnClickTop10");
        menu.roof = Add<UISprite>(screen, "Roof").gameObject;
        menu.effectAudios = new List<AudioClip> { Clip("Pop1"), Clip("Pop2") };
        menu.audioClipSmallBubbleSplash = Clip("SmallBubbleSplash");
        // The bubble prefab is handed straight to the menu and not registered in
        // Resources.prefabs.
        menu.bubblePrefab = GameObject.Prefab("Bubble", go =>
        {
            go.AddComponent<UISprite>().spriteName = "bubble";
            go.AddComponent<Bubble>();
        });
        menu.itemsPrefab = new List<GameObject>
        {
            GameObject.Prefab("Item", go =>
            {
                go.AddComponent<UISprite>().spriteName = "item";
                go.AddComponent<Rigidbody2D>().gravityScale = 30;
                go.AddComponent<MetaGesture>();
                go.AddComponent<Item>().effectAudioClip = Clip("ItemHit");
            })
        };
        return menu;
    }

    /// <summary>Unity's SendMessage to the first live, active object of that name.</summary>
    public static bool Send(string objectName, string method, string arg = null)
    {
        var go = Find(objectName);
        if (go == null) return false;
        // The text becomes a bool first, then a float, and otherwise stays a string. "true" gives
        // true, "2" gives 2f (never an int), "go" stays "go", and a missing argument stays null.
        object value = arg;
        bool flag;
        float number;
        if (bool.TryParse(arg, out flag)) value = flag;
        else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) value = number;
        go.SendMessage(method, value);
        // The frame lets the effects of the message run before the next command.
        Engine.Frame();
        return true;
    }

    /// <summary>Types the text into the object's input field.</summary>
    public static bool Type(string objectName, string text)
    {
        var go = Find(objectName);
        // Both the named object and its UIInput must exist, or the command is reported as failed.
        if (go == null || go.GetComponent<UIInput>() == null) return false;
        // Only the value is set. No frame runs and no message is sent, so the text waits until a
        // script reads it.
        go.GetComponent<UIInput>().value = text;
        return true;
    }

    public static GameObject Find(string objectName)
    {
        // With several objects of one name, the first active one in Engine.objects wins, and
        // inactive ones are never found.
        return Engine.objects.FirstOrDefault(o => o.name == objectName && o.activeInHierarchy);
    }

    /// <summary>What a player sees and hears: each live object with what it shows.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        // Every root is printed with its children under it, so each live object appears once.
        foreach (var root in Engine.objects.Where(o => o.transform.parent == null)) Show(root.transform, "", text);
        text.AppendLine("cat event: " + SoundsManager.GetInstance().CurrentEventState);
        return text.ToString();
    }

    static void Show(Transform t, string indent, StringBuilder text)
    {
        var go = t.gameObject;
        // activeSelf marks only the object that was switched off; its children print without the
        // mark, though they are inactive in the hierarchy too.
        var parts = new List<string> { indent + go.name + (go.activeSelf ? "" : " (inactive)") };
        var at = t.localPosition;
        // A zero position and a unit scale are left out, so only moved or scaled objects show "at"
        // or "scale".
        if (at.x != 0 || at.y != 0 || at.z != 0) parts.Add("at " + at);
        var scale = t.localScale;
        if (scale.x != 1 || scale.y != 1 || scale.z != 1) parts.Add("scale " + scale);
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is UILabel) parts.Add("label \"" + ((UILabel)c).text + "\"");
            if (c is UISprite && ((UISprite)c).spriteName != null) parts.Add("sprite " + ((UISprite)c).spriteName);
            if (c is UIButton) parts.Add(((UIButton)c).isEnabled ? "button on" : "button off");
            if (c is UIInput) parts.Add("input \"" + ((UIInput)c).value + "\"");
            if (c is Renderer && !((Renderer)c).enabled) parts.Add("hidden");
            var animation = c as Animation;
            // Each enabled state prints as name@layer. A cat in a cross-fade can therefore list
            // two states.
            if (animation != null) parts.Add("playing " + string.Join(", ", animation.states.Where(s => s.enabled).Select(s => s.name + "@" + s.layer)));
            if (animation != null) parts.AddRange(animation.states.Where(s => s.mixingTransforms.Count > 0).Select(s => s.name + " mixes " + string.Join(" ", s.mixingTransforms.Select(m => m.gameObject.name))));
            var source = c as AudioSource;
            // A looping or long clip shows while it plays, and each one-shot still sounding shows
            // as well.
            if (source != null && source.isPlaying) parts.Add("sound " + source.clip.name);
            if (source != null) parts.AddRange(source.playingOneShots.Select(s => "sound " + s.name));
        }
        text.AppendLine(string.Join("; ", parts));
        // Children print two spaces deeper than their parent.
        foreach (Transform child in t) Show(child, indent + "  ", text);
    }
}
