/*
 * Holds the parameters for the comparative cost-centre analytic balance, adding the current
 * financial year to the inherited entity and deriving the previous-year competence dates from it.
 * Call SetEsercizio before ImpostaDate, because ImpostaDate reads EsercizioEDI without a null
 * check. OnIsValid warns about each of the four period dates that is still unset.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	public class BilancioAnaliticoCdcComparatoEntity : BilancioAnaliticoCdcEntity
	{
		
        public BilancioAnaliticoCdcComparatoEntity( ) : base()
        {
			
        }
		
		public override TipoBilancioAnalitico TipoBilancio
        {
            get { return TipoBilancioAnalitico.CentriCostoComparativo; }
        }
		
		/// <summary>
		/// The setter is protected, so outside code can assign this only through SetEsercizio.
		/// </summary>
		[DataMember]
        public Esercizio EsercizioEDI { get; protected set; }
		
		/// <summary>
		/// Runs the inherited checks first, then adds one warning per unset date, tagged with that
		/// date's property name.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (DBHelper.IsNullDate(DataCompetenzaECDal))
            {
				messageList.Add(new MessageItem("Impostare la data di inizio periodo di competenza dell'esercizio corrente", -1, MessageType.Warning, "DataCompetenzaECDal"));
            }
			if (DBHelper.IsNullDate(DataCompetenzaECAl))
            {
				messageList.Add(new MessageItem("Impostare la data di fine periodo di competenza dell'esercizio corrente", -1, MessageType.Warning, "DataCompetenzaECAl"));
            }
			if (DBHelper.IsNullDate(DataCompetenzaEPDal))
            {
				messageList.Add(new MessageItem("Impostare la data di inizio periodo di competenza dell'esercizio precedente", -1, MessageType.Warning, "DataCompetenzaEPDal"));
            }
			if (DBHelper.IsNullDate(DataCompetenzaEPAl))
            {
				messageList.Add(new MessageItem("Impostare la data di fine periodo di competenza dell'esercizio precedente", -1, MessageType.Warning, "DataCompetenzaEPAl"));
            }
			
		}
		
		public void SetEsercizio(Esercizio esercizio)
		{
			EsercizioEDI = esercizio;
		}
		
		/// <summary>
		/// The current-period dates are only tested for presence and their values are never read;
		/// the previous-period dates come from EsercizioEDI. Start and end are handled separately,
		/// so setting only DataCompetenzaECDal fills only DataCompetenzaEPDal.
		/// </summary>
		public void ImpostaDate()
		{
			if (!DBHelper.IsNullDate(DataCompetenzaECDal))
			{
				if (EsercizioEDI.EsercizioPrecedente.IsValid)
				{
					DataCompetenzaEPDal = EsercizioEDI.EsercizioPrecedente.DataInizio;
				}
				else
				{
					// Without a valid previous year the date moves back one year, so 1 January of
					// year N gives 1 January of N-1, and 29 February becomes 28 February.
					DataCompetenzaEPDal = EsercizioEDI.DataInizio.AddYears(-1);
				}
			}
			if (!DBHelper.IsNullDate(DataCompetenzaECAl))
			{
				if (EsercizioEDI.EsercizioPrecedente.IsValid)
				{
					DataCompetenzaEPAl = EsercizioEDI.EsercizioPrecedente.DataFine;
				}
				else
				{
					DataCompetenzaEPAl = EsercizioEDI.DataFine.AddYears(-1);
				}
			}
		}
		
    }
}
