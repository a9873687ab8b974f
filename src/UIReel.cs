/*
 * Drives one slot reel. Each MLateUpdate call scrolls its symbol objects along delta, and any
 * symbol that passes finish_pos jumps back to start_pos and takes the next symbol from the strip
 * or from a pending stop or shift queue. Slot events move it through modes: a spin event starts
 * rotation after a per-reel delay, and a stop event feeds the result symbols. The reel then
 * overshoots, tweens back to rest and reports its stop. Once settled, symbols_on_reel maps row
 * keys to symbol objects, so win, highlight and shift messages can address rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UIReel : MonoBehaviour
{
	public int count = 3;
	/// <summary>
	/// MLateUpdate moves symbols by delta*speed*t, so the sign of delta.y decides the scroll
	/// direction and which wrap test applies.
	/// </summary>
	public Vector2 delta = new Vector2(0, 220);
	Vector3 last_delta = Vector3.zero;
	public int id;
	public UISymbol[] symbols = new UISymbol[0];
	List<SymbolInfo> list = new List<SymbolInfo>();
	List<SymbolInfo> win_list = new List<SymbolInfo>();
	List<SymbolInfo> shift_list = new List<SymbolInfo>();
	/// <summary>
	/// Index into list of the last strip symbol handed out; it wraps to 0 past the end of the
	/// strip.
	/// </summary>
	int list_position;
	/// <summary>
	/// Rebuilt when the reel settles: key -1 is the object beyond the first row, and keys 0 to
	/// count-1 are the rows that win, highlight and stop-activation code address.
	/// </summary>
	internal Dictionary<int, UISymbol> symbols_on_reel = new Dictionary<int, UISymbol>();
	internal EReelMode reelMode;
	public Vector3 start_pos = Vector3.zero;
	public Vector3 finish_pos = Vector3.zero;
	/// <summary>
	/// Stays -1 while spinning freely; once it is set to 1, each wrap in SetNextSymbol counts it
	/// down and feeds one result symbol.
	/// </summary>
	int stop_position = -1;
	/// <summary>
	/// Overshoot distance past the rest point before the bounce-back tween starts; RollBackTime is
	/// that tween's duration. Both are replaced from stopScenario on every stop.
	/// </summary>
	float RollBackCoeff = 0.2f;
	float RollBackTime = 0.2f;
	float speed = 1.0f;
	/// <summary>
	/// Movement accumulated in stop mode; it is compared with RollBackCoeff and reset when the
	/// bounce starts.
	/// </summary>
	Vector3 delta_in_stop_mode = Vector3.zero;

	public ReelStopScenario stopScenario;

	float direction = 1.0f;

	List<UISymbol> activeSymbols = new List<UISymbol>();

	/// <summary>
	/// Each listener added here has a matching removal in OnDestroy, which must use the same
	/// handler.
	/// </summary>
	void Awake()
	{
		EventAggregator.AddListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
		EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
		EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimationForBonusGame, OnReceiveSkipAnimation);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpin, SpinReel);
		EventAggregator.AddListener(ESlotEvent.SlotEventStop, StopReel);
		EventAggregator.AddListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
		EventAggregator.AddListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
		EventAggregator.AddListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
		EventAggregator.AddListener(ESlotEvent.SlotEventShiftReel, ShiftReel);
	}

	void OnDestroy()
	{
		EventAggregator.RemoveListener(ESlotEvent.SlotEventReceiveReels, OnReceiveInitReels);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, OnReceiveWinCombination);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, OnReceiveSkipAnimation);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimationForBonusGame, OnReceiveSkipAnimation);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpin, SpinReel);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventStop, StopReel);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventHighlightSymbols, OnReceiveHightLightCombination);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventSpinModeChanged, OnSpinModeChanged);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventAllReelsStop, OnAllReelsStop);
		EventAggregator.RemoveListener(ESlotEvent.SlotEventShiftReel, ShiftReel);
	}

	void OnSpinModeChanged(EventMessage mes)
	{
		direction = SlotGame.CurrentSpinMode.directions[id];
	}

	void SpinReel(EventMessage mes)
	{
		// A null message spins every reel; otherwise only the reels listed in the message spin.
		if (mes == null || (mes != null && ((MessageSpin)mes).reels.Contains(id)))
		{
			stop_position = -1;
			// A fresh map, so rows from the previous stop are not addressed while spinning; it is
			// filled again when the reel settles.
			this.symbols_on_reel = new Dictionary<int, UISymbol>();
			StartCoroutine(WaitAndSpin());
		}
	}

	IEnumerator WaitAndSpin()
	{
		yield return new WaitForSeconds(SlotGame.CurrentSpinMode.spinStartDelay[id] / 1000f);

		reelMode = EReelMode.rotate;
		speed = 0.0f;
		float reel_speed = SlotGame.CurrentSpinMode.spinSpeed;
		// Speed ramps from reel_speed times spinAccelerationRatio up to reel_speed over
		// spinStartAcceleration milliseconds, via SetSpeed.
		TweenValue tv = TweenValue.Begin(gameObject, SlotGame.CurrentSpinMode.spinStartAcceleration / 1000f, reel_speed * SlotGame.CurrentSpinMode.spinAccelerationRatio, reel_speed);
		tv.OnValueChange = SetSpeed;
	}

	void StopReel(EventMessage mes)
	{
		// Ignored unless rotating, so a repeated stop, or a stop during the start delay, does
		// nothing.
		if (reelMode != EReelMode.rotate) return;


		this.reelMode = EReelMode.start_stop;
		MessageStop m = (MessageStop)mes;
		
		// A stop-button press drops anticipation and lets the very next wrap start feeding
		// results; otherwise WaitAndStop sets stop_position later.
		if(stopScenario.byStopButton)
        {
			stopScenario.ResetAnticipition(id);
			stopScenario.reelSpeed = 0;
			stopScenario.anticipationActive = false;
		    stopScenario.canUseStopSingleSound = false;
		    stop_position = 1;
        }
		else
        {
		    stopScenario.canUseStopSingleSound = true;

		    StartCoroutine(WaitAndStop());
		}

		RollBackCoeff = stopScenario.bounceImpositionPxl;
		RollBackTime = stopScenario.bounceDuration;

		if (stopScenario.anticipationActive)
		{
			EventAggregator.CallEvent(ESlotEvent.AnticipationBegin);
		}

		// Result symbols for this reel. SetNextSymbol hands them out one per wrap in list order,
		// and the list is reversed when delta.y is positive.
		if (mes != null && m.reels.ContainsKey(id))
		{
			win_list = m.reels[id];
			if (delta.y > 0)
				win_list.Reverse();
		}
	}

	IEnumerator WaitAndStop()
	{
		// The delay is zero only for a stop-button stop with no extra rotation time; after it,
		// reelSpeed is added and feeding begins once addTimeRotation seconds pass.
		float t = (stopScenario.byStopButton && stopScenario.addTimeRotation == 0) ? 0 : stopScenario.spinStopDelay;
		yield return new WaitForSeconds(t);
		speed += stopScenario.reelSpeed;
		yield return new WaitForSeconds(stopScenario.addTimeRotation);
		
		stop_position = 1;
	}

	void OnReceiveInitReels(EventMessage mes)
	{
		MessageInitReels m = ((MessageInitReels)mes);
		if (m != null)
		{
			// Each symbol takes the strip entry after the current index, so with start position 5,
			// symbol 0 shows entry 6.
			if (m.reels.ContainsKey(this.id)) list = m.reels[this.id];
			if (m.start_positions.Length > this.id)
			{
				list_position = m.start_positions[this.id];
				for (int i = 0; i < symbols.Length; i++)
				{
					SetNextSymbol(i, symbols[i]);
				}
			}
		}
	}

	/// <summary>
	/// Called once per wrapped symbol. While stopping, each wrap takes one result from win_list and
	/// keeps stop_position at 1, so with three results the first three wraps show them. The first
	/// wrap after win_list empties sorts by y and keys symbols from -1, highest y first, then
	/// switches to stop mode; that wrapped symbol still gets a strip entry below.
	/// </summary>
	void SetNextSymbol(int i, UISymbol currentSymbol)
	{
		if (stop_position > 0)
		{
			stop_position--;

			if (win_list.Count == 0 && stop_position == 0)
			{
				stop_position = 1;
				symbols_on_reel.Clear();
				int counter = -1;
				SortSymbols();
				for (int k = symbols.Length - 1; k >= 0; k--)
				{
					symbols_on_reel.Add(counter++, symbols[k]);
				}

				this.reelMode = EReelMode.stop;
			}
			if (win_list.Count > 0 && stop_position == 0)
			{
				stop_position = 1;
				SymbolInfo s = win_list[0];
				win_list.RemoveAt(0);
				currentSymbol.symbol = s;
				currentSymbol.SetNormal(true);
				return;
			}
		}

		list_position++;
		// The strip wraps: with 20 entries, index 19 becomes 20 and then 0.
		list_position = list_position < list.Count ? list_position : 0;
		currentSymbol.symbol = list[list_position];
		currentSymbol.SetNormal(true);
	}
	
	/// <summary>
	/// Feeds queued shift symbols one per wrap; once none remain, it snaps every keyed symbol to
	/// its rest slot with a near-instant move and reports the stop.
	/// </summary>
	void SetNextSymbolShift(int i, UISymbol currentSymbol)
	{
		if (shift_list.Count == 0)
		{
			for (int k = 0; k < symbols_on_reel.Count; k++)
			{
				var symbolOnReel = symbols_on_reel.ElementAt(k);
				symbolOnReel.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - symbolOnReel.Key), null, 0.01f);
			}
			this.OnReelStopSingle();
		}
		if (shift_list.Count > 0)
		{
			SymbolInfo s = shift_list[0];
			shift_list.RemoveAt(0);
			currentSymbol.symbol = s;
			currentSymbol.SetNormal(true);
			return;
		}
	}


	void SetSpeed(float s)
	{
		speed = s;
	}


	/// <summary>
	/// Ascending local y order, which SetNextSymbol relies on when it assigns row keys.
	/// </summary>
	void SortSymbols()
	{
		var list = System.Linq.Enumerable.ToList(symbols);
		list.Sort(
			delegate(UISymbol symbol1, UISymbol symbol2)
			{
				return symbol1.transform.localPosition.y.CompareTo(symbol2.transform.localPosition.y);
			}
		);
		this.symbols = list.ToArray();
	}

	/// <summary>
	/// Per-frame step driven by the caller with elapsed time t; what it does depends on reelMode.
	/// </summary>
	public void MLateUpdate(float t)
	{
		if (reelMode == EReelMode.rotate || reelMode == EReelMode.start_stop)
		{
			last_delta = (Vector3)delta * speed * t;
			for (int i = 0; i < symbols.Length; i++)
			{
				symbols[i].transform.localPosition -= last_delta;
			}


			bool array_was_changed = false;
			// A wrapped symbol jumps by start_pos - finish_pos and takes a new symbol, and the
			// array is then resorted so its order follows position.
			for (int i = symbols.Length - 1; i >= 0; i--)
			{
				if ((delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y ||
					 delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
				{
					symbols[i].transform.localPosition += (start_pos - finish_pos);
					this.SetNextSymbol(i, symbols[i]);
					array_was_changed = true;
				}
			}

			if (array_was_changed)
			{
				SortSymbols();
			}
		}
		else if (reelMode == EReelMode.stop)
		{
			last_delta = (Vector3)delta * speed * t;
			delta_in_stop_mode += last_delta;
			// The reel keeps moving past rest until the overshoot exceeds RollBackCoeff. Then each
			// keyed symbol tweens to finish_pos + delta*(count-key): with count 3 and delta
			// (0,220), key 0 rests at +660 and key 2 at +220.
			if (delta_in_stop_mode.magnitude > RollBackCoeff)
			{
				reelMode = EReelMode.rotate_back;
				System.Action act = OnReelStopSingle;
				delta_in_stop_mode = Vector3.zero;
				EventAggregator.CallEvent(ESlotEvent.SlotEventReelStopSingleSound, new MessageReelStop(id));
				for (int i = 0; i < symbols_on_reel.Count; i++)
				{
					var symbolOnReel = symbols_on_reel.ElementAt(i);
					symbolOnReel.Value.MoveToPosition(finish_pos + (Vector3)delta * (count - symbolOnReel.Key), act, RollBackTime);
					// Only the first tween carries OnReelStopSingle, so the stop is reported once.
					act = null;
				}
			}
			else
			{
				for (int i = 0; i < symbols.Length; i++)
				{
					symbols[i].transform.localPosition -= last_delta;

					if ((delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y) ||
						(delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
					{
						symbols[i].transform.localPosition += (start_pos - finish_pos);
						this.SetNextSymbol(i, symbols[i]);
					}
				}
			}
		}
		else if (reelMode == EReelMode.shift)
		{
			// Shifts move at half speed; shift_back moves the other way and wraps at start_pos
			// instead of finish_pos.
			last_delta = (Vector3)delta * speed * t * 0.5f;
			for (int i = 0; i < symbols.Length; i++)
			{
				symbols[i].transform.localPosition -= last_delta;

				if ((delta.y > 0 && symbols[i].transform.localPosition.y <= finish_pos.y) ||
					(delta.y < 0 && symbols[i].transform.localPosition.y >= finish_pos.y))
				{
					symbols[i].transform.localPosition += (start_pos - finish_pos);
					SetNextSymbolShift(i, symbols[i]);
				}
			}
		}
		else if (reelMode == EReelMode.shift_back)
		{
			last_delta = (Vector3)delta * speed * t * 0.5f;
			for (int i = 0; i < symbols.Length; i++)
			{
				symbols[i].transform.localPosition += last_delta;

				if ((delta.y > 0 && symbols[i].transform.localPosition.y > this.start_pos.y) ||
					(delta.y < 0 && symbols[i].transform.localPosition.y < this.start_pos.y))
				{
					symbols[i].transform.localPosition -= (start_pos - finish_pos);
					SetNextSymbolShift(i, symbols[i]);
				}
			}
		}
	}
	/// <summary>
	/// Gives scenario-listed symbols on rows 0 to count-1 a 10 second extra animation, then reports
	/// this reel stopped.
	/// </summary>
	void OnReelStop()
	{
		if (stopScenario.activateSymbols.Length > 0)
		{
			for (int i = 0; i < symbols_on_reel.Count; i++)
			{
				var symbolOnReel = symbols_on_reel.ElementAt(i);
				if (symbolOnReel.Key >= 0 && symbolOnReel.Key < count && stopScenario.activateSymbols.Contains(symbolOnReel.Value.symbol.id))
				{
					symbolOnReel.Value.SetExtraActive(10.0f);
				}
			}
		}
		reelMode = EReelMode.none;
		EventAggregator.CallEvent(ESlotEvent.SlotEventReelStop, new MessageStopReel(this));
	}

	void OnReelStopSingle()
	{
		// The single-stop event is raised only for a normal stop, not after a shift; the mode is
		// read before OnReelStop clears it.
		if (reelMode != EReelMode.shift && reelMode != EReelMode.shift_back)
		{
			OnReelStop();
			EventAggregator.CallEvent(ESlotEvent.SlotEventReelStopSingle, new MessageReelStop(this.id));
		}
		else
		{
			OnReelStop();
		}
		reelMode = EReelMode.none;
	}
	
	/// <summary>
	/// Returns scenario-listed symbols on every symbol object to normal once all reels have
	/// stopped.
	/// </summary>
	void OnAllReelsStop(EventMessage mes)
	{
		if (stopScenario.activateSymbols.Length > 0)
		{
			for (int i = 0; i < symbols.Length; i++)
			{
				if (stopScenario.activateSymbols.Contains(symbols[i].symbol.id))
				{
					symbols[i].SetNormal(false);
				}
			}
		}
	}

	public Vector3 GetSymbolPosition(int id)
	{
		// The parameter id hides the field: with count 3, row 0 lies two deltas from the reel's
		// own position, and row 2 lies at it.
		return transform.localPosition + (Vector3)delta * (count - 1 - id);
	}

	void OnReceiveWinCombination(EventMessage mes)
	{
		MessageWinCombination m = (MessageWinCombination)mes;
		// Checks that the combination has an entry for this reel. Rows are mirrored when delta.y
		// is negative, so with count 3, row 0 becomes key 2; a key missing from symbols_on_reel
		// throws.
		if (m.combination.win_symbols.GetUpperBound(0) >= id)
		{
			foreach (int win_id in m.combination.win_symbols[id])
			{
				int id_on_reel = win_id;
				if (delta.y < 0)
				{
					id_on_reel = count - 1 - id_on_reel;
				}
				symbols_on_reel[id_on_reel].SetActive(m.playingTime, m.combination.line_id);
				this.activeSymbols.Add(symbols_on_reel[id_on_reel]);
			}
		}
	}

	void OnReceiveHightLightCombination(EventMessage mes)
	{
		MessageHightLightSymbols m = (MessageHightLightSymbols)mes;
		if (m.win_symbols.GetUpperBound(0) >= id)
		{
			foreach (int win_id in m.win_symbols[id])
			{
				int id_on_reel = win_id;
				if (delta.y < 0)
				{
					id_on_reel = count - 1 - id_on_reel;
				}
				symbols_on_reel[id_on_reel].SetExtraActive(m.hightLightTime);
				this.activeSymbols.Add(symbols_on_reel[id_on_reel]);
			}
		}
	}

	void OnReceiveSkipAnimation(EventMessage mes)
	{
		// Locked reels keep their animation; on other reels, each symbol collected in
		// activeSymbols goes back to normal.
		if (SlotGame.current.ReelIsLocked(id))
		{
			return;
		}
		for (int i = 0; i < activeSymbols.Count; i++)
		{
			activeSymbols[i].SetNormal(false);
		}
	}

	/// <summary>
	/// Both directions need keys -1 to count-1 in symbols_on_reel, or the lookup throws. The keyed
	/// objects are rotated by the number of incoming symbols, so each key names the object that
	/// will settle in that row.
	/// </summary>
	void ShiftReel(EventMessage mes)
	{
		MessageShiftReel m = (MessageShiftReel)mes;
		if (m.reel_id == this.id)
		{
			if (m.direction == -1)
			{
				// Rotates left: keys -1 to 2 holding A, B, C, D become B, C, D, A when one symbol
				// comes in.
				List<SymbolInfo> list = m.symbols;
				List<UISymbol> new_symbols = new List<UISymbol>();
				for (int i = -1; i < count; i++)
				{
					UISymbol s = symbols_on_reel[i];
					new_symbols.Add(s);
				}
				for (int i = 0; i < list.Count; i++)
				{
					UISymbol temp = new_symbols[0];
					new_symbols.Remove(temp);
					new_symbols.Add(temp);
				}
				for (int i = -1; i < count; i++)
				{
					symbols_on_reel[i] = new_symbols[i + 1];
				}

				this.shift_list = list;
				reelMode = EReelMode.shift_back;
			}
			else
			{
				List<SymbolInfo> list = m.symbols;
				// Reverses the message's own list, puts its first entry on the key -1 object at
				// once, then rotates right: A, B, C, D become D, A, B, C for one symbol, and the
				// placed entry leaves the queue.
				list.Reverse();
				symbols_on_reel[-1].symbol = list[0];
				symbols_on_reel[-1].SetNormal(false);
				List<UISymbol> new_symbols = new List<UISymbol>();

				for (int i = -1; i < count; i++)
				{
					UISymbol s = symbols_on_reel[i];
					new_symbols.Add(s);
				}
				for (int i = 0; i < list.Count; i++)
				{
					UISymbol temp = new_symbols[new_symbols.Count - 1];
					new_symbols.Remove(temp);
					new_symbols.Insert(0, temp);
				}
				for (int i = -1; i < count; i++)
				{
					symbols_on_reel[i] = new_symbols[i + 1];
				}
				list.RemoveAt(0);

				this.shift_list = list;
				reelMode = EReelMode.shift;
			}
		}
    }

    public void AnimateSymbolWhileReelIsLocked(int symbol_id)
    {
        if (Game.debug)
        {
           Debug.LogWarning("####   AnimateSymbolWhileReelIsLocked");
        }

        // Starts a long SetActive on the symbol at row key symbol_id; a key not in the map is
        // ignored.
        if (symbols_on_reel.ContainsKey(symbol_id))
        {
            symbols_on_reel[symbol_id].SetActive(10000, 0, true);
        }
    }


}
