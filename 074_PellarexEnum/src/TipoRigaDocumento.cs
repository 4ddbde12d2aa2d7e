using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is what a row with no type assigned holds.
    /// </summary>
    public enum TipoRigaDocumento
    {
        Nessuno = 0,
        Articolo = 1,
        Servizio = 2,
        Nota = 3,
        Omaggio = 4,
        Cespite = 5,
        Costo = 6,
        ProdottoFinito = 7,
        Lavorazione = 8,
        MateriaPrima = 9
    }
}
