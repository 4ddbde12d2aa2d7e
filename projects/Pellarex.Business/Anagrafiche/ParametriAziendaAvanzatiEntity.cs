/*
 * Extends the company parameters with per-module groups of settings, such as
 * ParametriDistintaBase, ParametriTerzisti, ParametriProduzione and ParametriAnalitica, and adds
 * cross-field checks on top of the base validation. OnIsValid first runs the inherited checks. It
 * then applies most module rules only when LicenseHelper reports that module enabled, adding error
 * MessageItems that usually name the offending field. The groups are plain auto-properties, so any
 * group that OnIsValid reads must be populated before it runs; otherwise member access on a null
 * group throws.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ParametriAziendaAvanzatiEntity : ParametriAziendaEntity
	{
	
		protected override void OnIsValid(MessageList messageList)
		{
			// Inherited rules run first, so their messages come before the module-specific ones in
			// the list.
			base.OnIsValid(messageList);

			//--validazioni specifiche modulo tempo e fabbisogni --

			//--distinta base
			if(LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
			{
				// With automatic sequence increment switched on, an increment of 0 is rejected.
				if (this.ParametriDistintaBase.IncrementoSeqAutomatico && this.ParametriDistintaBase.IncrementoSequenza == 0)
					messageList.Add(new MessageItem("Impostare il valore di incremento", -1, "ParametriDistintaBase.IncrementoSequenza", MessageType.Error));

				// Once both semilavorati causali are set, exactly one of them must generate a
				// depot-to-depot movement. If neither is flagged, the first message is added; if
				// both are flagged, the second is added; if exactly one is flagged, the check
				// passes. If either causale is blank, nothing here is checked.
				if (!String.IsNullOrWhiteSpace(this.ParametriDistintaBase.CausaleCaricoSemilavorati) && !String.IsNullOrWhiteSpace(this.ParametriDistintaBase.CausaleScaricoSemilavorati))
				{
					if (!this.ParametriDistintaBase.CausaleCaricoSemilavorati_MovimentoDepADep && !this.ParametriDistintaBase.CausaleScaricoSemilavorati_MovimentoDepADep)
						messageList.Add(new MessageItem("Impostare una causale tra Causale Carico Semilavorati o Causale Scarico Semilavorati che generi movimento da deposito a deposito nella scheda Distinta Base", -1, "CausaleCaricoSemilavorati", MessageType.Error));

					if (this.ParametriDistintaBase.CausaleCaricoSemilavorati_MovimentoDepADep && this.ParametriDistintaBase.CausaleScaricoSemilavorati_MovimentoDepADep)
						messageList.Add(new MessageItem("Impostare una sola causale tra Causale Carico Semilavorati o Causale Scarico Semilavorati che generi movimento da deposito a deposito nella scheda Distinta Base", -1, "CausaleCaricoSemilavorati", MessageType.Error));
				}
			}

			if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
			{
				// Generating analytic entries per commessa requires a TipoGenerazioneMovimentoAna
				// other than Nessuna.
				if (this.ParametriTerzisti.GeneraAnaliticaComTerz && this.ParametriTerzisti.TipoGenerazioneMovimentoAna == TipoGenerazioneMovimentoAna.Nessuna)
					messageList.Add(new MessageItem("Indicare il tipo di generazione del movimento analitico per commessa", -1, "TipoGenerazioneMovimentoAna", MessageType.Error));
			}

			// Unlike the checks around it, this one is not gated by a license, so
			// ParametriProduzione is read for every company and must be non-null.
			if (this.ParametriProduzione.AvanzaFaseEsterte && String.IsNullOrWhiteSpace(this.ParametriProduzione.CausaleAvanzamentoLavorazioneEsterna))
				messageList.Add(new MessageItem("Impostare la Causale di Avanzamento Lavorazioni Esterne", -1, "CausaleAvanzamentoLavorazioneEsterna", MessageType.Error));

			//--spese per analisi di redditività
			if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica))
			{
				// On each side, sales or purchases, choosing ContoSpecifico requires the matching
				// account code. Any other TipoContoSpeseAnalitica value needs no account.
				if (this.ParametriAnalitica.TipoContoSpeseAnaCdcVen == TipoContoSpeseAnalitica.ContoSpecifico && String.IsNullOrWhiteSpace(this.ParametriAnalitica.ContoAnaliticoCdcSpeseVendite))
					messageList.Add(new MessageItem("Impostare il conto specifico per le spese da ciclo attivo in analitica per Centri di Costo", -1, "ContoAnaliticoCdcSpeseVendite", MessageType.Error));

				if (this.ParametriAnalitica.TipoContoSpeseAnaCdcAcq == TipoContoSpeseAnalitica.ContoSpecifico && String.IsNullOrWhiteSpace(this.ParametriAnalitica.ContoAnaliticoCdcSpeseAcquisti))
					messageList.Add(new MessageItem("Impostare il conto specifico per le spese da ciclo passivo in analitica per Centri di Costo", -1, "ContoAnaliticoCdcSpeseAcquisti", MessageType.Error));
			}

			// The same Analitica license gates the Commesse accounts; it is tested again here with
			// the same outcome as the block above.
			if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica))
			{
				if (this.ParametriAnalitica.TipoContoSpeseAnaComVen == TipoContoSpeseAnalitica.ContoSpecifico && String.IsNullOrWhiteSpace(this.ParametriAnalitica.ContoAnaliticoComSpeseVendite))
					messageList.Add(new MessageItem("Impostare il conto specifico per le spese da ciclo attivo in analitica per Commesse", -1, "ContoAnaliticoComSpeseVendite", MessageType.Error));

				if (this.ParametriAnalitica.TipoContoSpeseAnaComAcq == TipoContoSpeseAnalitica.ContoSpecifico && String.IsNullOrWhiteSpace(this.ParametriAnalitica.ContoAnaliticoComSpeseAcquisti))
					messageList.Add(new MessageItem("Impostare il conto specifico per le spese da ciclo passivo in analitica per Commesse", -1, "ContoAnaliticoComSpeseAcquisti", MessageType.Error));
			}

			// Both duplicate checks are skipped when the collection is empty, but Count is read in
			// every case, so the collection must be non-null.
			if (this.ParametriPrepagati.Count > 0)
			{
				// Uniqueness is checked separately by ServizioPrepagato and by CodDivisa, so two
				// rows with different services but the same currency are still reported.
				this.ParametriPrepagati.CheckDuplicatedValueRule("ServizioPrepagato", new MessageItem("Servizio prepagato già presente", -1, MessageType.Error), messageList);
				this.ParametriPrepagati.CheckDuplicatedValueRule("CodDivisa", new MessageItem("Divisa/Valuta già presente", -1, MessageType.Error), messageList);
			}

			// The && tests the license first, so AltriDatiParametriAzienda is read only when
			// TimeSheet is enabled. This message names no field.
			if(LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.TimeSheet) && String.IsNullOrWhiteSpace(this.AltriDatiParametriAzienda.RegimeOrarioDefault))
				messageList.Add(new MessageItem("In caso di modulo TimeSheet attivato va impostato il Regime Orario di Default", -1, MessageType.Error));
		}


		#region Parametri Distinta Base

		/// <summary>
		/// Nodo parametri Distinta Base
		/// </summary>
		[DataMember]
		public ParametriDistintaBase ParametriDistintaBase
		{
			get;
			set;
		}

		/// <summary>
		/// Nodo parametri Esplosione Distinta Base OP
		/// </summary>
		[DataMember]
		public ParametriEsplosioneDistintaBaseEntity ParametriEsplosioneDistintaOP
		{
			// This group and ParametriResi, ParametriPuntualita, ParametriPrezzi and
			// ParametriQualitaMerce are not read by OnIsValid.
			get;
			set;
		}

		#endregion

		#region Parametri Terzisti
		/// <summary>
		/// Nodo parametri Terzisti
		/// </summary>
		[DataMember]
		public ParametriTerzisti ParametriTerzisti
		{
			get;
			set;
		}
		#endregion

		#region Parametri Produzione
		/// <summary>
		/// Nodo parametri Produzione
		/// </summary>
		[DataMember]
		public ParametriProduzione ParametriProduzione
		{
			get;
			set;
		}

		#endregion

		#region Parametri Analisi Conti
		/// <summary>
		/// Nodo parametri Analitica
		/// </summary>
		[DataMember]
		public ParametriAnalitica ParametriAnalitica
		{
			get;
			set;
		}

		#endregion

		#region Parametri Resi
		/// <summary>
		/// Nodo parametri Resi
		/// </summary>
		[DataMember]
		public ParametriResi ParametriResi
		{
			get;
			set;
		}

		#endregion

		#region Parametri Prepagati
		/// <summary>
		/// Nodo parametri Prepagati
		/// </summary>
		[DataMember]
		public ObservableSlave1N<ParametriPrepagati> ParametriPrepagati
		{
			get;
			set;
		}

		#endregion

		#region Parametri Puntualità
		/// <summary>
		/// Nodo parametri Puntualità
		/// </summary>
		[DataMember]
		public ObservableSlave1N<ParametriPuntualita> ParametriPuntualita
		{
			get;
			set;
		}

		#endregion

		#region Parametri Prezzi
		/// <summary>
		/// Nodo parametri Prezzi
		/// </summary>
		[DataMember]
		public ObservableSlave1N<ParametriPrezzi> ParametriPrezzi
		{
			get;
			set;
		}

		#endregion

		#region Preferenze Qualità
		/// <summary>
		/// Nodo parametri Qualità Merce
		/// </summary>
		[DataMember]
		public ObservableSlave1N<ParametriQualitaMerce> ParametriQualitaMerce
		{
			get;
			set;
		}

		#endregion
	}
}
