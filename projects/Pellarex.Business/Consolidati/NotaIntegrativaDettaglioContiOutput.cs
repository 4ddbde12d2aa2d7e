using System.Collections.Generic;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Output per il messaggio che apre la finestra di mapping per le note integrative
    /// dettagliate.
    /// </summary>
    public class NotaIntegrativaDettaglioContiOutput
    {
        /// <summary>
        /// Gets or sets Messaggi.
        /// </summary>
        public Pellarex.EstroAF.MessageList Messaggi { get; set; }


        /// <summary>
        /// Gets or sets RigheContiSelezionati.
        /// </summary>
        public List<RigaNotaIntegrativaTabelleConti> RigheContiSelezionati { get; set; }
    }
}
