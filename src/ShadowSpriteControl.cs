/*
 * Fades this object in and out with the slot's win display: highlight and win-combination events
 * tween its alpha to 0.4 over 0.3 seconds, and both skip-win-animation events tween it back to 0.
 * It starts hidden, and its listeners are added in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class ShadowSpriteControl : MonoBehaviour
{
    public static ShadowSpriteControl current = null;

    void Awake()
    {
        EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols , Show);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, Show);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation  , Hide);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimationForBonusGame, Hide);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols , Show);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, Show);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation  , Hide);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimationForBonusGame, Hide);
    }

	// Use this for initialization
	void Start ()
    {
        Hide(null);
	}

    void Show(EventMessage mes)
    {
        TweenAlpha.Begin(gameObject, 0.3f, 0.4f);
    }

    void Hide(EventMessage mes)
    {
        TweenAlpha.Begin(gameObject, 0.3f, 0f);
    }
}
