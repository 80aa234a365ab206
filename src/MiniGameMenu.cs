/*
 * Runs a bubble-popping mini game from Update. Each frame it moves and culls bubbles, clears
 * finished splashes, restarts music, triggers idle fish-eye events and spawns bubbles while the
 * screen is pressed; during unpaused play it also spawns items and checks for game over. A round
 * starts when the play button opens the level picker and Action_SelectLevel calls StartGame. Pops
 * add points, while escaped bubbles or popped items cost one of three attempts. Much of the flow
 * waits on SoundsManager events whose finish callbacks hand touch and animation back. Records,
 * best level and daily attempts live in GameData.S.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Soomla.Store;

public class MiniGameMenu : MonoBehaviour
{
    public GameObject bubblePrefab;
    public List<GameObject> itemsPrefab;

    public UILabel labelScores;
    public UILabel labelRecord;
    public UILabel labelInfo;
    public UILabel labelLevel;

    public List<Transform> attemptsBubbles;

    public UISprite btnPlayIcon;
    public UISprite btnBackgroundMuiscIcon;

    public GameObject roof;

    public List<AudioClip> effectAudios;
    public AudioClip audioClipSmallBubbleSplash;

    /// <summary>
    /// isGame is true from Action_SelectLevel until a loss or win; isPause toggles inside a round
    /// through the play button.
    /// </summary>
    bool isGame = false;
    bool isPause = false;
    bool isGameNewRecord = false;
    int level = 0;
    /// <summary>
    /// nextLevelPoint counts scored pops in the current level and levelBubblesCount is its target;
    /// at level 3 the level advances after 60 pops.
    /// </summary>
    int nextLevelPoint = 0;
    int levelBubblesCount = 0;
    int points = 0;
    /// <summary>
    /// Scored pops since the last level change; drives the sound on every 15th pop.
    /// </summary>
    int bubblesCount = 0;
    DateTime nextFishEyeTime = DateTime.Now.AddSeconds (5);
    /// <summary>
    /// Also indexes attemptsBubbles: each miss hides the icon at attemptsCount-1, so that list
    /// needs at least three entries.
    /// </summary>
    int attemptsCount = 3;
    /// <summary>
    /// Bubbles and items are not spawned before these times.
    /// </summary>
    DateTime lastSpawnBubbleTime = DateTime.Now;
    DateTime lastSpawnItemTime = DateTime.Now;

    List<GameObject> bubbles = new List<GameObject> ();
    List<GameObject> items = new List<GameObject> ();
    /// <summary>
    /// Splash instances kept until their particle system stops, then destroyed by
    /// DestroyComplitedParticles.
    /// </summary>
    List<GameObject> particles = new List<GameObject> ();

    int difficultLevel = GameConsts.DifficultLevel_simple;
    /// <summary>
    /// Push given to each new bubble; starts at 5 and drops by the spawn delay after each spawn
    /// (see SpawnBubbles).
    /// </summary>
    float time_WindBarVert = 5f;

    /// <summary>
    /// Last entry added through name entry, handed to the top table menu.
    /// </summary>
    BubbleRecord _record;

    /// <summary>
    /// Refills the stored attempts to 3 only when no "gameBubble" item is owned, attempts are used
    /// up and the time set by StartGame, 24 hours after the last start, has passed. Ends by
    /// pressing play, so opening the menu leads straight to the level picker or the purchase panel.
    /// </summary>
    public void SetData()
    {
        if (GameData.S.bubbleState == null)
        {
            GameData.S.bubbleState = new BubbleState(3, DateTime.Now.ToBinary());
        }
        var last = GameData.S.bubbleState.LastActivation;
        if (StoreInventory.GetItemBalance ("gameBubble") <= 0 && GameData.S.bubbleState.Attempts <= 0 && DateTime.Now > DateTime.FromBinary (last))
        {
            GameData.S.bubbleState.Attempts = 3;
        }

        HideRoof();
        UpdateMusicButtonIcon ();

        level = difficultLevel;

        labelScores.text = string.Format(Localization.Get("bubbleGameScrores"), 0);
        labelRecord.text = string.Format(Localization.Get("bubbleGameRecord"), GameData.S.bubbleGameRecord);

        PlayMusic ("Audio/BubbleGame/S_Countrybumkin");
        OnBtnClickPlay ();
    }
    
    public void OnBtnClickPlay()
    {
        Debug.Log ("OnBtnClickPlay!");

        // Outside a round, with no owned item and no attempts left, only the purchase panel opens.
        if (!isGame && StoreInventory.GetItemBalance ("gameBubble") <= 0 && GameData.S.bubbleState.Attempts <= 0)
        {
            MiniGamePurchaseMenu.Create();
            return;
        }

        if (SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.GameBubbleItemShowRoof)
        {
            SoundsManager.GetInstance().StopInterrupt();
        }

        if (!isGame)
        {
            MiniGameLevelMenu.Create(GameData.S.bubbleGameBestLevel, Action_SelectLevel);
        }
        else
        {
            // Inside a round the button toggles pause: resuming clears leftover bubbles and allows
            // an immediate spawn, pausing mutes music and plays the pause event unless the roof
            // event is running.
            if(isPause)
            {
                RemoveBubbles();
                if(SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.GameBubbleItemShowRoof)
                {
                    World3D.Instance.catModel.GetComponent<Animation>().CrossFade("showBubbleBottle");
                }
                lastSpawnBubbleTime = DateTime.Now;
                isPause = false;
            }
            else
            {
                isPause = true;
                SoundManager.PlaySound("Audio/BubbleGame/FX04");
                SoundManager.PauseBackgroundMusic();
                if(SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.GameBubbleItemShowRoof)
                {
                    SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleClickMainBtn, string.Empty, true, Action_OnFinishedSoundPause);
                }
            }
            // Touch is reset so no bubble spawns until a new press.
            GameData.isTouchScreen = false;
            UpdateButtonIcons ();
        }

        // Moves the next idle fish-eye event 30 to 60 seconds away.
        NextFishEyeDelay ();
    }

    public void OnBtnClickBack()
    {
        Debug.Log ("OnBtnClickBack!");

        Destroy (gameObject);
    }

    public void OnBtnClickTop10()
    {
        Debug.Log ("OnBtnClickTop10!");
        
        MiniGameTopTableMenu.Create (GameData.S.topTable, _record);
    }

    public void OnBtnClickBackgroundMusic()
    {
        Debug.Log ("OnBtnClickBackgroundMusic!");
        
        SoundManager.SetEnableBackgroundMusic (!SoundManager.IsBackgroundMusicEnabled ());
        UpdateMusicButtonIcon ();
    }

    /// <summary>
    /// Resets per-round state. isGame stays false here; Action_SelectLevel sets it right after and
    /// also overrides the one-second spawn delay set below.
    /// </summary>
    void StartGame()
    {
        foreach(var item in attemptsBubbles)
        {
            item.gameObject.SetActive(true);
        }

        RemoveBubbles ();
        RemoveItems ();
        HideRoof ();

        attemptsCount = 3;
        bubblesCount = 0;
        isGameNewRecord = false;
        points = 0;

        level = difficultLevel;
        nextLevelPoint = 0;
        // Example: difficulty level 2 needs 40 scored pops to advance.
        levelBubblesCount = level * 20;
        lastSpawnBubbleTime = DateTime.Now.AddSeconds (1);
        lastSpawnItemTime = DateTime.Now.AddSeconds (RandomProvider.GetInstance ().Next (5, 10));
        
        labelScores.text = string.Format(Localization.Get("bubbleGameScrores"), 0);
        labelInfo.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
        labelInfo.gameObject.SetActive (false);
        isGame = false;
        isPause = false;
        GameData.isCatMovingToBubble = false;
        GameData.isCatMovingHome = false;

        // Each start uses one stored attempt and moves the refill time 24 hours ahead; with an
        // owned item and zero attempts, nothing is taken.
        if (GameData.S.bubbleState.Attempts > 0) {
            GameData.S.bubbleState.Attempts--;
            GameData.S.bubbleState.LastActivation = DateTime.Now.AddHours(24).ToBinary();
        }
        SetLevel (level);
    }

    void SetLevel(int level)
    {
        labelLevel.text = string.Format (Localization.Get("bubbleGameLevel"), level);
    }

    void PlaySoundPopBubbleRandom()
    {
        SoundManager.PlayEffectSound (effectAudios [RandomProvider.GetInstance ().Next (0, effectAudios.Count)]);
    }
    
    void PlaySoundPopItemRandom()
    {
    }

    /// <summary>
    /// Called through a bubble's pop callback. A false Remove means the bubble was already culled
    /// or cleared, so it is never scored twice. Only unpaused play scores; each pop adds the
    /// current level, so ten pops at level 4 give 40 points. The new-record sound plays once per
    /// round, and only when an earlier record above zero exists.
    /// </summary>
    void DestroyPopBubble(GameObject obj)
    {
        if (!bubbles.Remove (obj))
        {
            return;
        }
        if(isGame && !isPause)
        {
            bubblesCount ++;
            nextLevelPoint ++;
            
            points += 1 * level;
            labelScores.text = string.Format (Localization.Get ("bubbleGameScrores"), points);
            
            if(bubblesCount%15==0)
            {
                SoundManager.PlaySound("Audio/BubbleGame/Boll");
            }
            
            if(!isGameNewRecord && GameData.S != null && GameData.S.bubbleGameRecord>0 && GameData.S.bubbleGameRecord < points)
            {
                isGameNewRecord = true;
                SoundManager.PlaySound("Audio/BubbleGame/Winner02");
            }
        }
        SpawnSplash (new Vector3 (obj.transform.position.x, obj.transform.position.y, 0));
        PlaySoundPopBubbleRandom();
        Destroy (obj);
    }
    
    void DestroyPopItem(GameObject obj)
    {
        if (!items.Remove (obj))
        {
            return;
        }
        // Popping an item shows the roof by bringing its z to 0 and starts the roof event when no
        // other event plays; CreateMissBubble below then charges an attempt.
        if(isGame && !isPause && SoundsManager.GetInstance().CurrentEventState == SoundsManager.Event.NULL)
        {
            roof.transform.localPosition = new Vector3(roof.transform.localPosition.x, roof.transform.localPosition.y, 0);

            SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleItemShowRoof, string.Empty, true, Action_OnFinishedSoundStartRoof);
        }
        PlaySoundPopItemRandom();
        Destroy (obj);
        CreateMissBubble ();
    }
    
    /// <summary>
    /// Does nothing outside unpaused play or when no attempts remain. Example: with 3 attempts the
    /// icon at index 2 is hidden and splashed, leaving 2; all live bubbles are popped and the intro
    /// music restarts.
    /// </summary>
    void CreateMissBubble()
    {
        if (isGame && !isPause)
        {
            if(attemptsCount-1<0)
                return;

            attemptsCount--;
            attemptsBubbles[attemptsCount].gameObject.SetActive(false);
            SpawnSplash(attemptsBubbles[attemptsCount].transform.position);
            SoundManager.PlaySound("Audio/BubbleGame/No_OFF_A");
            RemoveBubbles();
            PlayMusic ("Audio/BubbleGame/S_Countrybumkin");
            if(SoundsManager.GetInstance().CurrentEventState == SoundsManager.Event.NULL)
            {
                SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleMisssedBubbleThenReturnStick, string.Empty, true, Action_OnFinishedSoundReturnCat);
            }
        }
    }
    
    /// <summary>
    /// Checked each unpaused frame; GameFinished treats zero attempts as a loss and anything else
    /// as a cleared level.
    /// </summary>
    bool IsGameOver()
    {
        return (attemptsCount<=0 || nextLevelPoint>=levelBubblesCount);
    }
    
    void GameFinished()
    {
        if (attemptsCount <= 0)
        {
            YouLoseAndReturnHome();
        }
        else
        {
            NextLevel();
        }
        // Both outcomes clear the level counters and touch and cat flags, then store any new
        // record and best level.
        bubblesCount = 0;
        nextLevelPoint = 0;
        GameData.isTouchScreen = false;
        GameData.isCatMovingToBubble = false;
        GameData.isCatMovingHome = false;

        SetLevel (level);
        UpdateRecord ();
        NextFishEyeDelay ();
    }

    void YouLoseAndReturnHome()
    {
        labelInfo.gameObject.SetActive(true);
        labelInfo.text = Localization.Get("bubbleGameYouLost");
        var scale = TweenScale.Begin(labelInfo.gameObject, 0.5f, new Vector3(2, 2, 2));
        scale.AddOnFinished(new EventDelegate.Callback(() => 
                                                       {
                                                       Destroy(scale);
                                                       }));

        isGame = false;
        isPause = false;

        SoundManager.PlaySound ("Audio/BubbleGame/OFF");
        SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleClickMainBtn, string.Empty, true, Action_ReturnHome);
        SoundManager.ResumeBackgroundMusic ();

        UpdateButtonIcons ();
        UpdateTopTable ();
    }

    /// <summary>
    /// Levels up to 20 continue; going past 20 ends the game as a win. Example: moving to level 5
    /// needs 100 pops, the first bubble waits 30/100 = 0.3 s and the first item 30/5 = 6 s.
    /// </summary>
    void NextLevel()
    {
        level ++;
        if (level <= 20)
        {
            levelBubblesCount = level * 20;
            lastSpawnBubbleTime = DateTime.Now.AddSeconds (30.0/(level*20));
            lastSpawnItemTime = DateTime.Now.AddSeconds (30f/level);

            labelInfo.gameObject.SetActive(true);
            labelInfo.text = string.Format(Localization.Get("bubbleGameLevelUp"), level);

            var scale = TweenScale.Begin(labelInfo.gameObject, 2, new Vector3(2, 2, 2));
            scale.AddOnFinished(new EventDelegate.Callback(() => 
                                                           {
                                                           labelInfo.text = string.Empty;
                                                           labelInfo.transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
                                                           Destroy(scale);
                                                           }));

            PlayMusic("Audio/BubbleGame/Loop2");
            SoundManager.PlaySound("Audio/BubbleGame/Winner01");
            SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleStartLevelNormal, string.Empty, true, Action_OnFinishedSoundNextLevel);
        }
        else
        {
            isGame = false;
            isPause = false;
			
            labelInfo.GetComponent<Renderer>().enabled = true;
            labelInfo.text = Localization.Get("bubbleGameYouWin");

            SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleClickMainBtn, string.Empty, true, Action_CardShow);
        }
    }

    /// <summary>
    /// The roof is hidden again. If the game was paused while the roof event ran, the pause event
    /// skipped then is played now.
    /// </summary>
    void Action_OnFinishedSoundStartRoof()
    {
        HideRoof ();
        if(isPause)
        {
            SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleClickMainBtn, string.Empty, true, Action_OnFinishedSoundPause);
        }
        else
        {
            GameData.isTouchScreen = false;
            World3D.Instance.catModel.GetComponent<Animation>().CrossFade("pushBubble");
        }
    }

    /// <summary>
    /// Fish-eye, pause, return home and win finishers all hide the bottle and stick and release
    /// touch.
    /// </summary>
    void Action_OnFinishedSoundStartFishEye()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.bottle.GetComponent<Renderer>().enabled = false;
        World3D.Instance.stick.GetComponent<Renderer>().enabled = false;
    }
    
    void Action_OnFinishedSoundPause()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.bottle.GetComponent<Renderer>().enabled = false;
        World3D.Instance.stick.GetComponent<Renderer>().enabled = false;
    }
    
    void Action_ReturnHome()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.bottle.GetComponent<Renderer>().enabled = false;
        World3D.Instance.stick.GetComponent<Renderer>().enabled = false;

        // Chains the return home event after the lost-game event finishes.
        SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleReturnHome, string.Empty, true, null);
    }
    
    void Action_OnFinishedSoundReturnCat()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.catModel.GetComponent<Animation>().CrossFade("pushBubble");
    }
    
    void Action_OnFinishedSoundNextLevel()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.catModel.GetComponent<Animation>().CrossFade("pushBubble");
    }

    /// <summary>
    /// Win path: after the event, the top table check may open name entry.
    /// </summary>
    void Action_CardShow()
    {
        GameData.isTouchScreen = false;
        World3D.Instance.bottle.GetComponent<Renderer>().enabled = false;
        World3D.Instance.stick.GetComponent<Renderer>().enabled = false;

        SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleYouWin, string.Empty, true);

        UpdateTopTable();
    }
    
    /// <summary>
    /// Works on a copy sorted highest first, so the stored table keeps its order. Name entry opens
    /// when the score beats any of the top ten or fewer than ten entries exist, provided points are
    /// above zero. Example: with ten entries whose lowest is 40, a score of 55 opens it and a score
    /// of 40 does not.
    /// </summary>
    void UpdateTopTable()
    {
        var tab = GameData.S.topTable != null ? new List<BubbleRecord> (GameData.S.topTable) : new List<BubbleRecord>();
        tab.Sort (SortTopTableCompare);

        var isNewRecord = false;
        var i = 0;
        foreach (var item in tab)
        {
            if(i>=10)
                break;
            if(this.points > item.points)
            {
                isNewRecord = true;
                break;
            }
            i++;
        }

        if ((tab.Count==0 && this.points > 0) || isNewRecord || (tab.Count<10 && this.points > 0))
        {
            MiniGameEnterNameMenu.Create(Action_EnterName);
        }
    }

    /// <summary>
    /// A z of 1000 keeps the roof out of view; DestroyPopItem sets it back to 0.
    /// </summary>
    void HideRoof()
    {
        roof.transform.localPosition = new Vector3(roof.transform.localPosition.x, roof.transform.localPosition.y, 1000);
    }

    /// <summary>
    /// Keeps the higher stored or current score and level; the best level is what MiniGameLevelMenu
    /// uses to unlock harder difficulties.
    /// </summary>
    void UpdateRecord()
    {
        if (GameData.S != null && GameData.S.bubbleGameRecord < this.points)
        {
            GameData.S.bubbleGameRecord = points;
            labelRecord.text = string.Format(Localization.Get("bubbleGameRecord"), GameData.S.bubbleGameRecord);
        }
        if (GameData.S != null && GameData.S.bubbleGameBestLevel < level)
        {
            GameData.S.bubbleGameBestLevel = level;
        }
    }
    
    void SpawnSplash(Vector3 point)
    {
        GameObject particle = (GameObject)Instantiate(Resources.Load("Prefabs/MiniGame/BubbleSplash"));
        particles.Add (particle);
        var system = particle.GetComponent<ParticleSystem>();
        
        particle.transform.position = new Vector3(point.x, point.y, particle.transform.position.z);
        system.Play();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so each bubble's position can still be read
    /// for its splash.
    /// </summary>
    void RemoveBubbles()
    {
        foreach (var item in bubbles)
        {
            Destroy(item);
            SpawnSplash(item.transform.position);
            PlaySoundPopBubbleRandom();
        }
        bubbles.Clear();
    }
    
    void RemoveItems()
    {
        foreach (var item in items)
        {
            Destroy(item);
        }
        items.Clear();
    }

    /// <summary>
    /// Culling, cleanup, music, fish-eye and bubble spawning run every frame, also when paused or
    /// between rounds; items and the game-over check need unpaused play.
    /// </summary>
    void UpdateParticleSystems()
    {
        DestroyOutOfScreensBubbles ();
        DestroyOutOfScreensItems ();
        DestroyComplitedParticles ();
        UpdateSounds ();
        UpdateFishEyes();
        UpdateLevelLabel();
        SpawnBubbles();

        if(!isGame || isPause)
        {
            return;
        }

        SpawnItem ();

        if (IsGameOver ())
        {
            GameFinished ();
        }
    }

    /// <summary>
    /// Spawns at most one bubble per call, only while no event other than fish-eye plays, after
    /// lastSpawnBubbleTime and while the screen is pressed; releasing resets the push to 5.
    /// </summary>
    public void SpawnBubbles()
    {
        if ((SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.NULL && SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.GameBubbleStartFishEye) || 
            (DateTime.Now < lastSpawnBubbleTime))
        {
            return;
        }

        if(!GameData.isTouchScreen)
        {
            time_WindBarVert = 5;
            return;
        }

        // Example at level 1 (1.5 s delay): pushes go 5, 3.5, 2, 0.5, then the value falls to -1
        // and is reset to 5 before the next spawn.
        time_WindBarVert = time_WindBarVert<0 ? 5 : time_WindBarVert;

        var go = NGUITools.AddChild (gameObject, bubblePrefab);
        bubbles.Add (go);
        var bubble = go.GetComponent<Bubble>();
        bubble.SetData(() => DestroyPopBubble(go));
        go.transform.position = new Vector3 (World3D.Instance.bubbleSpawnPoint.transform.position.x, 
                                               World3D.Instance.bubbleSpawnPoint.transform.position.y, 
                                               go.transform.position.z);

        // Example: level 4 gives a speed of 70.
        var rndCoef = 5.0f;
        var speed = 50 + level * rndCoef;
        var maxAngel = 360;
        bubble.SpeedX = speed;
        bubble.SpeedY = speed;
        bubble.AngelX = RandomProvider.GetInstance().Next(-maxAngel, maxAngel);
        bubble.AngelY = RandomProvider.GetInstance().Next(-maxAngel, maxAngel);
        bubble.Impule = new Vector3(time_WindBarVert, time_WindBarVert, 0);

        // Example: level 1 waits 1.5 s between bubbles, level 3 waits 0.5 s.
        var nextDelaySec = 30.0f/(level*20);
        lastSpawnBubbleTime = DateTime.Now.AddSeconds(nextDelaySec);
        time_WindBarVert -= nextDelaySec;
        // True only when the next spawn is more than 3 seconds away.
        GameData.isCatMovingToBubble = lastSpawnBubbleTime.Subtract(DateTime.Now).TotalSeconds>3;

        SpawnSplash(World3D.Instance.bubbleSpawnPoint.transform.position);
    }

    /// <summary>
    /// Spawns one random item prefab. Its pop callback routes to DestroyPopItem, and the next item
    /// waits max(20 - level, 1) × 3 s, so level 5 waits 45 s and level 19 or higher waits 3 s.
    /// </summary>
    void SpawnItem()
    {
        if (DateTime.Now < lastSpawnItemTime)
        {
            return;
        }

        var go = NGUITools.AddChild (gameObject, itemsPrefab[RandomProvider.GetInstance().Next(0, itemsPrefab.Count)]);
        go.GetComponentInChildren<Item>().SetData(() => DestroyPopItem(go));

        items.Add (go);

        go.GetComponent<Rigidbody2D>().AddForce(Vector3.one, ForceMode2D.Impulse);
        go.GetComponent<Rigidbody2D>().AddTorque(RandomProvider.GetInstance().Next(-10, 10));
        
        var minTime = 3f * 1000;
        var addTime = Mathf.Max(20 - level, 1) * minTime;
        lastSpawnItemTime = DateTime.Now.AddMilliseconds(addTime);
    }

    /// <summary>
    /// Also consumes the cat-return flag with a splash at the spawn point. Bounds are half the view
    /// size around the local origin. At most one escaped bubble is culled per frame; breaking right
    /// after Remove stops the foreach before the changed list would make it throw.
    /// </summary>
    void DestroyOutOfScreensBubbles()
    {
        if (GameData.isCatMovingHome == true)
        {
            SpawnSplash(World3D.Instance.bubbleSpawnPoint.transform.position);
            GameData.isCatMovingHome = false;
        }

        if (bubbles.Count == 0)
        {   
            return;
        }
        
        var width = World3D.Instance.viewBounds.width / 2;
        var height = World3D.Instance.viewBounds.height / 2;
        foreach (var item in bubbles)
        {
            var point = item.transform.localPosition;
            if (point.x < -width || point.y < -height || point.x > width || point.y > height)
            {
                CreateMissBubble();
                Destroy(item);
                bubbles.Remove(item);
                break;
            }
        }

        foreach (var item in bubbles)
        {
            var bubble = item.GetComponent<Bubble>();
            var speedX = bubble.SpeedX * Mathf.Cos (bubble.AngelX) * Time.deltaTime;
            var speedY = bubble.SpeedY * Mathf.Sin (bubble.AngelY) * Time.deltaTime;
            speedX += bubble.Impule.x;
            speedY += bubble.Impule.y;
            
            item.transform.localPosition = new Vector3(
                item.transform.localPosition.x + speedX,
                item.transform.localPosition.y + speedY,
                item.transform.localPosition.z);
            
            // A positive push shrinks by 0.1 per frame, so a push of 5 lasts about 50 frames; a
            // negative remainder is cleared to zero.
            if(bubble.Impule.x>0.0f)
            {
                bubble.Impule = new Vector3(
                    bubble.Impule.x - 0.1f,
                    bubble.Impule.y - 0.1f,
                    bubble.Impule.z - 0.1f);
            }
            else if(bubble.Impule.x<0.0f)
            {
                bubble.Impule = Vector3.zero;
            }
        }
    }
    
    /// <summary>
    /// Items are culled only below the bottom edge, at most one per frame, and without costing an
    /// attempt.
    /// </summary>
    void DestroyOutOfScreensItems()
    {
        if (items.Count == 0)
        {   
            return;
        }
        
        var width = World3D.Instance.viewBounds.width / 2;
        var height = World3D.Instance.viewBounds.height / 2;
        foreach (var item in items)
        {
            if (item.transform.localPosition.y < -height)
            {
                Destroy(item);
                items.Remove(item);
                break;
            }
        }
    }
    
    void DestroyComplitedParticles()
    {
        if (particles.Count == 0)
        {   
            return;
        }
        
        // Stopped systems are collected first so the list is not changed while it is being
        // enumerated.
        List<GameObject> arr = new List<GameObject> ();
        foreach (var item in particles)
        {
            var system = item.GetComponent<ParticleSystem>();
            if(!system.IsAlive())
            {
                arr.Add(item);
            }
        }
        foreach (var item in arr)
        {
            Destroy(item);
            particles.Remove(item);
        }
    }
    
    /// <summary>
    /// Restarts the looping main music during unpaused play when music is enabled and nothing is
    /// playing.
    /// </summary>
    void UpdateSounds()
    {
        if (!isGame || isPause || !SoundManager.IsBackgroundMusicEnabled() || SoundManager.IsMusicPlaying())
        {
            return;
        }

        PlayMusic("Audio/BubbleGame/LoopMain", true);
    }
    
    /// <summary>
    /// Fires only outside active play with no event running. Setting lastSpawnBubbleTime to now
    /// lets bubbles spawn at once, since SpawnBubbles accepts the fish-eye event state.
    /// </summary>
    void UpdateFishEyes()
    {
        if((isGame && !isPause) || SoundsManager.GetInstance().CurrentEventState != SoundsManager.Event.NULL)
        {
            return;
        }

        if (DateTime.Now < nextFishEyeTime)
        {
            return;
        }
        time_WindBarVert = 5;
        NextFishEyeDelay ();

        lastSpawnBubbleTime = DateTime.Now;

        SoundsManager.GetInstance().Play (SoundsManager.Event.GameBubbleStartFishEye, string.Empty, true, Action_OnFinishedSoundStartFishEye);
    }

    void NextFishEyeDelay()
    {
        nextFishEyeTime = DateTime.Now.AddSeconds (RandomProvider.GetInstance ().Next (30, 60));
    }

    /// <summary>
    /// Does nothing when music is off; the loop flag is set before the clip starts.
    /// </summary>
    void PlayMusic(string clipName, bool afterClipIsLooped = false)
    {
        if (!SoundManager.IsBackgroundMusicEnabled())
        {
            return;
        }
        SoundManager.instance.soundSource.loop = afterClipIsLooped;
        SoundManager.PlaySound ((AudioClip)Resources.Load (clipName));
    }

    /// <summary>
    /// A level of zero or below shows the chosen difficulty instead.
    /// </summary>
    void UpdateLevelLabel()
    {
        SetLevel (level <= 0 ? difficultLevel : level);
    }

    void Update()
    {
        UpdateParticleSystems ();
    }

    void UpdateMusicButtonIcon()
    {
        btnBackgroundMuiscIcon.spriteName = SoundManager.IsBackgroundMusicEnabled() ? "btnMusicOff" : "btnMusicOn";
    }
    
    void UpdateButtonIcons()
    {
        if (isGame && !isPause) {
            btnPlayIcon.spriteName = "btnPauseCircle";
        } else {
            btnPlayIcon.spriteName = "btnPlayCircle";
        }
    }

    /// <summary>
    /// Whichever way the menu closes, the record is updated first and then all game data is saved.
    /// </summary>
    void OnDestroy()
    {
        UpdateRecord ();
        GameData.Save ();
    }

    /// <summary>
    /// Touch state read by SpawnBubbles: bubbles only spawn while it is true.
    /// </summary>
    void OnPress(bool isPressed)
    {
        GameData.isTouchScreen = isPressed;
    }

    /// <summary>
    /// Runs after the level picker's selection; it starts the round, allows an immediate spawn and
    /// only then marks the game active.
    /// </summary>
    void Action_SelectLevel(int difficult)
    {
        difficultLevel = difficult;
        StartGame ();
        lastSpawnBubbleTime = DateTime.Now;
        World3D.Instance.catModel.GetComponent<Animation>().CrossFade("showBubbleBottle");
        isGame = true;
        UpdateButtonIcons ();
    }
    
    /// <summary>
    /// Comparing right to left sorts in descending order of points.
    /// </summary>
    static int SortTopTableCompare(BubbleRecord left, BubbleRecord right)
    {
        return right.points.CompareTo (left.points);
    }

    /// <summary>
    /// Adds the new entry to the stored table, creating the table if needed, and keeps it in
    /// _record so the top-ten button shows the same entry.
    /// </summary>
    void Action_EnterName(string name)
    {
        GameData.S.topTable = GameData.S.topTable ?? new List<BubbleRecord>();
        _record = new BubbleRecord(name, points);
        GameData.S.topTable.Add(_record);
        MiniGameTopTableMenu.Create (GameData.S.topTable, _record);
    }
}
