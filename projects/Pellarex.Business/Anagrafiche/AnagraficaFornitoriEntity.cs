/*
 * Supplier master-data entity built on AnagraficaOperativaEntity: the constructor marks the
 * instance as a supplier and starts both declaration lists empty, AltriDati re-exposes the base
 * extra data typed as AltriDatiFornitore, and OnIsValid adds supplier rules after the base checks.
 * ProprietaDaIgnorare extends the inherited list with two more property names.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Entita che rappresenta un fornitore.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	[KnownType(typeof(AltriDatiFornitore))]
	public class AnagraficaFornitoriEntity : AnagraficaOperativaEntity
	{
		public AnagraficaFornitoriEntity()
			:base()
		{
			// Set after base() runs, so it overrides whatever the base constructor left;
			// RigheQuestionari is not initialized here and stays null until assigned.
			IsFornitore = true;
			TesteDichiarazione=new System.Collections.Generic.List<Pellarex.Qualita.TestaDichiarazione>();
			RigheDichiarazione=new System.Collections.Generic.List<Pellarex.Qualita.RigaDichiarazione>();
		}
		/// <summary>
		/// Se un fornitore e' terzista il campo TerzistaDefault e' sempre true
		/// </summary>
		[DataMember]
		public new AltriDatiFornitore AltriDati
		{
			// The as cast yields null when the base holds extra data that is not an
			// AltriDatiFornitore.
			get { return base.AltriDati as AltriDatiFornitore; }
			set { base.AltriDati = value; }
		}

		public override Enum.TipoAnagrafica TipoAnagrafica { get { return Enum.TipoAnagrafica.Fornitore; } }

		/// <summary>
		/// Righe legate al questionario per fornitori
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaQuestionari>  RigheQuestionari { get; set; }

		/// <summary>
		/// Teste delle dichiarazioni relative ad un fornitore
		/// </summary>
		[DataMember]
		public List<Qualita.TestaDichiarazione> TesteDichiarazione { get; set; }

		/// <summary>
		/// Righe delle dichiarazioni relative ad un fornitore
		/// </summary>
		[DataMember]
		public List<Qualita.RigaDichiarazione> RigheDichiarazione { get; set; }

		protected override void OnIsValid(MessageList messageList)
		{
			// Base checks run first, so their messages come before the supplier ones in the list.
			base.OnIsValid(messageList);

			if (AltriDati.Terzista)
			{
				// IsNullOrWhiteSpace treats "  " like null or empty, so a blank deposit code fails
				// too.
				if (string.IsNullOrWhiteSpace(AltriDati.DepositoTerzista))
				{
					messageList.Add(new MessageItem("Impostare il deposito terzista", -1, "Anagrafica.DepositoTerzista", MessageType.Error));
				}
				if (string.IsNullOrWhiteSpace(AltriDati.DepositoAzienda))
				{
					messageList.Add(new MessageItem("Impostare il deposito azienda", -1, "Anagrafica.DepositoAzienda", MessageType.Error));
				}
			}
			if (AltriDati.Percipiente && !AltriDati.SoggettoARitenuta)
			{
				messageList.Add(new MessageItem("Il percipiente deve essere soggetto a Ritenuta", -1, MessageType.Error));
			}
			// A non-percipient supplier must leave every withholding, INAIL and INPS field unset;
			// a single non-blank scaglione is enough to add the error.
			if (!AltriDati.Percipiente)
			{
				if ((AltriDati.SoggettoARitenuta || AltriDati.SoggettoInail || AltriDati.SoggettoAInps ||
					!string.IsNullOrWhiteSpace(AltriDati.CausalePercipiente)
					|| !string.IsNullOrWhiteSpace(AltriDati.ScaglioneInps)
					|| !string.IsNullOrWhiteSpace(AltriDati.ScaglioneInail)))
				{
					messageList.Add(new MessageItem("Non è possibile impostare i dati relativi ai Percipienti senza che venga attivata la funzionalità per il fornitore.", -1, MessageType.Error));
				}
			}
			// 999 passes and 1000 fails; no lower bound is checked here.
			if (AltriDati.GiorniRitardoDF > 999)
			{
				messageList.Add(new MessageItem("Impossibile impostare un valore superiore a 999 per i giorni di ritardo", -1, MessageType.Error));
			}
		}

        protected override List<string> ProprietaDaIgnorare()
        {
            // Appends to the list returned by the base, adding IsFornitore and
            // CondizionePagamentoNoteCredito.
            List<string> lProperties = base.ProprietaDaIgnorare();
            lProperties.Add("IsFornitore");
            lProperties.Add("CondizionePagamentoNoteCredito");
            return lProperties;
        }
    }
}
