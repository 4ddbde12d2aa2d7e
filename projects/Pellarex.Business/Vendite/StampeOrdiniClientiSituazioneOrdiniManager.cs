/*
 * Adds row-state and document-date controls to the customer-order print parameters for the order
 * situation report. The row state follows StatoDocumento: editable only at 0, reset when locked.
 * StampaInizioEsercizioPrecedente fills the date range from the start of the previous fiscal year
 * to the end of the current month and locks the dates while it is set.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiSituazioneOrdiniManager : StampeOrdiniClientiManager
    {
		 #region ComboControlDescriptor
		 public ComboControlDescriptor StatoRigaOrdine { get; protected set; }
		 #endregion
		 #region ControlDescriptor
		 public ControlDescriptor DataDocumento { get; protected set; }
		 #endregion

		 #region Methods

		 public StampeOrdiniClientiSituazioneOrdiniManager()
		 {

		 }

		 public StampeOrdiniClientiSituazioneOrdiniEntity Entity
		 {
			 get
			 {
				 return mEntity as StampeOrdiniClientiSituazioneOrdiniEntity;
			 }
		 }

        public override void OnInit()
        {
            base.OnInit();
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

            if (Entity.StampaInizioEsercizioPrecedente)
            {
                // On load only the lock is applied; the stored dates are not recomputed.
                DataDocumento.IsReadOnly = true;
            }

            StatoRigaOrdine.IsReadOnly = Entity.StatoDocumento != 0;

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "StatoDocumento":
                    if (Entity.StatoDocumento == 0)
                    {
                        StatoRigaOrdine.IsReadOnly = false;
                    }
                    else
                    {
                        StatoRigaOrdine.IsReadOnly = true;
                        Entity.StatoRigaOrdine = 0;
                    }
                    break;
                case "StampaInizioEsercizioPrecedente":


                    if (Entity.StampaInizioEsercizioPrecedente)
                    {
                        Entity.DataDocumentoDa = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor).EsercizioPrecedente.DataInizio;
                        // Gives the last day of the application date's month; for example, an
                        // application date on the 10th of a 30-day month gives the 30th.
                        Entity.DataDocumentoA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                        DataDocumento.IsReadOnly = true;
                    }
                    else
                    {
                        // Unticking unlocks the dates but keeps the values computed while the flag
                        // was set.
                        DataDocumento.IsReadOnly = false;

                    }
                    break;
            }
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                // Because the flag moves DataDocumentoDa to the previous fiscal year's start, the
                // class browser then follows the year of that new start date.
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataDocumentoDa.Year));
            }
        }
        #endregion Methods


    }
}
