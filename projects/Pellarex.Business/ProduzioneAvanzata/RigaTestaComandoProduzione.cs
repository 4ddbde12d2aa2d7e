/*
 * Holds one production command header as a serializable, change-notifying record that derives from
 * AbstractTempTableItem. Each public property wraps a private backing field. Its setter raises the
 * base class's changing notification, stores the value, then raises the changed notification, but
 * only when the new value differs from the stored one. Data contract names decide how each
 * property is serialized. Column attributes tie most properties to a named column, and several of
 * those names differ from the property name.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.ProduzioneAvanzata {
	/// <summary>
	/// Comando di produzione Testata
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaTestaComandoProduzione : AbstractTempTableItem {

		#region Declarations

		/// <summary>
		/// Backing fields are read and written only through the matching properties. Left unset,
		/// they keep the language defaults: zero for numbers and enums, null for strings, false for
		/// flags and DateTime.MinValue for dates.
		/// </summary>
		private Int32 mIdComando;
		private String mDescrizione;
		private Pellarex.Enum.TipoComandoProduzione mTipoComandoProduzione;
		private DateTime mDataComando;
		private DateTime mDataRegistrazione;
		private Boolean mStandBy;
		private Pellarex.Enum.Esito mEsitoComandoProduzione;
		private Int32 mIdDocOrdineProduzione;
		private String mNumeroOrdineProduzione;
		private DateTime mDataOrdineProduzione;
		private Int32 mIdRigaFase;
		private Int32 mSequenza;
		private String mCodiceFase;
		private String mJSONDettagli;
		private String mRiferimento;
		private String mCodCausaleAvanzamento;
		private String mCodFaseRilavorazione;
		private String mCodCentro;
		private String mCodMacchina;
		private String mCodOperaio;
		private Int32 mOraInizio;
		private Int32 mOraFine;
		private Int32 mTempoLavorazione;
		private Decimal mQtaLavorata;
		private Boolean mUsaStartAndStop;
		private String mTemplateName;

		#endregion


		#region Constructors
		/// <summary>
		/// Performs no initialization, so a new instance starts with every field at its default. It
		/// raises no notifications until a setter receives a value different from the stored one.
		/// </summary>
		public RigaTestaComandoProduzione() {
		}
		#endregion


		#region Properties
		/// <summary>
		/// The short contract name C1 is what gets serialized, so renaming the property leaves
		/// serialized data unaffected, while changing C1 breaks exchange with peers that expect it.
		/// The same holds for C2 through C15 below.
		/// </summary>
		[DataMember(Name = "C1")]
		[Column(Name = "IdComando")]
		public Int32 IdComando {
			get { return mIdComando; }
			set {
				// The equality guard keeps repeated assignments silent: setting IdComando to 5
				// when it already holds 5 raises neither notification. Changing is raised before
				// the field is overwritten, so listeners can still read the old value, and Changed
				// is raised after, when the new one is visible.
				if (mIdComando != value) {
					RaiseNotifyPropertyChanging("IdComando");
					mIdComando = value;
					RaiseNotifyPropertyChanged("IdComando");
				}
			}
		}
		[DataMember(Name = "C2")]
		[Column(Name = "Descrizione")]
		public String Descrizione {
			get { return mDescrizione; }
			set {
				// String != compares content ordinally and case-sensitively, so going from "abc"
				// to "ABC" notifies, and null and an empty string count as different values.
				if (mDescrizione != value) {
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		/// <summary>
		/// The property is mapped to the column TipoComando rather than to its own name, so
		/// anything built on the column name must use that.
		/// </summary>
		[DataMember(Name = "C3")]
		[Column(Name = "TipoComando")]
		public Pellarex.Enum.TipoComandoProduzione TipoComandoProduzione {
			get { return mTipoComandoProduzione; }
			set {
				if (mTipoComandoProduzione != value) {
					RaiseNotifyPropertyChanging("TipoComandoProduzione");
					mTipoComandoProduzione = value;
					RaiseNotifyPropertyChanged("TipoComandoProduzione");
				}
			}
		}
		/// <summary>
		/// This is the only property in the class marked Required. Since DateTime is a value type,
		/// an unassigned instance holds DateTime.MinValue rather than null.
		/// </summary>
		[DataMember(Name = "C4")]
		[Column(Name = "DataComando")]
		[Required]
		public DateTime DataComando {
			get { return mDataComando; }
			set {
				// DateTime equality compares ticks only. Assigning the same instant with a
				// different Kind therefore neither updates the field nor notifies, and the stored
				// Kind stays as it was.
				if (mDataComando != value) {
					RaiseNotifyPropertyChanging("DataComando");
					mDataComando = value;
					RaiseNotifyPropertyChanged("DataComando");
				}
			}
		}
		[DataMember(Name = "C5")]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione {
			get { return mDataRegistrazione; }
			set {
				if (mDataRegistrazione != value) {
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}
		[DataMember(Name = "C6")]
		[Column(Name = "StandBy")]
		public Boolean StandBy {
			get { return mStandBy; }
			set {
				if (mStandBy != value) {
					RaiseNotifyPropertyChanging("StandBy");
					mStandBy = value;
					RaiseNotifyPropertyChanged("StandBy");
				}
			}
		}
		/// <summary>
		/// Mapped to the column EsitoComando, not to the property name.
		/// </summary>
		[DataMember(Name = "C7")]
		[Column(Name = "EsitoComando")]
		public Pellarex.Enum.Esito EsitoComandoProduzione {
			get { return mEsitoComandoProduzione; }
			set {
				if (mEsitoComandoProduzione != value) {
					RaiseNotifyPropertyChanging("EsitoComandoProduzione");
					mEsitoComandoProduzione = value;
					RaiseNotifyPropertyChanged("EsitoComandoProduzione");
				}
			}
		}
		/// <summary>
		/// Mapped to the shorter column name IdDoc; NumeroOrdine and DataOrdine below follow the
		/// same pattern for the order number and date.
		/// </summary>
		[DataMember(Name = "C8")]
		[Column(Name = "IdDoc")]
		public Int32 IdDocOrdineProduzione {
			get { return mIdDocOrdineProduzione; }
			set {
				if (mIdDocOrdineProduzione != value) {
					RaiseNotifyPropertyChanging("IdDocOrdineProduzione");
					mIdDocOrdineProduzione = value;
					RaiseNotifyPropertyChanged("IdDocOrdineProduzione");
				}
			}
		}
		[DataMember(Name = "C9")]
		[Column(Name = "NumeroOrdine")]
		public String NumeroOrdineProduzione {
			get { return mNumeroOrdineProduzione; }
			set {
				if (mNumeroOrdineProduzione != value) {
					RaiseNotifyPropertyChanging("NumeroOrdineProduzione");
					mNumeroOrdineProduzione = value;
					RaiseNotifyPropertyChanged("NumeroOrdineProduzione");
				}
			}
		}
		[DataMember(Name = "C10")]
		[Column(Name = "DataOrdine")]
		public DateTime DataOrdineProduzione {
			get { return mDataOrdineProduzione; }
			set {
				if (mDataOrdineProduzione != value) {
					RaiseNotifyPropertyChanging("DataOrdineProduzione");
					mDataOrdineProduzione = value;
					RaiseNotifyPropertyChanged("DataOrdineProduzione");
				}
			}
		}
		[DataMember(Name = "C11")]
		[Column(Name = "IdRigaFase")]
		public Int32 IdRigaFase {
			get { return mIdRigaFase; }
			set {
				if (mIdRigaFase != value) {
					RaiseNotifyPropertyChanging("IdRigaFase");
					mIdRigaFase = value;
					RaiseNotifyPropertyChanged("IdRigaFase");
				}
			}
		}
		[DataMember(Name = "C12")]
		[Column(Name = "Sequenza")]
		public Int32 Sequenza {
			get { return mSequenza; }
			set {
				if (mSequenza != value) {
					RaiseNotifyPropertyChanging("Sequenza");
					mSequenza = value;
					RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}
		/// <summary>
		/// CodiceFase has a contract name but no Column attribute, so unlike its neighbours this
		/// class does not tie it to any column.
		/// </summary>
		[DataMember(Name = "C13")]
		public String CodiceFase {
			get { return mCodiceFase; }
			set {
				if (mCodiceFase != value) {
					RaiseNotifyPropertyChanging("CodiceFase");
					mCodiceFase = value;
					RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}
		/// <summary>
		/// Kept as a plain string: the setter neither parses nor validates its contents, so any
		/// text is accepted and the change check compares it as a string.
		/// </summary>
		[DataMember(Name = "C14")]
		[Column(Name = "JSONDettagli")]
		public String JSONDettagli {
			get { return mJSONDettagli; }
			set {
				if (mJSONDettagli != value) {
					RaiseNotifyPropertyChanging("JSONDettagli");
					mJSONDettagli = value;
					RaiseNotifyPropertyChanged("JSONDettagli");
				}
			}
		}
		[DataMember(Name = "C15")]
		[Column(Name = "Riferimento")]
		public String Riferimento {
			get { return mRiferimento; }
			set {
				if (mRiferimento != value) {
					RaiseNotifyPropertyChanging("Riferimento");
					mRiferimento = value;
					RaiseNotifyPropertyChanged("Riferimento");
				}
			}
		}
		/// <summary>
		/// From here on the DataMember attributes carry no Name, so these properties serialize
		/// under their own property names, and renaming any of them changes the serialized form.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCausaleAvanzamento")]
		public String CodCausaleAvanzamento {
			get { return mCodCausaleAvanzamento; }
			set {
				if (mCodCausaleAvanzamento != value) {
					RaiseNotifyPropertyChanging("CodCausaleAvanzamento");
					mCodCausaleAvanzamento = value;
					RaiseNotifyPropertyChanged("CodCausaleAvanzamento");
				}
			}
		}
		[DataMember]
		[Column(Name = "CodFaseRilavorazione")]
		public String CodFaseRilavorazione {
			get { return mCodFaseRilavorazione; }
			set {
				if (mCodFaseRilavorazione != value) {
					RaiseNotifyPropertyChanging("CodFaseRilavorazione");
					mCodFaseRilavorazione = value;
					RaiseNotifyPropertyChanged("CodFaseRilavorazione");
				}
			}
		}
		[DataMember]
		[Column(Name = "CodCentro")]
		public String CodCentro {
			get { return mCodCentro; }
			set {
				if (mCodCentro != value) {
					RaiseNotifyPropertyChanging("CodCentro");
					mCodCentro = value;
					RaiseNotifyPropertyChanged("CodCentro");
				}
			}
		}
		[DataMember]
		[Column(Name = "CodMacchina")]
		public String CodMacchina {
			get { return mCodMacchina; }
			set {
				if (mCodMacchina != value) {
					RaiseNotifyPropertyChanging("CodMacchina");
					mCodMacchina = value;
					RaiseNotifyPropertyChanged("CodMacchina");
				}
			}
		}
		[DataMember]
		[Column(Name = "CodOperaio")]
		public String CodOperaio {
			get { return mCodOperaio; }
			set {
				if (mCodOperaio != value) {
					RaiseNotifyPropertyChanging("CodOperaio");
					mCodOperaio = value;
					RaiseNotifyPropertyChanged("CodOperaio");
				}
			}
		}
		/// <summary>
		/// OraInizio, OraFine and TempoLavorazione are independent fields. Nothing here derives
		/// TempoLavorazione from the two times or checks that OraFine follows OraInizio, so callers
		/// must keep them consistent.
		/// </summary>
		[DataMember]
		[Column(Name = "OraInizio")]
		public Int32 OraInizio {
			get { return mOraInizio; }
			set {
				if (mOraInizio != value) {
					RaiseNotifyPropertyChanging("OraInizio");
					mOraInizio = value;
					RaiseNotifyPropertyChanged("OraInizio");
				}
			}
		}
		[DataMember]
		[Column(Name = "OraFine")]
		public Int32 OraFine {
			get { return mOraFine; }
			set {
				if (mOraFine != value) {
					RaiseNotifyPropertyChanging("OraFine");
					mOraFine = value;
					RaiseNotifyPropertyChanged("OraFine");
				}
			}
		}
		[DataMember]
		[Column(Name = "TempoLavorazione")]
		public Int32 TempoLavorazione {
			get { return mTempoLavorazione; }
			set {
				if (mTempoLavorazione != value) {
					RaiseNotifyPropertyChanging("TempoLavorazione");
					mTempoLavorazione = value;
					RaiseNotifyPropertyChanged("TempoLavorazione");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaLavorata")]
		public Decimal QtaLavorata {
			get { return mQtaLavorata; }
			set {
				// Decimal equality ignores scale, so assigning 2.50 when 2.5 is stored counts as
				// no change: the field keeps 2.5 and no notification is raised.
				if (mQtaLavorata != value) {
					RaiseNotifyPropertyChanging("QtaLavorata");
					mQtaLavorata = value;
					RaiseNotifyPropertyChanged("QtaLavorata");
				}
			}
		}
		[DataMember]
		[Column(Name = "UsaStartAndStop")]
		public Boolean UsaStartAndStop {
			get { return mUsaStartAndStop; }
			set {
				if (mUsaStartAndStop != value) {
					RaiseNotifyPropertyChanging("UsaStartAndStop");
					mUsaStartAndStop = value;
					RaiseNotifyPropertyChanged("UsaStartAndStop");
				}
			}
		}
		[DataMember]
		[Column(Name = "TemplateName")]
		public String TemplateName {
			get { return mTemplateName; }
			set {
				if (mTemplateName != value) {
					RaiseNotifyPropertyChanging("TemplateName");
					mTemplateName = value;
					RaiseNotifyPropertyChanged("TemplateName");
				}
			}
		}
		#endregion
	}
}
