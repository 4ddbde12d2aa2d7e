/*
 * Extends the base import-schema entity with file-import options and a validation override. Each
 * option uses the notify-on-change setter, except NumeroSconti, which is a plain auto-property.
 * OnIsValid first checks the separator for Txt files that are not fixed-length, then runs the base
 * validation. It then requires certain field codes among Righe to be present and marked
 * Obbligatorio, depending on the options and on TipoFamiglia. All messages go to the shared
 * MessageList, so the separator error comes before any base messages.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SchemiImportazioneFileEntity : SchemiImportazioneBaseEntity
	{
		private Boolean mAggiornaDescrizione;
		private Boolean mAggiornaArticoliNuovi;
		private Boolean mAggiungiDettagliNuovi;
		private String mTipoSeparatore;
		private Boolean mAggiornaPrezziSconti;

		[DataMember]
		[Column(Name = "AggiornaDescrizione")]
		public Boolean AggiornaDescrizione
		{
			get
			{
				return mAggiornaDescrizione;
			}
			set
			{
				if (mAggiornaDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaDescrizione");
					mAggiornaDescrizione = value;
					this.RaiseNotifyPropertyChanged("AggiornaDescrizione");
				}
			}
		}

		/// <summary>
		/// Property AggiornaArticoliNuovi maps to column AggiungiArticoliNuovi; renaming either one
		/// does not rename the other.
		/// </summary>
		[DataMember]
		[Column(Name = "AggiungiArticoliNuovi")]
		public Boolean AggiornaArticoliNuovi
		{
			get
			{
				return mAggiornaArticoliNuovi;
			}
			set
			{
				if (mAggiornaArticoliNuovi != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaArticoliNuovi");
					mAggiornaArticoliNuovi = value;
					this.RaiseNotifyPropertyChanged("AggiornaArticoliNuovi");
				}
			}
		}

		[DataMember]
		[Column(Name = "AggiungiDettagliNuovi")]
		public Boolean AggiungiDettagliNuovi
		{
			get
			{
				return mAggiungiDettagliNuovi;
			}
			set
			{
				if (mAggiungiDettagliNuovi != value)
				{
					this.RaiseNotifyPropertyChanging("AggiungiDettagliNuovi");
					mAggiungiDettagliNuovi = value;
					this.RaiseNotifyPropertyChanged("AggiungiDettagliNuovi");
				}
			}
		}

		/// <summary>
		/// OnIsValid only tests this value for blank, not for its content.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoSeparatore")]
		public String TipoSeparatore
		{
			get
			{
				return mTipoSeparatore;
			}
			set
			{
				if (mTipoSeparatore != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSeparatore");
					mTipoSeparatore = value;
					this.RaiseNotifyPropertyChanged("TipoSeparatore");
				}
			}
		}

		[DataMember]
		[Column(Name = "AggiornaPrezziSconti")]
		public Boolean AggiornaPrezziSconti
		{
			get
			{
				return mAggiornaPrezziSconti;
			}
			set
			{
				if (mAggiornaPrezziSconti != value)
				{
					this.RaiseNotifyPropertyChanging("AggiornaPrezziSconti");
					mAggiornaPrezziSconti = value;
					this.RaiseNotifyPropertyChanged("AggiornaPrezziSconti");
				}
			}
		}

		/// <summary>
		/// Auto-property with no Column attribute and no change notification.
		/// </summary>
		[DataMember]
		public Int16 NumeroSconti { get; set; }

		protected override void OnIsValid(MessageList messageList)
		{
			// A Txt file without LunghezzaFissa needs a non-blank TipoSeparatore. This runs before
			// base.OnIsValid, so its message comes first in the list.
			if (Estensione == Pellarex.Enum.TipoEstensioneFileImportazione.Txt && !LunghezzaFissa && string.IsNullOrWhiteSpace(TipoSeparatore))
			{
				messageList.Add(new MessageItem("Indicare un separatore.", -1));
			}
			base.OnIsValid(messageList);
			// Either update option requires a row with CodiceCampo exactly "Descrizione" and
			// Obbligatorio true; a row that is present but not Obbligatorio still fails. Cast
			// throws InvalidCastException if Righe holds any item that is not a
			// RigaSchemaImportazione.
			if (AggiornaDescrizione || AggiornaArticoliNuovi)
			{
				if ((from riga in Righe.Cast<RigaSchemaImportazione>()
					where riga.Obbligatorio && riga.CodiceCampo == "Descrizione"
					select riga).Count() == 0)
				{
					messageList.Add(new MessageItem("Avendo selezionato l'opzione di Aggiorna Descrizione o di Aggiungi Articoli Nuovi deve essere inserita nello schema la Descrizione e resa obbligatoria.", -1));
				}
			}
			// Both of these families need an Obbligatorio row for TipoRiga; the match on
			// CodiceCampo is case-sensitive.
			if (TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Addebiti_Accrediti || TipoFamiglia == TipoFamigliaSchemaImportazioneFile.ControlliAccessi)
			{
				if ((from riga in Righe.Cast<RigaSchemaImportazione>()
					where riga.Obbligatorio && riga.CodiceCampo == "TipoRiga"
					select riga).Count() == 0)
				{
					messageList.Add(new MessageItem("Per la Tipologia di Importazione selezionata è necessario impostare il Tipo Riga come campo obbligatorio di importazione.", -1));
				}
			}
			// Only the Contabile family goes on to the three checks below; every other family
			// returns here.
			if (TipoFamiglia != TipoFamigliaSchemaImportazioneFile.Contabile)
			{
				return;
			}
			// Each of the three codes is checked on its own, so a schema missing all of them gets
			// three messages.
			if ((from riga in Righe.Cast<RigaSchemaImportazione>()
				where riga.Obbligatorio && riga.CodiceCampo == "NumeroDocumento"
				select riga).Count() == 0)
			{
				messageList.Add(new MessageItem("Per la Tipologia di Importazione selezionata è necessario impostare il Numero Documento come campo obbligatorio di importazione.", -1));
			}
			if ((from riga in Righe.Cast<RigaSchemaImportazione>()
				where riga.Obbligatorio && riga.CodiceCampo == "AnnoDocumento"
				select riga).Count() == 0)
			{
				messageList.Add(new MessageItem("Per la Tipologia di Importazione selezionata è necessario impostare l'Anno Documento come campo obbligatorio di importazione.", -1));
			}
			if ((from riga in Righe.Cast<RigaSchemaImportazione>()
				where riga.Obbligatorio && riga.CodiceCampo == "Quantita"
				select riga).Count() == 0)
			{
				messageList.Add(new MessageItem("Per la Tipologia di Importazione selezionata è necessario impostare la Quantità come campo obbligatorio di importazione.", -1));
			}
		}
	}
}
