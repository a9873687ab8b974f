using System;
using System.Collections.Generic;

public class EventMessage
{
}

public class MessageSpin : EventMessage
{
    public List<int> reels = new List<int>();
}

/// <summary>
/// Per reel id, the visible symbols to land, top to bottom.
/// </summary>
public class MessageStop : EventMessage
{
    public Dictionary<int, List<SymbolInfo>> reels = new Dictionary<int, List<SymbolInfo>>();
}

public class MessageInitReels : EventMessage
{
    public Dictionary<int, List<SymbolInfo>> reels = new Dictionary<int, List<SymbolInfo>>();
    public int[] start_positions = new int[0];
}

public class MessageReelStop : EventMessage
{
    public int reelID;

    public MessageReelStop(int reelID)
    {
        this.reelID = reelID;
    }
}

/// <summary>
/// One win line: line_id is 1-based, win_symbols holds per reel the rows (top to bottom) that won.
/// </summary>
public class WinCombination
{
    public int line_id;
    public int[][] win_symbols = new int[0][];
}

public class MessageWinCombination : EventMessage
{
    public WinCombination combination;
    public float playingTime;
}

public class MessageHightLightSymbols : EventMessage
{
    public int[][] win_symbols = new int[0][];
    public float hightLightTime;
    public int symbol_id;
}

public class MessageShowLines : EventMessage
{
    public int[] lines = new int[0];
    public float playingTime;
}

public class MessageShiftReel : EventMessage
{
    public int reel_id;
    public int direction;
    public List<SymbolInfo> symbols = new List<SymbolInfo>();
}

public class MessageSpinResult : EventMessage
{
    public float total_win;
}

public class MessageHighlightCoin : EventMessage
{
    public int reel_id;
    public int pos_on_reel;
}

public class MessageOnSlotLoaded : EventMessage
{
    public GameResourcesPack pack;
}

public class MessageStartBonusGame : EventMessage
{
    public EDialogType gameType;
}

public class MessageDialog : EventMessage
{
    public DialogBase dialog;
}

/// <summary>
/// Built from the bonus/info answer: the hourly wait and the daily wheel's wait and next prize.
/// </summary>
public class MessageBonusInfo : EventMessage
{
    public int bonusTimer;
    public int dailyBonusTimer;
    public int dailyBonus_id;
    public ECurrencyType dailyBonus_type;
    public int dailyBonus_count;

    public MessageBonusInfo(JSON json)
    {
        JSON bonus = json.ToJSON("bonus");
        JSON daily = json.ToJSON("daily_bonus");
        bonusTimer = bonus.ToInt("time_left") + bonus.ToInt("next_bonus_time");
        dailyBonusTimer = daily.ToInt("time_left");
        dailyBonus_id = daily.ToInt("id");
        Enum.TryParse(daily.ToString("type"), out dailyBonus_type);
        dailyBonus_count = daily.ToInt("count");
    }
}
