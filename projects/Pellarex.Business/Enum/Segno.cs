namespace Pellarex.Enum
{
    /// <summary>
    /// Sign of a movement: of the VAT of a causal (SegnoIVA, multiplied into amounts by the SQL),
    /// of the available quantity of a warehouse causal (FlagQtaDisponibile) and of other amounts.
    /// The stored values are 1, -1 and 0: Positivo (plus, load, Dare) = 1, Negativo (minus,
    /// unload, Avere) = -1, Nessuno = 0. The other members follow the order first met.
    /// </summary>
    public enum Segno
    {
        Nessuno = 0,

        Positivo = 1,

        Negativo = -1,

        Credito = 2,

        Storno = 3,

        AutoMax = 4,

        PositivoInUscita = 5,

        Impegno = 6,

        Ricavo = 7,

        Diverso = 8,
        FlagQtaPresuntoNonDisponibile = 9,
    }
}
