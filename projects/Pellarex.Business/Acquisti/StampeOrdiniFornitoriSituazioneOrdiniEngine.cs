/*
 * Order situation print that adds a row-state line to the dated supplier order header.
 * StampeOrdiniFornitoriEngine reads this entity's StatoDocumento when the item name is
 * "RptOrdiniFornitore", so that item needs this entity type.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Tabelle;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriSituazioneOrdiniEngine : StampeOrdiniFornitoriDateEngine 
    {
        protected StampeOrdiniFornitoriSituazioneOrdiniEngine(string itemName) : base(itemName)
        {
        }

        protected StampeOrdiniFornitoriSituazioneOrdiniEntity Entity
        {
            get { return mEntity as StampeOrdiniFornitoriSituazioneOrdiniEntity; }
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            // Values outside 0 to 3 add no line. This method only writes header text, so choosing
            // a state here filters nothing by itself.
            switch (Entity.StatoRigaOrdine)
            {
                case 0: //tutti
                    selezione.Add(new TextItem("Stato RigaOrdine: Tutti", -1));
                    break;
                case 1: //solo le righe completamente da evadere
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe completamente da evadere", -1));
                    break;
                case 2: //solo le righe parzialmente evase
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe parzialmente evase", -1));
                    break;
                case 3: //solo le righe da evadere
                    selezione.Add(new TextItem("Stato RigaOrdine: solo le righe da evadere", -1));
                    break;
            }

            return selezione;
        }
    }
}
