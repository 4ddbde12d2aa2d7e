using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Parts of the multi-criteria article search, combined as flags.
    /// </summary>
    [Flags]
    public enum TipoRicarcaArticoli
    {
        CodiceArticolo = 1,

        DescrizioneArticolo = 2,

        TipiReport = 4,

        Compatibilita = 8,

        Accessori = 16,

        Parkeggiati = 32,

        ListaManuale = 64,
    }
}
