namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; Attrezzaggio = 3 follows Esterna and Interna.
    /// </summary>
    public enum TipoFaseProduzione
    {
        Nessuno = 0,

        Esterna = 1,

        Interna = 2,

        Attrezzaggio = 3
    }
}
