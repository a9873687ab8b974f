/*
 * Plays sound effects and background music in response to game events delivered through
 * EventAggregator. Start subscribes each handler and OnDestroy removes the same handler for each
 * event, and the object is kept alive across scene loads. When a slot loads, it supplies a theme
 * pack whose clips take priority, and many handlers fall back to inspector-assigned default clips
 * when the pack or its clip is null. Two GameSound handles carry state between handlers:
 * currentBackground for the music loop and reelsRotation for the looping reel sound. These handles
 * are replaced or faded as slots, spins and bonus games start and end.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set in OnSlotLoaded and cleared in OnSlotUnloaded, so null means no slot is loaded; handlers
    /// that test it then use the default clips, while handlers that read it directly require a
    /// loaded slot.
    /// </summary>
    private GameResourcesPack themePack;
    /// <summary>
    /// Default clips assigned in the inspector, used when the theme pack has no matching clip; the
    /// lobby, coin and wheel clips have no theme counterpart and always play as assigned.
    /// </summary>
    public AudioClip defaultButtonClick;
    public AudioClip dialogShow;
    public AudioClip dialogHide;
    public AudioClip lobbyBonusCollect;
    public AudioClip collectCoin;
    public AudioClip wheelOfFortune;
    public AudioClip wheelOfFortuneFinish;

    public AudioClip defaultOnSpinClick;
    public AudioClip defaultOnStopClick;
    public AudioClip defaultStartRotation;
    public AudioClip defaultReelsRotation;
    public AudioClip defaultReelsAnticipition;
    public AudioClip defaultWinCombination;
    public AudioClip defaultWin;
    public AudioClip defaultBigWin;
    public AudioClip defaultMegaWin;
    public AudioClip defaultButtonLine;
    public AudioClip defaultButtonBet;
    public AudioClip defaultDoubleWin;
    public AudioClip defaultDoubleLoose;
    public AudioClip levelUP;
    public AudioClip artifact;

    /// <summary>
    /// Indexed by reel number 0 to 4 in OnReelSingleStop; a theme's single reelSingleStop clip
    /// overrides all five.
    /// </summary>
    [Header("Reels"), Space(10)]
    public AudioClip defaultReelStop0;
    public AudioClip defaultReelStop1;
    public AudioClip defaultReelStop2;
    public AudioClip defaultReelStop3;
    public AudioClip defaultReelStop4;

    /// <summary>
    /// Read only by OnStartBonusGame; the coin game has its own start clip but shares
    /// defaultBackgroundMinigame.
    /// </summary>
    [Header("MiniGames"), Space(10)]
    public AudioClip defaultStartMiniGame;
    public AudioClip defaultBackgroundMinigame;
    public AudioClip boxStartMiniGame;
    public AudioClip boxBackgroundMinigame;
    public AudioClip coinStartMiniGame;

    /// <summary>
    /// Played as assigned by the Show handlers, with no theme override.
    /// </summary>
    [Space(10)]
    public AudioClip wildFlash;
    public AudioClip bonusFlash;
    public AudioClip scatterFlash;
    public AudioClip boostMultiplier;

    /// <summary>
    /// Played by OnHighLightScatters for symbol ids 12 and 11.
    /// </summary>
    [Space(10)]
    public AudioClip extraScatter;
    public AudioClip extraBonus;

    /// <summary>
    /// Handle of the music track last started; replaced on slot load and on bonus game start and
    /// finish, and faded on music off and slot unload.
    /// </summary>
    private GameSound currentBackground = null;
    /// <summary>
    /// Handle of the looping reel sound started on each spin; the anticipation handler swaps it for
    /// another loop, so it may hold either clip when the reels stop.
    /// </summary>
    private GameSound reelsRotation = null;

    /// <summary>
    /// Subscriptions happen in Start, so only events raised after this object's first frame reach
    /// these handlers.
    /// </summary>
    private void Start()
    {
        // Keeps the manager and its subscriptions alive when scenes change, so music and handles
        // survive loading a slot scene.
        DontDestroyOnLoad(gameObject);
        
        EventAggregator.AddListener(ESlotEvent.SlotEventSettingsMusicOn, OnMusicOn);
        EventAggregator.AddListener(ESlotEvent.SlotEventSettingsMusicOff, OnMusicOff);
        EventAggregator.AddListener(ESlotEvent.SlotEventOnSlotLoaded, OnSlotLoaded);
        EventAggregator.AddListener(ESlotEvent.SlotEventOnSlotUnloaded, OnSlotUnloaded);
        EventAggregator.AddListener(ESlotEvent.SlotEventStartFreeSpins, OnStartFreeSpins);
        EventAggregator.AddListener(ESlotEvent.SlotEventFinishFreeSpins, OnFinishFreeSpins);
        EventAggregator.AddListener(ESlotEvent.SlotEventLinesClick, OnLinesClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventBetClick, OnBetClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventMaxBetClick, OnMaxBetClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventSpinClick, OnSpinClick);
        // SlotEventSpin has a second listener further down: OnSpin plays the one-shot start clip
        // and OnReelStartRotation starts the loop.
        EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.AddListener(ESlotEvent.SlotEventRealStopClick, OnStopClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventWin, OnWin);
        EventAggregator.AddListener(ESlotEvent.SlotEventBigWin, OnBigWin);
        EventAggregator.AddListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);
        EventAggregator.AddListener(ESlotEvent.DialogShow, OnDialogShow);
        EventAggregator.AddListener(ESlotEvent.DialogHide, OnDialogHide);
        EventAggregator.AddListener(ESlotEvent.SlotEventReelStopSingleSound, OnReelSingleStop);
        EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, OnReelStopRotation);
        EventAggregator.AddListener(ESlotEvent.SlotEventSpin, OnReelStartRotation);
        EventAggregator.AddListener(ESlotEvent.AnticipationBegin, OnReelAnticipation);
        EventAggregator.AddListener(ESlotEvent.SlotEventButtonClick, OnButtonClick);
        EventAggregator.AddListener(ESlotEvent.SlotEventBonusCollect, OnCollectDailyBonus);
        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightCoin, OnCollectCoin);
        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, OnHighLightScatters);
        EventAggregator.AddListener(ESlotEvent.SlotEventStartWheelOfFortune, OnStartWheelOfFortune);
        EventAggregator.AddListener(ESlotEvent.SlotEventFinishWheelOfFortune, OnFinishWheelOfFortune);
        EventAggregator.AddListener(ESlotEvent.SlotEventDoubleWin, OnDoubleWin);
        EventAggregator.AddListener(ESlotEvent.SlotEventDoubleLoose, OnDoubleLoose);
        EventAggregator.AddListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowArtefact, OnArtifact);
        EventAggregator.AddListener(ESlotEvent.SlotEventStartBonusGame, OnStartBonusGame);
        EventAggregator.AddListener(ESlotEvent.SlotEventFinishBonusGame, OnFinishBonusGame);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWildFlash, OnShowWildFlash);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowBonusFlash, OnShowBonusFlash);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowScatterFlash, OnShowScatterFlash);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowBoostMultiplier, OnShowBoostMultiplier);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, OnShowWinCombination);
    }

    /// <summary>
    /// Removes the same event and handler pairs that Start adds; any listener added in Start needs
    /// a matching removal here.
    /// </summary>
    private void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSettingsMusicOn, OnMusicOn);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSettingsMusicOff, OnMusicOff);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventOnSlotLoaded, OnSlotLoaded);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventOnSlotUnloaded, OnSlotUnloaded);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartFreeSpins, OnStartFreeSpins);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFinishFreeSpins, OnFinishFreeSpins);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLinesClick, OnLinesClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBetClick, OnBetClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventMaxBetClick, OnMaxBetClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinClick, OnSpinClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventRealStopClick, OnStopClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventWin, OnWin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBigWin, OnBigWin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventMegaWin, OnMegaWin);
        EventAggregator.RemoveListener(ESlotEvent.DialogShow, OnDialogShow);
        EventAggregator.RemoveListener(ESlotEvent.DialogHide, OnDialogHide);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventReelStopSingleSound, OnReelSingleStop);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventAllReelsStop, OnReelStopRotation);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, OnReelStartRotation);
        EventAggregator.RemoveListener(ESlotEvent.AnticipationBegin, OnReelAnticipation);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventButtonClick, OnButtonClick);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventBonusCollect, OnCollectDailyBonus);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightCoin, OnCollectCoin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, OnHighLightScatters);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartWheelOfFortune, OnStartWheelOfFortune);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFinishWheelOfFortune, OnFinishWheelOfFortune);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventDoubleWin, OnDoubleWin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventDoubleLoose, OnDoubleLoose);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLevelUp, OnLevelUp);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowArtefact, OnArtifact);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStartBonusGame, OnStartBonusGame);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventFinishBonusGame, OnFinishBonusGame);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWildFlash, OnShowWildFlash);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowBonusFlash, OnShowBonusFlash);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowScatterFlash, OnShowScatterFlash);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowBoostMultiplier, OnShowBoostMultiplier);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, OnShowWinCombination);
    }

    private void OnMusicOn(EventMessage mes)
    {
        // Acts only while a slot is loaded, passing a null message because the callee does not
        // read it.
        if (themePack != null)
        {
            OnStartFreeSpins(null);
        }
    }

    private void OnMusicOff(EventMessage mes)
    {
        // Fades the music over 0.3 seconds; the handle is kept, so currentBackground still refers
        // to the faded track.
        if (themePack != null && currentBackground != null)
        {
            currentBackground.FadeOut(0.3f, false);
        }
    }


    /// <summary>
    /// Casts the message to MessageOnSlotLoaded, so this event must carry that type. The free-spins
    /// background is chosen when the current game has free spins left: for example, free_spins of 3
    /// picks backgroundFreeSpins, and 0 picks backgroundNormal. Any previous handle is overwritten
    /// here without a fade.
    /// </summary>
    private void OnSlotLoaded(EventMessage mes)
    {
        themePack = ((MessageOnSlotLoaded)mes).pack;
        currentBackground = GameSound.PlayMusic(SlotGame.current.free_spins > 0 ? themePack.backgroundFreeSpins : themePack.backgroundNormal, true, false, 1f, 0.6f);
    }

    /// <summary>
    /// Fades the music over 0.3 seconds, then clears themePack so guarded handlers revert to
    /// default clips; currentBackground keeps its handle.
    /// </summary>
    private void OnSlotUnloaded(EventMessage mes)
    {
        if (currentBackground != null)
        {
            currentBackground.FadeOut(0.3f, false);
        }
        themePack = null;
    }

    private void OnStartFreeSpins(EventMessage mes)
    {
    }

    private void OnFinishFreeSpins(EventMessage mes)
    {
    }

    /// <summary>
    /// Reads themePack without a null test, so a spin requires a loaded slot. The handle is stored
    /// so that anticipation and all-reels-stop can act on this loop.
    /// </summary>
    private void OnReelStartRotation(EventMessage mes)
    {
        reelsRotation = GameSound.PlayFX(themePack.reelRotation != null ? themePack.reelRotation : defaultReelsRotation, loop: true);
    }

    /// <summary>
    /// Replaces the rotation loop with the anticipation loop only when a reel sound is active and
    /// its name differs from the anticipation clip's name. When the names match, nothing is
    /// restarted, so repeated AnticipationBegin events leave the playing loop alone.
    /// </summary>
    private void OnReelAnticipation(EventMessage mes)
    {
        AudioClip replacingAnticipation = themePack.reelAnticipation != null ? themePack.reelAnticipation : defaultReelsAnticipition;
        if (
            themePack != null &&
            replacingAnticipation != null &&
            reelsRotation != null &&
            reelsRotation.name != replacingAnticipation.name
        )
        {
            // Stops the current loop with a zero-length fade before the new loop takes over the
            // same field, so OnReelStopRotation later fades whichever loop is playing.
            reelsRotation.FadeOut(0f, true);
            reelsRotation = GameSound.PlayFX(replacingAnticipation, loop: true);
        }
    }

    /// <summary>
    /// Fades whichever loop reelsRotation holds over 0.1 seconds; the handle is not cleared.
    /// </summary>
    private void OnReelStopRotation(EventMessage mes)
    {
        if (reelsRotation != null)
        {
            reelsRotation.FadeOut(0.1f, true);
        }
    }

    /// <summary>
    /// Picks the stop clip by reelID, then lets the theme clip override it. For example, reelID 2
    /// with no theme clip plays defaultReelStop2, and with a theme clip every reel plays that clip.
    /// A reelID outside 0 to 4 leaves the clip null unless the theme supplies one.
    /// </summary>
    private void OnReelSingleStop(EventMessage mes)
    {
        MessageReelStop mrs = (MessageReelStop)mes;
        AudioClip clip = null;
        switch (mrs.reelID)
        {
            case 0: clip = defaultReelStop0; break;
            case 1: clip = defaultReelStop1; break;
            case 2: clip = defaultReelStop2; break;
            case 3: clip = defaultReelStop3; break;
            case 4: clip = defaultReelStop4; break;
        }
        if (themePack.reelSingleStop != null)
        {
            clip = themePack.reelSingleStop;
        }
        GameSound.PlayFX(clip);
    }

    private void OnWin(EventMessage mes)
    {
        // Only a total_win above zero plays a sound; a spin with zero win stays silent.
        if (((MessageSpinResult)mes).total_win > 0)
        {
            GameSound.PlayFX(themePack.win != null ? themePack.win : defaultWin);
        }
    }

    private void OnButtonClick(EventMessage mes)
    {
        // Checks themePack for null, so button clicks also sound in the lobby when no slot is
        // loaded.
        GameSound.PlayFX((themePack != null && themePack.buttonDefault != null) ? themePack.buttonDefault : defaultButtonClick);
    }

    private void OnBetClick(EventMessage mes)
    {
        // Bet and max bet share the buttonBet clip and its default.
        AudioClip clip = (themePack != null && themePack.buttonBet != null) ? themePack.buttonBet : defaultButtonBet;
        GameSound.PlayFX(clip);
    }

    private void OnMaxBetClick(EventMessage mes)
    {
        AudioClip clip = (themePack != null && themePack.buttonBet != null) ? themePack.buttonBet : defaultButtonBet;
        GameSound.PlayFX(clip);
    }

    private void OnLinesClick(EventMessage mes)
    {
        // Uses the theme's line-button clip when present, else defaultButtonLine.
        AudioClip clip = (themePack != null && themePack.buttonLine != null) ? themePack.buttonLine : defaultButtonLine;
        GameSound.PlayFX(clip);
    }

    private void OnSpinClick(EventMessage mes)
    {
        // Reads themePack directly, so spin clicks require a loaded slot.
        GameSound.PlayFX(themePack.buttonSpin != null ? themePack.buttonSpin : defaultOnSpinClick);
    }

    private void OnSpin(EventMessage mes)
    {
        // Has no theme override; the start clip plays only when one is assigned in the inspector.
        if (defaultStartRotation != null)
        {
            GameSound.PlayFX(defaultStartRotation);
        }
    }

    private void OnStopClick(EventMessage mes)
    {
        // Reads themePack directly, like the spin click.
        GameSound.PlayFX(themePack.buttonStop != null ? themePack.buttonStop : defaultOnStopClick);
    }

    /// <summary>
    /// Chooses the clip in priority order: the dialog's own open sound, then the theme's
    /// windowOpen, then dialogShow. The exact GetType comparison means that a subclass of
    /// MessageDialog skips the dialog's own sound and falls through to the theme or default clip.
    /// </summary>
    private void OnDialogShow(EventMessage mes)
    {
        AudioClip clip = null;
        if (mes != null &&
            mes.GetType() == typeof (MessageDialog) &&
            ((MessageDialog) mes).dialog.customSoundOpenDialog != null)
        {
            //Если в префабе диалога установлен звук перехода - используем его
            clip = ((MessageDialog) mes).dialog.customSoundOpenDialog;
        }
        else
        {
            clip = (themePack != null && themePack.windowOpen != null) ? themePack.windowOpen : dialogShow;
        }

        GameSound.PlayFX(clip);
    }

    /// <summary>
    /// Mirrors OnDialogShow with the close sounds, in the same priority order and with the same
    /// exact-type test.
    /// </summary>
    private void OnDialogHide(EventMessage mes)
    {
        AudioClip clip = null;
        if (mes != null &&
            mes.GetType() == typeof (MessageDialog) &&
            ((MessageDialog) mes).dialog.customSoundCloseDialog != null)
        {
            //Если в префабе диалога установлен звук перехода - используем его
            clip = ((MessageDialog) mes).dialog.customSoundCloseDialog;
        }
        else
        {
            clip = (themePack != null && themePack.windowClose != null) ? themePack.windowClose : dialogHide;
        }

        GameSound.PlayFX(clip);
    }

    private void OnBigWin(EventMessage mes)
    {
        // Uses the theme's bigWin clip when present, else defaultBigWin.
        AudioClip clip = (themePack != null && themePack.bigWin != null) ? themePack.bigWin : defaultBigWin;
        GameSound.PlayFX(clip);
    }

    private void OnMegaWin(EventMessage mes)
    {
        // Uses the theme's megaWin clip when present, else defaultMegaWin.
        AudioClip clip = (themePack != null && themePack.megaWin != null) ? themePack.megaWin : defaultMegaWin;
        GameSound.PlayFX(clip);
    }

    private void OnCollectDailyBonus(EventMessage mes)
    {
        // Lobby and coin sounds ignore the theme pack entirely.
        GameSound.PlayFX(lobbyBonusCollect);
    }

    private void OnCollectCoin(EventMessage mes)
    {
        GameSound.PlayFX(collectCoin);
    }

    private void OnHighLightScatters(EventMessage mes)
    {
        MessageHightLightSymbols hls = (MessageHightLightSymbols)mes;
        // Symbol ids other than 12 and 11 play nothing, and since the two tests are on different
        // ids, at most one clip plays per message.
        if (hls.symbol_id == 10 + 2)//Scatter
        {
            GameSound.PlayFX(extraScatter);
        }

        if (hls.symbol_id == 10 + 1)//Bonus
        {
            GameSound.PlayFX(extraBonus);
        }
    }

    private void OnStartWheelOfFortune(EventMessage mes)
    {
        // Wheel start and finish use fixed clips with no theme override.
        GameSound.PlayFX(wheelOfFortune);
    }

    private void OnFinishWheelOfFortune(EventMessage mes)
    {
        GameSound.PlayFX(wheelOfFortuneFinish);
    }

    private void OnDoubleWin(EventMessage mes)
    {
        // Double win and loss follow the usual fallback: the theme clip if one is loaded, else the
        // default.
        AudioClip clip = (themePack != null && themePack.doubleWin != null) ? themePack.doubleWin : defaultDoubleWin;
        GameSound.PlayFX(clip);
    }

    private void OnDoubleLoose(EventMessage mes)
    {
        AudioClip clip = (themePack != null && themePack.doubleLoose != null) ? themePack.doubleLoose : defaultDoubleLoose;
        GameSound.PlayFX(clip);
    }

    private void OnLevelUp(EventMessage mes)
    {
        // Level-up and artifact clips are optional; when one is unassigned, its event is silent.
        if (levelUP != null)
        {
            GameSound.PlayFX(levelUP);
        }
    }

    private void OnArtifact(EventMessage mes)
    {
        if (artifact != null)
        {
            GameSound.PlayFX(artifact);
        }
    }

    /// <summary>
    /// Casts the message to MessageStartBonusGame. The switch maps BonusGameBoxes to the box start
    /// and box background clips, and BonusGameCoin to the coin start clip with the default
    /// background. Match3 and any other type get the default start and background clips. The old
    /// music then fades over 0.3 seconds while the minigame track starts and fades in over 4
    /// seconds.
    /// </summary>
    private void OnStartBonusGame(EventMessage mes)
    {
        MessageStartBonusGame msg = (MessageStartBonusGame)mes;
        AudioClip backgroundMinigame;
        switch (msg.gameType)
        {
            case EDialogType.BonusGameBoxes: 
                GameSound.PlayFX(boxStartMiniGame); 
                backgroundMinigame = boxBackgroundMinigame;
                break;
            case EDialogType.BonusGameCoin: 
                GameSound.PlayFX(coinStartMiniGame);
                backgroundMinigame = defaultBackgroundMinigame;
                break;
            case EDialogType.BonusGameMatch3:
            default: 
                GameSound.PlayFX(defaultStartMiniGame);
                backgroundMinigame = defaultBackgroundMinigame;
                break;
        }
        if (currentBackground != null)
        {
            currentBackground.FadeOut(0.3f, true);
        }
        // Null checks follow because PlayMusic's result is guarded before use; the fade-in is
        // skipped when no handle comes back.
        currentBackground = GameSound.PlayMusic(backgroundMinigame, true, false, 1f, 1f);
        if (currentBackground != null)
        {
            currentBackground.FadeIn(4f);
        }
    }

    /// <summary>
    /// Fades the minigame music over 1 second and restarts backgroundNormal with a 1 second
    /// fade-in. Unlike OnSlotLoaded, this does not check free spins, and it reads themePack
    /// directly, so a slot must be loaded.
    /// </summary>
    private void OnFinishBonusGame(EventMessage mes)
    {
        if (currentBackground != null)
        {
            currentBackground.FadeOut(1f, true);
        }
        currentBackground = GameSound.PlayMusic(themePack.backgroundNormal, true, false, 1f, 1f);
        if (currentBackground != null)
        {
            currentBackground.FadeIn(1f);
        }
    }

    /// <summary>
    /// The flash, boost and win-combination handlers each play their inspector clip directly, with
    /// no theme lookup and no null test of their own.
    /// </summary>
    private void OnShowWildFlash(EventMessage mes) {
        GameSound.PlayFX(wildFlash);
    }

    private void OnShowBonusFlash(EventMessage mes) {
        GameSound.PlayFX(bonusFlash);
    }

    private void OnShowScatterFlash(EventMessage mes) {
        GameSound.PlayFX(scatterFlash);
    }

    private void OnShowBoostMultiplier(EventMessage mes) {
        GameSound.PlayFX(boostMultiplier);
    }

    /// <summary>
    /// Plays defaultWinCombination for every win-combination event; the theme pack is not
    /// consulted.
    /// </summary>
    private void OnShowWinCombination(EventMessage mes) {
        GameSound.PlayFX(defaultWinCombination);
    }
}
