/*
 * Carries one accounting line as a data contract: account code, two pairs of debit and credit
 * amounts, text fields, flags and import messages. It also holds a chart-of-accounts entry and
 * subject info that only the two-argument constructor sets, and that constructor derives IsValid
 * from them.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(AnagraficaCliente))]
	[KnownType(typeof(AnagraficaFornitore))]
	[KnownType(typeof(AnagraficaCorrispettivi))]
	public class RigaContabileResult : EntityDataInfoBase
	{
		/// <summary>
		/// Serialized through the private field, so the read-only property still round-trips.
		/// </summary>
		[DataMember]
		private PianoDeiConti mPdc;
		public PianoDeiConti PianoDeiContiEDI { get { return mPdc; } }

		[DataMember]
		private InfoAnagrafica mInfoAna;
		public InfoAnagrafica InfoSoggetto { get { return mInfoAna; } }

		/// <summary>
		/// Names R1 to R11 fix the serialized names, so renaming a property keeps the contract
		/// while changing a Name breaks it.
		/// </summary>
		[DataMember(Name = "R1")]
		public string CodiceConto { get; set; }

		[DataMember(Name = "R2")]
		public decimal ImportoDare { get; set; }

		[DataMember(Name = "R3")]
		public decimal ImportoAvere { get; set; }

		[DataMember(Name = "R4")]
		public decimal ImportoDareVB { get; set; }

		[DataMember(Name = "R5")]
		public decimal ImportoAvereVB { get; set; }

		[DataMember(Name = "R6")]
		public string Partita { get; set; }

		[DataMember(Name = "R7")]
		public string Commento { get; set; }

		[DataMember(Name = "R8")]
		public bool EntePubblico { get; set; }

		[DataMember(Name = "R9")]
		public MessageList MessaggiErroreImportazione { get; set; }

		[DataMember(Name = "R10")]
		public bool SoggettoSplitPayment { get; set; }

		[DataMember(Name = "R11")]
		public string CodAzienda { get; set; }

		public RigaContabileResult()
		{
			MessaggiErroreImportazione = new MessageList();
			IsValid = true;
		}

		public RigaContabileResult(PianoDeiConti pdc, InfoAnagrafica infoAna)
		{
			mPdc = pdc;			
			mInfoAna = infoAna;
			// Null checks come first and short-circuit: a valid pdc with a null infoAna gives
			// false. MessaggiErroreImportazione stays null here.
			IsValid = mPdc != null && mInfoAna != null && mPdc.IsValid && mInfoAna.IsValid;
		}
	}
}
