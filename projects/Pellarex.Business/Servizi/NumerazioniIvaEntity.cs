/*
 * Carries one NumerazioniIva record as a data-contract card entity. Each stored property wraps a
 * private field, and most of them carry a Column name. OnIsValid checks the record as a whole and
 * appends one error MessageItem for each broken rule to the list it receives. It does not stop at
 * the first failure, so several errors can appear together. The rules tie TipoVentilazione to
 * TipoRegistroIva, cap the combined prefix and suffix length, and keep
 * UsaSezionaleAutofattureSpecifico, SezionaleAutofatture and the Acquisti register type consistent
 * with each other.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class NumerazioniIvaEntity : AbstractCardEntity
	{
		/// <summary>
		/// Backing fields for the properties below; the code in this class reads and writes them
		/// through those properties, so every change goes through the notifying setters.
		/// </summary>
		private Int16 mAnno;
		private String mDescrizione;
		private Int32 mIdNumerazione;
		private String mSezionaleAutofatture;
		private String mSezionaleIva;
		private Pellarex.Enum.TipoCorrispettivo mTipoVentilazione;
		private DateTime mUltimaData;
		private Int32 mUltimoProtocollo;
		private Boolean mUsaSezionaleAutofattureSpecifico;
		private Pellarex.Enum.TipoRegistro mTipoRegistroIva;
		private String mPrefisso;
		private String mSuffisso;
		private Boolean mSezionaleUtilizzato;
		private Boolean mSoggettoFatturePA;
		private Boolean mSplitPayment;
		private String mCodAttivita;
		private Boolean mGestioneAttivitaSeparate;
		private Boolean mLiquidazioneDefinitivaPeriodo;
		private String mOldCodAttivita;
		private Boolean mRegIvaMargineGlobale;
		private Int16 mNrAttivitaAGO;
		private Int16 mSezionaleAGO;
		private Pellarex.Enum.TipoCorrispettivoAGO mTipoCorrispettivoAGOVisualizzato;
		private String mTipoCorrispettivoAGO;

		/// <summary>
		/// Leaves every field at its default: null strings, zero numbers, false flags, zero enum
		/// values and DateTime.MinValue for UltimaData.
		/// </summary>
		public NumerazioniIvaEntity()
		{
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// Counts the characters of prefix and suffix after RemoveBraces and Trim, taking a
			// null or blank value as 0, and errs when the sum is over 6. For example, "AB" plus
			// "1234" gives 2 + 4 = 6 and passes, while "ABC" plus "1234" gives 7 and fails. The
			// blank test runs on the untrimmed value and the length on the trimmed one.
			if ((string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces( Prefisso)) ? 0 : UtilityGestionale.RemoveBraces( Prefisso.Trim()).Length) + (string.IsNullOrWhiteSpace(UtilityGestionale.RemoveBraces( Suffisso)) ? 0 : UtilityGestionale.RemoveBraces( Suffisso.Trim()).Length) > 6)
			{
				// The limit 6 is passed as the {0} argument, so the message text and the check
				// above must change together.
				messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, new string[1] { 6.ToString() }));
			}
			// A Corrispettivi register must use a TipoVentilazione other than NonVentilato.
			if (TipoRegistroIva == Pellarex.Enum.TipoRegistro.Corrispettivi && TipoVentilazione == Pellarex.Enum.TipoCorrispettivo.NonVentilato)
			{
				messageList.Add(new MessageItem("Il tipo di corrispettivo non può essere {0} per il registro {1}.", -1, MessageType.Error, new string[2]
				{
					Pellarex.Enum.TipoCorrispettivo.NonVentilato.ToString(),
					Pellarex.Enum.TipoRegistro.Corrispettivi.ToString()
				}));
			}
			// Every other register type must use NonVentilato. A TipoRegistroIva of 0, the value a
			// new record starts with, is skipped, so an unset register raises no error here. The
			// message names the actual values through ToString.
			if (TipoRegistroIva != 0 && TipoRegistroIva != Pellarex.Enum.TipoRegistro.Corrispettivi && TipoVentilazione != Pellarex.Enum.TipoCorrispettivo.NonVentilato)
			{
				messageList.Add(new MessageItem("Il tipo di corrispettivo non può essere {0} per il registro {1}.", -1, MessageType.Error, new string[2]
				{
					TipoVentilazione.ToString(),
					TipoRegistroIva.ToString()
				}));
			}
			// The specific autofatture sezionale flag is allowed only for Acquisti registers. This
			// check and the two below are independent, so a non-Acquisti register with the flag on
			// and a blank sezionale gets two errors.
			if (TipoRegistroIva != Pellarex.Enum.TipoRegistro.Acquisti && UsaSezionaleAutofattureSpecifico)
			{
				messageList.Add(new MessageItem("Il sezionale autofatture deve essere indicato solo per i registri iva acquisti", -1, "UsaSezionaleAutofattureSpecifico", MessageType.Error));
			}
			// With the flag off, a non-blank SezionaleAutofatture is an error; the message passes
			// the SezionaleAutofatture property name.
			if (!UsaSezionaleAutofattureSpecifico && !string.IsNullOrWhiteSpace(SezionaleAutofatture))
			{
				messageList.Add(new MessageItem("Non è possibile indicare un sezionale specifico senza abilitare l'opzione dell'utilizzo del sezionale specifico", -1, "SezionaleAutofatture", MessageType.Error));
			}
			// With the flag on, SezionaleAutofatture must be non-blank; whitespace alone counts as
			// blank.
			if (UsaSezionaleAutofattureSpecifico && string.IsNullOrWhiteSpace(SezionaleAutofatture))
			{
				messageList.Add(new MessageItem("Indicare il sezionale autofatture specifico", -1, "SezionaleAutofatture", MessageType.Error));
			}
		}

		/// <summary>
		/// Every notifying property in this class uses the same setter: compare, raise changing,
		/// assign, raise changed. Assigning the current value again raises nothing.
		/// </summary>
		[DataMember]
		[Required(Title = "Anno")]
		[NoTemplate]
		[Column(Name = "Anno")]
		public Int16 Anno
		{
			get
			{
				return mAnno;
			}
			set
			{
				if (mAnno != value)
				{
					this.RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					this.RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

		[DataMember]
		[Required(Title = "Descrizione")]
		[Column(Name = "Descrizione")]
		public String Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				// String != compares by value, so assigning an equal string from a different
				// instance raises no notification.
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// The column name idNumerazione starts with a lower-case i, unlike the property name.
		/// OnIsValid does not check this value.
		/// </summary>
		[DataMember]
		[Column(Name = "idNumerazione")]
		public Int32 IdNumerazione
		{
			get
			{
				return mIdNumerazione;
			}
			set
			{
				if (mIdNumerazione != value)
				{
					this.RaiseNotifyPropertyChanging("IdNumerazione");
					mIdNumerazione = value;
					this.RaiseNotifyPropertyChanged("IdNumerazione");
				}
			}
		}

		/// <summary>
		/// Stored in column SezAutofatture. OnIsValid requires it to be blank or filled in step
		/// with UsaSezionaleAutofattureSpecifico.
		/// </summary>
		[DataMember]
		[Column(Name = "SezAutofatture")]
		public String SezionaleAutofatture
		{
			get
			{
				return mSezionaleAutofatture;
			}
			set
			{
				if (mSezionaleAutofatture != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleAutofatture");
					mSezionaleAutofatture = value;
					this.RaiseNotifyPropertyChanged("SezionaleAutofatture");
				}
			}
		}

		[DataMember]
		[Required(Title = "Sezionale Iva")]
		[Column(Name = "SezionaleIva")]
		public String SezionaleIva
		{
			get
			{
				return mSezionaleIva;
			}
			set
			{
				if (mSezionaleIva != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleIva");
					mSezionaleIva = value;
					this.RaiseNotifyPropertyChanged("SezionaleIva");
				}
			}
		}

		/// <summary>
		/// Typed TipoCorrispettivo despite its name; OnIsValid checks it against TipoRegistroIva.
		/// </summary>
		[DataMember]
		[Column(Name = "TipoVentilazione")]
		public Pellarex.Enum.TipoCorrispettivo TipoVentilazione
		{
			get
			{
				return mTipoVentilazione;
			}
			set
			{
				if (mTipoVentilazione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoVentilazione");
					mTipoVentilazione = value;
					this.RaiseNotifyPropertyChanged("TipoVentilazione");
				}
			}
		}

		/// <summary>
		/// OnIsValid does not check this value, and it stays DateTime.MinValue until it is set.
		/// </summary>
		[DataMember]
		[Column(Name = "UltimaData")]
		[NoTemplate]
		public DateTime UltimaData
		{
			get
			{
				return mUltimaData;
			}
			set
			{
				if (mUltimaData != value)
				{
					this.RaiseNotifyPropertyChanging("UltimaData");
					mUltimaData = value;
					this.RaiseNotifyPropertyChanged("UltimaData");
				}
			}
		}

		[DataMember]
		[Column(Name = "UltimoProtocollo")]
		[NoTemplate]
		public Int32 UltimoProtocollo
		{
			get
			{
				return mUltimoProtocollo;
			}
			set
			{
				if (mUltimoProtocollo != value)
				{
					this.RaiseNotifyPropertyChanging("UltimoProtocollo");
					mUltimoProtocollo = value;
					this.RaiseNotifyPropertyChanged("UltimoProtocollo");
				}
			}
		}

		/// <summary>
		/// The column name UsaSezAutoftSpecifico differs from the property name, so renaming one
		/// does not rename the other.
		/// </summary>
		[DataMember]
		[Column(Name = "UsaSezAutoftSpecifico")]
		public Boolean UsaSezionaleAutofattureSpecifico
		{
			get
			{
				return mUsaSezionaleAutofattureSpecifico;
			}
			set
			{
				if (mUsaSezionaleAutofattureSpecifico != value)
				{
					this.RaiseNotifyPropertyChanging("UsaSezionaleAutofattureSpecifico");
					mUsaSezionaleAutofattureSpecifico = value;
					this.RaiseNotifyPropertyChanged("UsaSezionaleAutofattureSpecifico");
				}
			}
		}

		/// <summary>
		/// Stored in column TiporegIva; the value 0 makes OnIsValid skip the rule for
		/// non-Corrispettivi registers.
		/// </summary>
		[DataMember]
		[Required(Title = "Tipo Registro Iva")]
		[Column(Name = "TiporegIva")]
		public Pellarex.Enum.TipoRegistro TipoRegistroIva
		{
			get
			{
				return mTipoRegistroIva;
			}
			set
			{
				if (mTipoRegistroIva != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRegistroIva");
					mTipoRegistroIva = value;
					this.RaiseNotifyPropertyChanged("TipoRegistroIva");
				}
			}
		}

		/// <summary>
		/// The setter stores the value as given; only validation applies RemoveBraces and Trim, so
		/// the stored text can still hold spaces.
		/// </summary>
		[DataMember]
		[Column(Name = "Prefisso")]
		public String Prefisso
		{
			get
			{
				return mPrefisso;
			}
			set
			{
				if (mPrefisso != value)
				{
					this.RaiseNotifyPropertyChanging("Prefisso");
					mPrefisso = value;
					this.RaiseNotifyPropertyChanged("Prefisso");
				}
			}
		}

		[DataMember]
		[Column(Name = "Suffisso")]
		public String Suffisso
		{
			get
			{
				return mSuffisso;
			}
			set
			{
				if (mSuffisso != value)
				{
					this.RaiseNotifyPropertyChanging("Suffisso");
					mSuffisso = value;
					this.RaiseNotifyPropertyChanged("Suffisso");
				}
			}
		}

		/// <summary>
		/// Has no Column attribute, unlike most properties here, and nothing in this class reads or
		/// sets it.
		/// </summary>
		[DataMember]
		public Boolean SezionaleUtilizzato
		{
			get
			{
				return mSezionaleUtilizzato;
			}
			set
			{
				if (mSezionaleUtilizzato != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleUtilizzato");
					mSezionaleUtilizzato = value;
					this.RaiseNotifyPropertyChanged("SezionaleUtilizzato");
				}
			}
		}

		[DataMember]
		[Column(Name = "SoggettoFatturePA")]
		public Boolean SoggettoFatturePA
		{
			get
			{
				return mSoggettoFatturePA;
			}
			set
			{
				if (mSoggettoFatturePA != value)
				{
					this.RaiseNotifyPropertyChanging("SoggettoFatturePA");
					mSoggettoFatturePA = value;
					this.RaiseNotifyPropertyChanged("SoggettoFatturePA");
				}
			}
		}

		[DataMember]
		[Column(Name = "SplitPayment")]
		public Boolean SplitPayment
		{
			get
			{
				return mSplitPayment;
			}
			set
			{
				if (mSplitPayment != value)
				{
					this.RaiseNotifyPropertyChanging("SplitPayment");
					mSplitPayment = value;
					this.RaiseNotifyPropertyChanged("SplitPayment");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodAttivita")]
		public String CodAttivita
		{
			get
			{
				return mCodAttivita;
			}
			set
			{
				if (mCodAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("CodAttivita");
					mCodAttivita = value;
					this.RaiseNotifyPropertyChanged("CodAttivita");
				}
			}
		}

		/// <summary>
		/// GestioneAttivitaSeparate, LiquidazioneDefinitivaPeriodo and OldCodAttivita also lack a
		/// Column attribute.
		/// </summary>
		[DataMember]
		public Boolean GestioneAttivitaSeparate
		{
			get
			{
				return mGestioneAttivitaSeparate;
			}
			set
			{
				if (mGestioneAttivitaSeparate != value)
				{
					this.RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
					mGestioneAttivitaSeparate = value;
					this.RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
				}
			}
		}

		[DataMember]
		public Boolean LiquidazioneDefinitivaPeriodo
		{
			get
			{
				return mLiquidazioneDefinitivaPeriodo;
			}
			set
			{
				if (mLiquidazioneDefinitivaPeriodo != value)
				{
					this.RaiseNotifyPropertyChanging("LiquidazioneDefinitivaPeriodo");
					mLiquidazioneDefinitivaPeriodo = value;
					this.RaiseNotifyPropertyChanged("LiquidazioneDefinitivaPeriodo");
				}
			}
		}

		/// <summary>
		/// Kept separately from CodAttivita; this class never copies one into the other.
		/// </summary>
		[DataMember]
		public String OldCodAttivita
		{
			get
			{
				return mOldCodAttivita;
			}
			set
			{
				if (mOldCodAttivita != value)
				{
					this.RaiseNotifyPropertyChanging("OldCodAttivita");
					mOldCodAttivita = value;
					this.RaiseNotifyPropertyChanged("OldCodAttivita");
				}
			}
		}

		[DataMember]
		[Column(Name = "RegIvaMargineGlobale")]
		public Boolean RegIvaMargineGlobale
		{
			get
			{
				return mRegIvaMargineGlobale;
			}
			set
			{
				if (mRegIvaMargineGlobale != value)
				{
					this.RaiseNotifyPropertyChanging("RegIvaMargineGlobale");
					mRegIvaMargineGlobale = value;
					this.RaiseNotifyPropertyChanged("RegIvaMargineGlobale");
				}
			}
		}

		[DataMember]
		[Column(Name = "NrAttivitaAGO")]
		public Int16 NrAttivitaAGO
		{
			get
			{
				return mNrAttivitaAGO;
			}
			set
			{
				if (mNrAttivitaAGO != value)
				{
					this.RaiseNotifyPropertyChanging("NrAttivitaAGO");
					mNrAttivitaAGO = value;
					this.RaiseNotifyPropertyChanged("NrAttivitaAGO");
				}
			}
		}

		[DataMember]
		[Column(Name = "SezionaleAGO")]
		public Int16 SezionaleAGO
		{
			get
			{
				return mSezionaleAGO;
			}
			set
			{
				if (mSezionaleAGO != value)
				{
					this.RaiseNotifyPropertyChanging("SezionaleAGO");
					mSezionaleAGO = value;
					this.RaiseNotifyPropertyChanged("SezionaleAGO");
				}
			}
		}

		/// <summary>
		/// Enum-typed and without a Column, while TipoCorrispettivoAGO below is a string with a
		/// Column. This class does no conversion between the two, so they can disagree unless
		/// callers keep them aligned.
		/// </summary>
		[DataMember]
		public Pellarex.Enum.TipoCorrispettivoAGO TipoCorrispettivoAGOVisualizzato
		{
			get
			{
				return mTipoCorrispettivoAGOVisualizzato;
			}
			set
			{
				if (mTipoCorrispettivoAGOVisualizzato != value)
				{
					this.RaiseNotifyPropertyChanging("TipoCorrispettivoAGOVisualizzato");
					mTipoCorrispettivoAGOVisualizzato = value;
					this.RaiseNotifyPropertyChanged("TipoCorrispettivoAGOVisualizzato");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoCorrispettivoAGO")]
		public String TipoCorrispettivoAGO
		{
			get
			{
				return mTipoCorrispettivoAGO;
			}
			set
			{
				if (mTipoCorrispettivoAGO != value)
				{
					this.RaiseNotifyPropertyChanging("TipoCorrispettivoAGO");
					mTipoCorrispettivoAGO = value;
					this.RaiseNotifyPropertyChanged("TipoCorrispettivoAGO");
				}
			}
		}

		/// <summary>
		/// Auto-property: unlike the others, it raises no change notifications and has no Column
		/// attribute.
		/// </summary>
		[DataMember]
		public Boolean ParametriIvaMargineGlobale { get; set; }
	}
}
