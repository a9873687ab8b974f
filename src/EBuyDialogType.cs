/// <summary>
/// There are two buy dialog kinds, and coins is the default value 0.
/// </summary>
public enum EBuyDialogType
{
    coins,
    gems,
}
