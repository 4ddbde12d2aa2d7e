namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Registry whose address ParametriAziendaManager asks the server about before deleting it; its
    /// int value goes in the IdAnagrafica slot of the check (the company's own addresses belong to
    /// no counterpart, so CliFor is 0).
    /// </summary>
    public enum RegAnaType
    {
        CliFor = 0,
    }
}
