/// <summary>
/// Holds the number that UISymbol writes into its label as the symbol's text.
/// </summary>
public class SymbolInfo
{
    public int id;

    public SymbolInfo(int id)
    {
        this.id = id;
    }
}
