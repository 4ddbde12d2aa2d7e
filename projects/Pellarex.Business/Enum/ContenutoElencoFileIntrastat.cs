namespace Pellarex.Enum
{
    /// <summary>
    /// Content of an Intrastat list in the generated file. Nessuno is 0 (no list); the others follow
    /// the order first met.
    /// </summary>
    public enum ContenutoElencoFileIntrastat
    {
        Nessuno = 0,

        Trimestrale_Triangolazione = 1,

        Trimestrale = 2,

        Trimestrale_Variazioni = 3,

        Completo = 4,

        SoloBeni = 5,

        SoloServizi = 6,
    }
}
