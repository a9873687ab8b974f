/*
 * Runs the slot's spin button as a small state machine. Game events switch it between spin and
 * stop modes and lock or unlock it, and OnButtonClick turns a click into spin or stop events
 * according to that state. A short press clicks, while holding in spin mode for a second opens the
 * auto-spin selector instead. Auto-spin keeps a counter that drops on each stop event and ends
 * auto mode at zero; while auto mode is on, any click cancels it and the button stays clickable.
 */
using UnityEngine;
using System.Collections;

public class UISpinButton : MonoBehaviour
{
    [Space(10)]
    public BoxCollider2D collider;
    public UI2DSprite sprite;

    [Space(10)]
    public EButtonState startState;

    ESpinButtonMode mode;
    EButtonState buttonState;

    public SpriteAnimationAtlas animationIdle;
    public SpriteAnimationAtlas animationClick;

    public static UISpinButton current;

    [Space(10)]
    public Sprite spinSprite;
    public Sprite stopSprite;
    public Sprite autoStopSprite;

    public UILabel autoCountLabel;

    private bool auto_mode = false;
    private int auto_counter = 0;

    public bool IsAutoMode
    {
        get
        {
            return auto_mode;
        }
    }

    void Awake()
    {
        current = this;
    }

	// Use this for initialization
    void Start()
    {
        // Listeners are added here, and StopAutoSpin runs once so the button begins in manual mode
        // with the spin sprite and a matching spin mode.
        EventAggregator.AddListener(ESlotEvent.SlotEventCanStop, OnCanStop);
        EventAggregator.AddListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
        EventAggregator.AddListener(ESlotEvent.SlotEventStop, OnStop);
        EventAggregator.AddListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpin);
        EventAggregator.AddListener(ESlotEvent.SlotEventStopAutoSpin, StopAutoSpin);

        StopAutoSpin(null);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventCanStop, OnCanStop);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventCanSpin, OnCanSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStop, OnStop);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventLockSpinButton, OnLockSpin);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventStopAutoSpin, StopAutoSpin);
    }

    void OnCanStop(EventMessage mes)
    {
        // During free spins, a spin mode that can't stop leaves the button as it is, so no stop is
        // offered.
        if (SlotGame.current.free_spins > 0 && !SlotGame.CurrentSpinMode.canStop)
            return;

        locked = false;
        mode = ESpinButtonMode.stop;
        animationIdle.Stop();
        SetButtonState(EButtonState.normal);

        // In auto mode the auto-stop sprite stays, here and in OnCanSpin.
        if(!auto_mode)
            sprite.sprite2D = stopSprite;
    }

    void OnStop(EventMessage mes)
    {
        locked = true;
        mode = ESpinButtonMode.stop;
        SetButtonState(EButtonState.disabled);

        // Each stop counts one auto spin off.
        if (auto_mode)
            UpdateAutoSpinCount();
    }

    void OnCanSpin(EventMessage mes)
    {
        locked = false;
        mode = ESpinButtonMode.spin;
        SetButtonState(EButtonState.normal);

        if(!auto_mode)
            animationIdle.PlayAnimation();

        if(!auto_mode)
            sprite.sprite2D = spinSprite;
    }

    void OnLockSpin(EventMessage mes)
    {
        locked = true;
        mode = ESpinButtonMode.spin;
        SetButtonState(EButtonState.disabled);
    }

    public void StartAutoSpin(int count)
    {
        auto_mode = true;
        auto_counter = count;
        sprite.sprite2D = autoStopSprite;
        autoCountLabel.enabled = true;
        autoCountLabel.text = count.ToString();

        // The game switches to its autoSpin mode before the first spin is requested.
        SlotGame.current.SetSpinMode("autoSpin");

        // OnButtonClick treats auto_mode as a request to cancel, so it is cleared for this one
        // call and set again unless that call could not spin and stopped auto-spin.
        auto_mode = false;
        OnButtonClick();
        // Auto mode stays on only if spins remain: a count of 0, or a first click that could not
        // spin and so cleared the counter through StopAutoSpin, leaves it off.
        auto_mode = auto_counter > 0;
    }

    public void StopAutoSpin(EventMessage mes)
    {
        auto_mode = false;
        auto_counter = 0;
        sprite.sprite2D = spinSprite;
        autoCountLabel.enabled = false;

        // Leaving auto mode falls back to freeSpin while free spins remain, otherwise to
        // normalSpin.
        if (SlotGame.current.free_spins <= 0)
            SlotGame.current.SetSpinMode("normalSpin");
        else
            SlotGame.current.SetSpinMode("freeSpin");
    }

    public void UpdateAutoSpinCount()
    {
        // Starting from 3, the label shows 2 and then 1, and the third stop brings the counter to
        // 0 and ends auto mode.
        auto_counter--;

        if (auto_counter <= 0)
            StopAutoSpin(null);
        else
            autoCountLabel.text = auto_counter.ToString();
    }


    public Color normalColor    = Color.white;
    public Color pressedColor   = Color.white;
    public Color disableColor   = Color.white;

    void Update()
    {
        // Clearing isSpinPressed makes the long click fire once per hold, and the release that
        // follows is too late to count as a click.
        if (isSpinPressed && Time.time - startPressTime >= longClickTime)
        {
            isSpinPressed = false;
            OnButtonLongClick();
        }
    }

    float startPressTime;
    bool isSpinPressed;
    float longClickTime = 1f;

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            // Outside spin mode a press acts at once instead of waiting for release, and no long
            // press is tracked.
            if (mode != ESpinButtonMode.spin)
            {
                OnButtonClick();
                return;
            }
        }

        isSpinPressed = pressed;

        if (pressed)
        {
            startPressTime = Time.time;
        }
        else
        {
            // Releasing less than a second after pressing counts as a click.
            if (Time.time - startPressTime < longClickTime)
            {
                OnButtonClick();
            }
        }
    }

    bool isPressed = false;

    public void OnButtonClick()
    {
        // Any click during auto-spin only cancels it.
        if (auto_mode)
        {
            StopAutoSpin(null);
            return;
        }

        if (locked)
            return;

        // Stop mode locks the button and sends both stop events; mode is not changed here, so the
        // spin branch below is not also entered.
        if (mode == ESpinButtonMode.stop)
        {
            locked = true;
            EventAggregator.CallEvent(ESlotEvent.SlotEventRealStopClick, null);
            EventAggregator.CallEvent(ESlotEvent.SlotEventStopClick, new EventMessage());
            SetButtonState(EButtonState.disabled);
        }

        if (mode == ESpinButtonMode.spin)
        {
            // Win animations are skipped before checking whether a spin is possible.
            EventAggregator.CallEvent(ESlotEvent.SlotEventSkipWinAnimation, null);

            if (SlotGame.current.CanSpin())
            {
                locked = true;
                EventAggregator.CallEvent(ESlotEvent.SlotEventSpinClick, null);
                EventAggregator.CallEvent(ESlotEvent.SlotEventLockButtons, null);
                // The spin event itself goes out 0.1 seconds later from WaitAndSpin, after this
                // button has locked and the other buttons were told to lock.
                StartCoroutine(WaitAndSpin());
                SetButtonState(EButtonState.disabled);
            }
            else
            {
                // When a spin isn't possible, auto-spin ends, the other buttons are unlocked and a
                // buy-button click event is raised.
                StopAutoSpin(null);
                EventAggregator.CallEvent(ESlotEvent.SlotEventUnlockButtons, null);
                EventAggregator.CallEvent(ESlotEvent.SlotEventHUDBuyButtonClick, null);
                return;
            }
        }
    }

    void OnButtonLongClick()
    {
        AutoSpinSelector.current.Show();
    }

    IEnumerator WaitAndSpin()
    {
        yield return new WaitForSeconds(0.1f);

        MessageSpin ms = new MessageSpin();
        // The message carries the reels the game gives for this spin; the idle animation then
        // gives way to the click animation.
        ms.reels = SlotGame.current.GetReelsForSpin();
        EventAggregator.CallEvent(ESlotEvent.SlotEventSpin, ms);

        animationIdle.Stop();
        animationClick.PlayAnimation();
    }

    public bool locked = false;


    public void SetButtonState(EButtonState state)
    {
        buttonState = state;

        switch (state)
        {
            case EButtonState.normal:
                SetNormal();
                break;
            case EButtonState.pressed:
                SetPressed();
                break;
            case EButtonState.disabled:
                SetDisabled();
                // Disabling also clears isPressed.
                this.isPressed = false;
                break;
        }
    }

    void SetNormal()
    {
        sprite.color = normalColor;
        collider.enabled = true;
    }

    void SetPressed()
    {
        sprite.color = pressedColor;
        collider.enabled = true;
    }

    void SetDisabled()
    {
        // In auto mode the colour stays unchanged and the collider stays enabled, so the button
        // can still be clicked to cancel auto-spin.
        if (!auto_mode)
        {
            sprite.color = disableColor;
            collider.enabled = false;
        }
    }
}
