/// <summary>
/// MessageBonusInfo parses the daily prize's "type" text into these by name.
/// </summary>
public enum ECurrencyType
{
    money1,
    money2,
}
