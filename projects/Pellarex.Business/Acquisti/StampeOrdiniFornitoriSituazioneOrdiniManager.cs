/*
 * Adds a row-state combo to the dated supplier-order print, which also keeps the year filter on
 * the order-class browser. StatoRigaOrdine can be edited only while StatoDocumento is
 * TuttiDocumenti. Choosing any other document state locks it and resets it to Tutti.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriSituazioneOrdiniManager : StampeOrdiniFornitoriDateManager
    {

        public ComboControlDescriptor StatoRigaOrdine { get; protected set; }

        public StampeOrdiniFornitoriSituazioneOrdiniManager() : base()
        {
        }

        public StampeOrdiniFornitoriSituazioneOrdiniEntity Entity { get { return mEntity as StampeOrdiniFornitoriSituazioneOrdiniEntity; } }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // On load, only the lock is set from the stored StatoDocumento; the stored row state
            // keeps its value.
            StatoRigaOrdine.IsReadOnly = Entity.StatoDocumento != DocumentiStampaOrdini.TuttiDocumenti;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "StatoDocumento":

                    // Example: picking a document state other than TuttiDocumenti locks the combo,
                    // and picking TuttiDocumenti again unlocks it with Tutti selected.
                    if (Entity.StatoDocumento == DocumentiStampaOrdini.TuttiDocumenti)
                    {
                        StatoRigaOrdine.IsReadOnly = false;
                    }
                    else
                    {
                        StatoRigaOrdine.IsReadOnly = true;
                        // The reset keeps a locked combo from narrowing the print by row state.
                        Entity.StatoRigaOrdine = StatoRigaOrdineStampeOrdini.Tutti;
                    }
                    break;
            }
        }

    }
}
