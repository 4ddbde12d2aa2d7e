/*
 * Adds a row-state filter to the supplier-order prints for delivery-date analysis. The
 * StatoRigaOrdine combo can be edited only while StatoDocumento is TuttiDocumenti. When
 * StatoDocumento moves to any other value, the combo is locked and reset to Tutti.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriAnalisiDataConsegnaManager : StampeOrdiniFornitoriManager
    {

        #region Metodi AF

        public ComboControlDescriptor StatoRigaOrdine { get; protected set; }

        public StampeOrdiniFornitoriAnalisiDataConsegnaManager() : base()
        {
        }

        public StampeOrdiniFornitoriAnalisiDataConsegnaEntity Entity { get { return mEntity as StampeOrdiniFornitoriAnalisiDataConsegnaEntity; } }

        #endregion

        #region Metodi redef

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // On load, only the lock is set; the stored StatoRigaOrdine is not reset here.
            StatoRigaOrdine.IsReadOnly = Entity.StatoDocumento != DocumentiStampaOrdini.TuttiDocumenti;
        }


        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "StatoDocumento":

                    // Example: switching StatoDocumento back to TuttiDocumenti unlocks the combo
                    // and leaves its value at Tutti.
                    if (Entity.StatoDocumento == DocumentiStampaOrdini.TuttiDocumenti)
                    {
                        StatoRigaOrdine.IsReadOnly = false;
                    }
                    else
                    {
                        StatoRigaOrdine.IsReadOnly = true;
                        // Resetting to Tutti keeps a locked combo from carrying a narrower row
                        // filter into the print.
                        Entity.StatoRigaOrdine = StatoRigaOrdineStampeOrdini.Tutti;
                    }
                    break;
        }
    }

        #endregion
    }
}
