/*
 * Holds the receipt (scontrino) settings on top of the shared ImpostazioniBase settings, as a data
 * contract. SetImpostazioniScontrino copies the codes and flags from a ParametriScontrini,
 * SetImpostazioniCassa attaches the register, and SetParametriMagazzino adds PromozioniScontoMerce
 * after the base settings. Two inherited flags are fixed to true for receipts.
 */
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	using Pellarex.EstroAF;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ImpostazioniScontrino : ImpostazioniBase
	{		 
		/// <summary>
		/// Reads always return true; the setter writes the base field, but that value is never seen
		/// through this property.
		/// </summary>
		public override Boolean NoScontoSuOmaggio
		{
			get { return true; }
			protected set{ mNoScontoSuOmaggio = value; }
		}
		
		/// <summary>
		/// Same as NoScontoSuOmaggio, except the setter is public, so outside code can assign it
		/// but reads still give true.
		/// </summary>
		public override Boolean DettagliMovimentazioneObbligatori
		{
			get { return true; }
			set{ mDettagliMovimentazioneObbligatori = value; }
		}

		[DataMember]
		public string CodIvaDefault { get; protected set; }

		[DataMember]
		public Int32 ListinoDefault { get; protected set; }

		[DataMember]
		public string SezionaleIvaDefault { get; protected set; }

		[DataMember]
		public string CodDepositoCliente { get; protected set; }
		[DataMember]
		public string CodCausaleCliente { get; protected set; }
		[DataMember]
		public string CodDeposito { get; protected set; }
		[DataMember]
		public string CodCausale { get; protected set; }

		[DataMember]
		public string CodCausaleReso { get; protected set; }

		[DataMember]
		public string CodDepositoReso { get; protected set; }

		[DataMember]
		public Boolean MagazzinoInTempoReale { get; set; }
		[DataMember]
		public Boolean PromozioniScontoMerce { get; protected set; }

		[DataMember]
		public String CodCausaleStorno { get; protected set; }

		[DataMember]
		public Cassa Cassa { get; protected set; }

		[DataMember]
		public string Categoria { get; set; }

		/// <summary>
		/// Overwrites the eleven receipt fields in one pass and leaves Cassa, PromozioniScontoMerce
		/// and Categoria untouched; a null argument throws at the first read.
		/// </summary>
		public void SetImpostazioniScontrino(ParametriScontrini parametriScontrini)
		{
			CodIvaDefault = parametriScontrini.CodIva;
			ListinoDefault = parametriScontrini.ListinoDefault;
			SezionaleIvaDefault = parametriScontrini.SezionaleIvaDefault;
			CodCausale = parametriScontrini.Causale;
			CodDeposito = parametriScontrini.Deposito;

			CodCausaleCliente = parametriScontrini.CausaleCliente;
			CodDepositoCliente = parametriScontrini.DepositoCliente;
			CodCausaleReso = parametriScontrini.CausaleReso;
			CodDepositoReso = parametriScontrini.CodDepositoReso;
			MagazzinoInTempoReale = parametriScontrini.MagazzinoInTempoReale;
			CodCausaleStorno = parametriScontrini.CausaleStorno;
		}

		public void SetImpostazioniCassa(Cassa cassa)
		{
			Cassa = cassa;
		}

		/// <summary>
		/// The base settings are applied first; the cast then throws InvalidCastException for any
		/// argument that is not a ParametriAzienda, after the base values are already set.
		/// </summary>
		public override void SetParametriMagazzino(ParametriAziendaMagazzino aziendaMag)
		{
			base.SetParametriMagazzino(aziendaMag);
			PromozioniScontoMerce = ((ParametriAzienda)aziendaMag).PromozioniScontoMerce;
		}
	}
}

#pragma warning restore 1591
