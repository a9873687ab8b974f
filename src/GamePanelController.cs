/*
 * Drives a slide-out side panel that shows a skull counter and a jackpot amount, and flies
 * collected coins from a reel symbol into it. Awake registers event-aggregator listeners and the
 * SlotGame win handler, and OnDestroy removes them. Start adds the panel to the parent group and
 * derives the open position from the closed one. Button clicks toggle the panel with tweens whose
 * finish callback clears the busy flag. A highlight-coin event spawns a coin and runs a coroutine
 * that shows the panel, flies the coin to the skull image, hides it, resets at ten and resumes the
 * event queue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class GamePanelController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static GamePanelController current;

    public UI2DSprite skulImage;
    public UILabel skulCounter;
    public GameObject panel;
    public GameObject content;
    /// <summary>
    /// Set as soon as a tween starts, not when it finishes.
    /// </summary>
    private bool isVisible = false;
    /// <summary>
    /// Blocks button toggles until OnFinishVisibleProcess runs.
    /// </summary>
    private bool inProcess = false;
    public Transform parentTransform;

    public UIButton openButton;

    public GameObject closeButton;

    private GamePanelGroup group;

    public GameObject coinAnimation;

    [Space(5)]
    public UIButton jackpotButton;
    public GameObject JackpotObject;
    public UILabel JackpotLabel;

    public AudioClip panelSound;
    public AudioClip coinsSound;
    public AudioClip coinsFlySound;
    public AudioClip shotSound;

    private GameObject go_coin;

    /// <summary>
    /// Both positions are overwritten in Start: a panel placed at (-310, 6) gets hidePosition
    /// (-310, 6) and visiblePosition (-6, 6).
    /// </summary>
    private Vector2 visiblePosition = new Vector2(-6f, 6f);
    private Vector2 hidePosition = new Vector2(-310f, 6f);

    private bool longAnimation = false;
    /// <summary>
    /// False while a coin animation runs; Hide and DeepHide return early meanwhile.
    /// </summary>
    private bool canCloseByButton = true;

    /// <summary>
    /// Start value for the jackpot label tween, so the label counts up from the previous amount.
    /// </summary>
    private float old_coin_win_value;


    #region Events

    // when component instantiated
    void Awake() {
        current = this;
        closeButton.SetActive(false);
        content.SetActive(false);
        EventAggregator.AddListener(ESlotEvent.SlotEventLockButtons, this.OnLockButtons);
        EventAggregator.AddListener(ESlotEvent.SlotEventUnlockButtons, this.OnUnlockButtons);
        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightCoin, this.OnRecieveNewCoin);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, this.ForceHide);

        
        SlotGame.OnCoinWinChange += OnCoinWinChange;
    }

    // when component destroying
    void OnDestroy() {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockButtons, this.OnLockButtons);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventUnlockButtons, this.OnUnlockButtons);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightCoin, this.OnRecieveNewCoin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, this.ForceHide);
        SlotGame.OnCoinWinChange -= OnCoinWinChange;
    }

    /// <summary>
    /// Calls Hide(false), so this uses the normal 0.3 s tween and keeps the finish callback.
    /// </summary>
    private void ForceHide(EventMessage mes) {
        if(isVisible) Hide(false);
    }

	// Use this for initialization
	void Start () {

        group = GetComponentInParent<GamePanelGroup>();

        group.panels.Add(panel);

        this.hidePosition = panel.transform.localPosition;
        this.visiblePosition = hidePosition + new Vector2(304f,0);

        // Syncs the jackpot display with the win value that exists before any change event fires.
        OnCoinWinChange(SlotGame.current.coins_win);
	}

	private void OnLockButtons(EventMessage mes) {
        this.openButton.isEnabled = false;
        this.jackpotButton.isEnabled = false;

    }

    private void OnUnlockButtons(EventMessage mes)
    {
        this.openButton.isEnabled = true;
        this.jackpotButton.isEnabled = true;
    }



    #endregion


    #region Open / Close visibility

    public void OnOpenButtonClick()
    {
        // Runs before the inProcess check, so even an ignored click refreshes the counter text.
        UpdateCounter();
        if(inProcess) return;
        if (isVisible)
        {
            Hide();
            // Show plays the panel sound itself, so only the hide branch plays it here.
            GameSound.PlayFX(panelSound);
            
        }
        else
        {
            Show();
        }
        inProcess = true;
    }

    void Show()
    {
        GameSound.PlayFX(this.panelSound);
        this.closeButton.SetActive(true);
        this.content.SetActive(true);
        TweenPosition tp = TweenPosition.Begin(panel, 0.3f, visiblePosition);
        tp.onFinishAction = OnFinishVisibleProcess;
        tp.method = UITweener.Method.EaseOut;
        isVisible = true;
        group.Show(gameObject);
    }

	void Hide(bool force = false) {
        if (!canCloseByButton) return;
        this.closeButton.SetActive(false);
        // A forced hide takes 0.1 s and drops the finish callback, so inProcess, content and the
        // group are left untouched.
        TweenPosition tp = TweenPosition.Begin(panel, force ? 0.1f : 0.3f, hidePosition);
        tp.onFinishAction = OnFinishVisibleProcess;
        if(force) tp.onFinishAction = null;
        tp.method = UITweener.Method.EaseIn;
        
        isVisible = false;
    }

    void DeepHide()
    {
        if (!canCloseByButton) return;
        this.closeButton.SetActive(false);
        // Moves 120 units further left than the normal hidden spot, with no finish callback.
        TweenPosition tp = TweenPosition.Begin(panel, 0.1f, hidePosition + new Vector2(-120, 0));
        tp.onFinishAction = null;
        tp.method = UITweener.Method.EaseIn;
        isVisible = false;
    }

    void OnFinishVisibleProcess()
    {
        inProcess = false;
        if (!this.isVisible)
        {
            // Only after a hide finishes is the group told and the content deactivated.
            group.Hide(this.panel);
            this.content.SetActive(false);
        }
    }

    #endregion

    #region Other

    // обновление счетчика, который показывает, 
    // на сколько куч черепов заменить ячейку
    public void UpdateCounter() {
        // Shows the coins out of ten, e.g. "7 / 10".
        skulCounter.text = SlotGame.current.coins + " / 10";
    }


    // получен новый череп
    private void OnRecieveNewCoin(EventMessage mes)
    {
        MessageHighlightCoin mess = (MessageHighlightCoin)mes;
        UISymbol us = SlotGame.current.GetSymbolOnReel(mess.reel_id, mess.pos_on_reel);

        // The tenth coin gets the longer animation with particles and the extra coins sound.
        longAnimation = (SlotGame.current.coins == 10);

        go_coin = null;
        if (coinAnimation != null)
        {
            go_coin = Instantiate(coinAnimation);
            go_coin.transform.parent = parentTransform;
            go_coin.transform.localScale = Vector3.one;
            go_coin.transform.position = us.transform.position;
            go_coin.GetComponent<SpriteAnimationAtlas>().playOnStart = false;
            go_coin.GetComponent<SpriteAnimationAtlas>().mode = ESpriteAnimationPlayMode.once;
            go_coin.GetComponentInChildren<ParticleSystem>().gameObject.SetActive(longAnimation);
        }

        // Moves the coin to the origin of parentTransform's local space over 0.5 s.
        TweenPosition.Begin(go_coin, 0.5f, Vector3.zero);
        StartCoroutine(AnimateCoin(go_coin));
    }

    IEnumerator AnimateCoin(GameObject go)
    {
        canCloseByButton = false;
        // Leaves time for the 0.5 s fly-in before the sprite animation plays.
        yield return new WaitForSeconds(1.5f);
        go_coin.GetComponent<SpriteAnimationAtlas>().PlayAnimation();

        
        GameSound.PlayFX(shotSound);

        
        if (longAnimation) GameSound.PlayFX(this.coinsSound);

        Show();
        yield return new WaitForSeconds(longAnimation ? 4f : 2f);

        // Raises the coin above other sprites for its flight to the counter.
        go.GetComponent<SpriteRenderer>().sortingOrder = 50;
        GameSound.PlayFX(this.coinsFlySound);
        // The skull image's world position is converted into parentTransform's local space,
        // matching the coin's parent.
        TweenPosition.Begin(go, 0.5f, parentTransform.InverseTransformPoint( this.skulImage.transform.position));

        yield return new WaitForSeconds(0.5f);
        UpdateCounter();
        Destroy(go);

        // Must be re-enabled before Hide, which would otherwise return without closing.
        canCloseByButton = true;

        Hide();
        GameSound.PlayFX(panelSound);

        yield return new WaitForSeconds(0.5f);

        // After the tenth coin, both the counter and the coin win are reset; resetting coins_win
        // also raises OnCoinWinChange if SlotGame fires it on assignment.
        if (SlotGame.current.coins == 10)
        {
            SlotGame.current.coins = 0;
            SlotGame.current.coins_win = 0;
        }

        // Lets queued slot events continue only after the whole animation has finished.
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume);
    }



    void OnCoinWinChange(float value) {
        // A value going from 2 to 5.5 counts the label from 2 up to 5.5 over 0.5 s, shown with at
        // most two decimals. Zero or less hides the jackpot object instead.
        if (value > 0) {
            if (!JackpotObject.activeSelf) {
                JackpotObject.SetActive(true);
                TweenAlpha.Begin(JackpotObject, 0.3f, 1f).from = 0f;
            } 

            TweenValue.BeginLabel(JackpotLabel, 0.5f, old_coin_win_value, value, "{0:0.##}");

            old_coin_win_value = value;
        } else {
            JackpotLabel.text = "0";
            old_coin_win_value = 0;
            JackpotObject.SetActive(false);
        }
    }


    #endregion


 }
