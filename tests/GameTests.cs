using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>The host's scene, started from a save folder of the test's own; one test at a time.</summary>
public class GameTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "bubble-game-" + Guid.NewGuid());
    MiniGameMenu menu;

    MiniGameMenu Open(Action<GameState> seed = null)
    {
        if (seed != null)
        {
            Application.persistentDataPath = folder;
            GameData.S = new GameState();
            seed(GameData.S);
            GameData.Save();
        }
        return menu = Scene.Start(folder);
    }

    void Restart()
    {
        Engine.Quit();
        Open();
    }

    public void Dispose()
    {
        Engine.Quit();
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    static void Until(Func<bool> done, float seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end) Engine.Run(0.02f);
        Assert.True(done());
    }

    static string Text(string name) { return Scene.Find(name).GetComponent<UILabel>().text; }

    static Animation Cat { get { return World3D.Instance.catModel.GetComponent<Animation>(); } }

    /// <summary>Once the cat's event is over, presses the screen until a bubble is out, then releases it.</summary>
    static GameObject Blow()
    {
        Until(() => SoundsManager.GetInstance().CurrentEventState == SoundsManager.Event.NULL, 2);
        Scene.Send("MiniGameMenu", "OnPress", "true");
        Until(() => Scene.Find("Bubble") != null, 3);
        Scene.Send("MiniGameMenu", "OnPress", "false");
        return Scene.Find("Bubble");
    }

    static void Miss(GameObject bubble)
    {
        bubble.transform.localPosition = new Vector3(2000, 0, 0);
        Engine.Frame();
    }

    [Fact]
    public void World3DFitsTheBackgroundAndLimitsMouthClipsToBonesAndJaw()
    {
        Open();
        var world = World3D.Instance;

        Assert.Equal(10f * 4 / 3, world.background.transform.localScale.x, 3);
        Assert.Equal(10f, world.background.transform.localScale.y, 3);
        Assert.Equal(new[] { "Lip", "Tongue", "Jaw" }, Cat["mouTalk"].mixingTransforms.Select(t => t.gameObject.name));
        Assert.Empty(Cat["talk"].mixingTransforms);
    }

    [Fact]
    public void AnEventDrivesTheCatOnItsLayersAndCallsBackOnceAfterTheClip()
    {
        Open();
        int calls = 0;

        SoundsManager.GetInstance().Play(SoundsManager.Event.GameBubbleClickMainBtn, string.Empty, true, () => calls++);
        Engine.Run(0.3f);
        Assert.True(Cat["talk"].enabled);
        Assert.Equal(1, Cat["mouTalk"].layer);
        Assert.True(Cat["mouTalk"].enabled);
        Assert.Equal(0, calls);

        Until(() => calls == 1, 2);
        Assert.Equal(SoundsManager.Event.NULL, SoundsManager.GetInstance().CurrentEventState);
        Assert.Null(CattVoiceCpuCodeLogicManager.instance.CurrentClipEntry);
        Engine.Run(0.1f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void StopInterruptReturnsTheCatToIdleWhileTheVoicePlaysOut()
    {
        Open();
        int calls = 0;
        SoundsManager.GetInstance().Play(SoundsManager.Event.GameBubbleReturnHome, string.Empty, true, () => calls++);
        Engine.Run(0.1f);

        SoundsManager.GetInstance().StopInterrupt();
        Engine.Run(0.1f);
        Assert.True(Cat["default"].enabled);
        Assert.False(Cat["goHome"].enabled);
        Assert.Equal(SoundsManager.Event.GameBubbleReturnHome, SoundsManager.GetInstance().CurrentEventState);

        Until(() => calls == 1, 2);
        Assert.NotEqual(CattVoiceCpuCodeLogicManager.EState.Stop, CattVoiceCpuCodeLogicManager.instance.CurrentState);
    }

    [Fact]
    public void ThreeDailyPlaysThenThePurchaseMenuAlsoAfterARestartUnlessBought()
    {
        Open();
        for (int play = 0; play < 3; play++)
        {
            Assert.True(Scene.Send("BtnSimple", "OnClick"));
            Restart();
        }
        Assert.NotNull(Scene.Find("MiniGamePurchaseMenu"));
        Assert.Null(Scene.Find("MiniGameLevelMenu"));

        StoreInventory.GiveItem("gameBubble", 1);
        try
        {
            Restart();
            Assert.NotNull(Scene.Find("MiniGameLevelMenu"));
        }
        finally
        {
            StoreInventory.GiveItem("gameBubble", -1);
        }
    }

    [Fact]
    public void LevelMenuUnlocksMiddleAtBestLevelFiveAndStartsThere()
    {
        Open(s => s.bubbleGameBestLevel = 5);

        Assert.Equal("Middle: level 5", Text("BtnMiddle"));
        Assert.False(Scene.Find("BtnHard").GetComponent<UIButton>().isEnabled);
        Scene.Send("BtnHard", "OnClick");
        Assert.NotNull(Scene.Find("MiniGameLevelMenu"));

        Scene.Send("BtnMiddle", "OnClick");
        Assert.Null(Scene.Find("MiniGameLevelMenu"));
        Assert.Equal("Level: 5", Text("LabelLevel"));
    }

    [Fact]
    public void APopScoresTheLevelWithAGrowingSpinningBubbleAndASplash()
    {
        Open(s => s.bubbleGameBestLevel = 5);
        Scene.Send("BtnMiddle", "OnClick");
        var bubble = Blow();
        Engine.Run(1.1f);
        Assert.True(bubble.transform.localScale.x > 5);
        Assert.Equal(UITweener.Style.Loop, bubble.GetComponent<TweenRotation>().style);

        Scene.Send("Bubble", "OnClick");
        Assert.Equal("Score: 5", Text("LabelScores"));
        var splash = Scene.Find("BubbleSplash");
        Assert.Equal(2, splash.GetComponent<ParticleSystemRenderer>().sortingLayerID);
        Assert.Equal(5, splash.GetComponent<ParticleSystemRenderer>().sortingOrder);
    }

    [Fact]
    public void MissesTakeAttemptsThreeLoseAndANameEntersTheMarkedTopTable()
    {
        Open();
        Scene.Send("BtnSimple", "OnClick");
        Blow();
        Scene.Send("Bubble", "OnClick");

        Miss(Blow());
        Assert.False(Scene.Find("MiniGameMenu").transform.Cast<Transform>().Single(t => t.gameObject.name == "Attempt3").gameObject.activeSelf);
        Miss(Blow());
        Miss(Blow());
        Engine.Frame();
        Assert.Equal("You lost!", Text("LabelInfo"));
        Assert.Equal(1, GameData.S.bubbleGameRecord);

        var input = Scene.Find("MiniGameEnterNameMenu").GetComponentInChildren<UIInput>();
        Scene.Send("MiniGameEnterNameMenu", "OnBtnClickYes");
        Assert.NotNull(Scene.Find("MiniGameEnterNameMenu"));
        input.value = "Tom";
        Scene.Send("MiniGameEnterNameMenu", "OnBtnClickYes");
        Assert.Null(Scene.Find("MiniGameEnterNameMenu"));
        Assert.Equal("Tom", GameData.S.topTable.Single().name);
        Assert.Equal("[FFFF00]1. Tom 1[-]", Text("Row1"));
    }

    [Fact]
    public void PauseStopsSpawnsAndItsEventHidesBottleAndStick()
    {
        Open();
        Scene.Send("BtnSimple", "OnClick");
        Scene.Send("BtnPlay", "OnClick");
        Assert.Equal("btnPlayCircle", Scene.Find("BtnPlay").GetComponent<UISprite>().spriteName);

        Scene.Send("MiniGameMenu", "OnPress", "true");
        Engine.Run(0.5f);
        Assert.Null(Scene.Find("Bubble"));
        Assert.True(Cat["talk"].enabled);
        Until(() => SoundsManager.GetInstance().CurrentEventState == SoundsManager.Event.NULL, 2);
        Assert.False(World3D.Instance.bottle.GetComponent<Renderer>().enabled);
    }

    [Fact]
    public void MusicTurnsOffAndBackClosesTheGame()
    {
        Open();
        Scene.Send("BtnMusic", "OnClick");
        Assert.False(SoundManager.IsMusicPlaying());
        Assert.Equal("btnMusicOn", Scene.Find("BtnMusic").GetComponent<UISprite>().spriteName);

        Scene.Send("BtnBack", "OnClick");
        Assert.Null(Scene.Find("MiniGameMenu"));
    }

    [Fact]
    public void TheSavedGameIsThereAtTheNextStart()
    {
        Open();
        Scene.Send("BtnSimple", "OnClick");
        Blow();
        Scene.Send("Bubble", "OnClick");
        Restart();

        Assert.Equal("Record: 1", Text("LabelRecord"));
        Assert.Equal(2, GameData.S.bubbleState.Attempts);
    }

    [Fact]
    public void ATouchedItemPopsShowsTheRoofAndCostsAnAttempt()
    {
        Open();
        Scene.Send("BtnSimple", "OnClick");
        Until(() => Scene.Find("Item") != null, 11);
        Assert.Equal(300f, Scene.Find("Item").transform.position.y, 0);

        Scene.Send("Item", "TouchBegan");
        Assert.Null(Scene.Find("Item"));
        Assert.Equal(0f, menu.roof.transform.localPosition.z);
        Assert.Equal(SoundsManager.Event.GameBubbleItemShowRoof, SoundsManager.GetInstance().CurrentEventState);
        Assert.False(menu.attemptsBubbles[2].gameObject.activeSelf);
    }

    [Fact]
    public void ItemCollisionSoundsStopAfterTheirCount()
    {
        Open();
        var item = NGUITools.AddChild(menu.gameObject, menu.itemsPrefab[0]).GetComponent<Item>();
        item.effectPlayCount = 2;

        for (int i = 0; i < 3; i++) Scene.Send("Item", "OnCollisionEnter2D");
        Assert.Equal(2, SoundManager.instance.effectSource.playingOneShots.Count(c => c == item.effectAudioClip));
    }

    [Fact]
    public void TheTopTableShowsTheTenBestHighestFirst()
    {
        Open(s => s.topTable = Enumerable.Range(1, 12).Select(i => new BubbleRecord("p" + i, i * 7 % 13)).ToList());

        Scene.Send("BtnTop10", "OnClick");
        var rows = Enumerable.Range(1, 10).Select(i => Text("Row" + i)).ToList();
        Assert.Equal("1. p11 12", rows[0]);
        Assert.Equal("10. p6 3", rows[9]);
        Scene.Send("BtnTopClose", "OnClick");
        Assert.Null(Scene.Find("MiniGameTopTableMenu"));
    }

    [Fact]
    public void ARefusedPurchaseHidesThePreloaderAndARestoreClosesTheMenu()
    {
        Open(s => s.bubbleState = new BubbleState(0, DateTime.Now.AddHours(1).ToBinary()));

        Scene.Send("BtnPurchase", "OnClick");
        Assert.Null(Scene.Find("PreloaderMenu"));
        Assert.Equal(0, StoreInventory.GetItemBalance("gameBubble"));
        Assert.NotNull(Scene.Find("MiniGamePurchaseMenu"));

        Scene.Send("BtnRestore", "OnClick");
        Assert.Null(Scene.Find("MiniGamePurchaseMenu"));
    }

    [Fact]
    public void ContinueOnThePacksPanelShowsPlayNext()
    {
        Open();
        Scene.Send("BtnContinue", "OnClick");

        Assert.Null(Scene.Find("PacksPurchase"));
        Assert.Null(Scene.Find("PacksText"));
        Assert.NotNull(Scene.Find("PacksPlayNext"));
    }
}
