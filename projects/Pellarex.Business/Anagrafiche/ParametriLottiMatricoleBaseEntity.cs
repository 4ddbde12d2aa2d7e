/*
 * Holds the settings for building lot or serial-number codes as a serializable record. Its
 * properties raise changing and changed notifications only when a value really changes. OnIsValid
 * checks CaricoAutomatico and ScaricoAutomatico against each other and against the three
 * code-definition slots. It adds error MessageItems to the caller's list instead of throwing. It
 * then estimates the generated code length from the fixed text parts and the widths that
 * CalcolaLughezzaPrametri and LunghezzaFormatoData give each slot, and reports an error above 50.
 * The lot and serial-number entities call this validation through their own OnIsValid.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Shared base for ParametriLottiEntity and ParametriMatricoleEntity, which only forward
	/// validation here, so every rule below applies to both.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ParametriLottiMatricoleBaseEntity : AbstractCardEntity
	{
		/// <summary>
		/// Backing fields for the serialized properties; each is written only through its property
		/// setter, so a change always raises notifications.
		/// </summary>
		private string mClasse;
		private string mDescrizione;
		private DataCaricoProposta mDataCaricoProposta;
		private bool mCaricoAutomatico;
		/// <summary>
		/// Chooses the width that LunghezzaFormatoData reports for every date-based code slot.
		/// </summary>
		private FormatoDataLottiMatricole mFormatoDataCarico;
		/// <summary>
		/// Number of digits reserved for the progressive number; OnIsValid also adds it to the
		/// estimated code length when a slot is Progressivo.
		/// </summary>
		private Int16 mLunghezzaNumeroProgressivo;
		private string mPrefisso;
		private string mSuffisso;
		private string mSeparatore1;
		private string mSeparatore2;
		private string mSeparatore3;
		private string mSeparatore4;
		private TipoParametroCodiceLottoMatricola mParametroDefinizioneCodice1;
		private TipoParametroCodiceLottoMatricola mParametroDefinizioneCodice2;
		private TipoParametroCodiceLottoMatricola mParametroDefinizioneCodice3;
		private bool mAutoCompilazioneDataScadenza;
		private bool mScaricoAutomatico;
		private CriterioScarico mCriterioScarico;
		private bool mNumerazionePerAnno;
		private bool mNumerazionePerArticolo;
		private bool mClasseNumerazioneUtilizzata;
		/// <summary>
		/// Earlier progressive length, compared in OnIsValid against the current one while
		/// ClasseNumerazioneUtilizzata is true.
		/// </summary>
		private Int16 mLunghezzaNumeroProgressivoOld;

		public ParametriLottiMatricoleBaseEntity()
			: base()
		{
		}

		[DataMember]
		[Column(Name = "CodClasse")]
		public string Classe
		{
			get { return mClasse; }
			// Same pattern for every setter: an equal value returns with no events; otherwise
			// Changing fires before the assignment (listeners still see the old value) and Changed
			// fires after it.
			set
			{
				// String != compares contents, so assigning an equal string raises nothing; null
				// to "" counts as a change.
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		/// <summary>
		/// Descrizione is the only property here marked Required.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember]
		[Column(Name = "DataCaricoProposta")]
		public DataCaricoProposta DataCaricoProposta
		{
			get { return mDataCaricoProposta; }
			set
			{
				if (mDataCaricoProposta != value)
				{
					RaiseNotifyPropertyChanging("DataCaricoProposta");
					mDataCaricoProposta = value;
					RaiseNotifyPropertyChanged("DataCaricoProposta");
				}
			}
		}

		[DataMember]
		[Column(Name = "CaricoAutomatico")]
		public bool CaricoAutomatico
		{
			get { return mCaricoAutomatico; }
			set
			{
				if (mCaricoAutomatico != value)
				{
					RaiseNotifyPropertyChanging("CaricoAutomatico");
					mCaricoAutomatico = value;
					RaiseNotifyPropertyChanged("CaricoAutomatico");
				}
			}
		}

		[DataMember]
		[Column(Name = "FormatoData")]
		public FormatoDataLottiMatricole FormatoDataCarico
		{
			get { return mFormatoDataCarico; }
			// Notifications for this property use the name "FormatoData", the column name, not
			// "FormatoDataCarico", so listeners filtering on the property name will not match it.
			set
			{
				if (mFormatoDataCarico != value)
				{
					RaiseNotifyPropertyChanging("FormatoData");
					mFormatoDataCarico = value;
					RaiseNotifyPropertyChanged("FormatoData");
				}
			}
		}

		[DataMember]
		[Column(Name = "LunghezzaNumeroProgressivo")]
		public Int16 LunghezzaNumeroProgressivo
		{
			get { return mLunghezzaNumeroProgressivo; }
			set
			{
				if (mLunghezzaNumeroProgressivo != value)
				{
					RaiseNotifyPropertyChanging("LunghezzaNumeroProgressivo");
					mLunghezzaNumeroProgressivo = value;
					RaiseNotifyPropertyChanged("LunghezzaNumeroProgressivo");
				}
			}
		}

		[DataMember]
		[Column(Name = "Prefisso")]
		public string Prefisso
		{
			get { return mPrefisso; }
			set
			{
				if (mPrefisso != value)
				{
					RaiseNotifyPropertyChanging("Prefisso");
					mPrefisso = value;
					RaiseNotifyPropertyChanged("Prefisso");
				}
			}
		}

		[DataMember]
		[Column(Name = "Suffisso")]
		public string Suffisso
		{
			get { return mSuffisso; }
			set
			{
				if (mSuffisso != value)
				{
					RaiseNotifyPropertyChanging("Suffisso");
					mSuffisso = value;
					RaiseNotifyPropertyChanged("Suffisso");
				}
			}
		}

		[DataMember]
		[Column(Name = "Separatore1")]
		public string Separatore1
		{
			get { return mSeparatore1; }
			set
			{
				if (mSeparatore1 != value)
				{
					RaiseNotifyPropertyChanging("Separatore1");
					mSeparatore1 = value;
					RaiseNotifyPropertyChanged("Separatore1");
				}
			}
		}

		[DataMember]
		[Column(Name = "Separatore2")]
		public string Separatore2
		{
			get { return mSeparatore2; }
			set
			{
				if (mSeparatore2 != value)
				{
					RaiseNotifyPropertyChanging("Separatore2");
					mSeparatore2 = value;
					RaiseNotifyPropertyChanged("Separatore2");
				}
			}
		}

		[DataMember]
		[Column(Name = "Separatore3")]
		public string Separatore3
		{
			get { return mSeparatore3; }
			set
			{
				if (mSeparatore3 != value)
				{
					RaiseNotifyPropertyChanging("Separatore3");
					mSeparatore3 = value;
					RaiseNotifyPropertyChanged("Separatore3");
				}
			}
		}

		[DataMember]
		[Column(Name = "Separatore4")]
		public string Separatore4
		{
			get { return mSeparatore4; }
			set
			{
				if (mSeparatore4 != value)
				{
					RaiseNotifyPropertyChanging("Separatore4");
					mSeparatore4 = value;
					RaiseNotifyPropertyChanged("Separatore4");
				}
			}
		}

		[DataMember]
		[Column(Name = "ParamDefCodice1")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice1
		{
			get { return mParametroDefinizioneCodice1; }
			set
			{
				if (mParametroDefinizioneCodice1 != value)
				{
					RaiseNotifyPropertyChanging("ParametroDefinizioneCodice1");
					mParametroDefinizioneCodice1 = value;
					RaiseNotifyPropertyChanged("ParametroDefinizioneCodice1");
				}
			}
		}

		[DataMember]
		[Column(Name = "ParamDefCodice2")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice2
		{
			get { return mParametroDefinizioneCodice2; }
			set
			{
				if (mParametroDefinizioneCodice2 != value)
				{
					RaiseNotifyPropertyChanging("ParametroDefinizioneCodice2");
					mParametroDefinizioneCodice2 = value;
					RaiseNotifyPropertyChanged("ParametroDefinizioneCodice2");
				}
			}
		}

		[DataMember]
		[Column(Name = "ParamDefCodice3")]
		public TipoParametroCodiceLottoMatricola ParametroDefinizioneCodice3
		{
			get { return mParametroDefinizioneCodice3; }
			set
			{
				if (mParametroDefinizioneCodice3 != value)
				{
					RaiseNotifyPropertyChanging("ParametroDefinizioneCodice3");
					mParametroDefinizioneCodice3 = value;
					RaiseNotifyPropertyChanged("ParametroDefinizioneCodice3");
				}
			}
		}

		[DataMember]
		[Column(Name = "AutoCompilazioneDataScadenza")]
		public bool AutoCompilazioneDataScadenza
		{
			get { return mAutoCompilazioneDataScadenza; }
			set
			{
				if (mAutoCompilazioneDataScadenza != value)
				{
					RaiseNotifyPropertyChanging("AutoCompilazioneDataScadenza");
					mAutoCompilazioneDataScadenza = value;
					RaiseNotifyPropertyChanged("AutoCompilazioneDataScadenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "ScaricoAutomatico")]
		public bool ScaricoAutomatico
		{
			get { return mScaricoAutomatico; }
			set
			{
				if (mScaricoAutomatico != value)
				{
					RaiseNotifyPropertyChanging("ScaricoAutomatico");
					mScaricoAutomatico = value;
					RaiseNotifyPropertyChanged("ScaricoAutomatico");
				}
			}
		}

		[DataMember]
		[Column(Name = "CriterioScarico")]
		public CriterioScarico CriterioScarico
		{
			get { return mCriterioScarico; }
			set
			{
				if (mCriterioScarico != value)
				{
					RaiseNotifyPropertyChanging("CriterioScarico");
					mCriterioScarico = value;
					RaiseNotifyPropertyChanged("CriterioScarico");
				}
			}
		}

		[DataMember]
		[Column(Name = "NumerazionePerAnno")]
		public bool NumerazionePerAnno
		{
			get { return mNumerazionePerAnno; }
			set
			{
				if (mNumerazionePerAnno != value)
				{
					RaiseNotifyPropertyChanging("NumerazionePerAnno");
					mNumerazionePerAnno = value;
					RaiseNotifyPropertyChanged("NumerazionePerAnno");
				}
			}
		}

		[DataMember]
		[Column(Name = "NumerazionePerArticolo")]
		public bool NumerazionePerArticolo
		{
			get { return mNumerazionePerArticolo; }
			set
			{
				if (mNumerazionePerArticolo != value)
				{
					RaiseNotifyPropertyChanging("NumerazionePerArticolo");
					mNumerazionePerArticolo = value;
					RaiseNotifyPropertyChanged("NumerazionePerArticolo");
				}
			}
		}

		[DataMember]
		[Column(Name = "ClasseNumerazioneUtilizzata")]
		public bool ClasseNumerazioneUtilizzata
		{
			get { return mClasseNumerazioneUtilizzata; }
			set
			{
				if (mClasseNumerazioneUtilizzata != value)
				{
					RaiseNotifyPropertyChanging("ClasseNumerazioneUtilizzata");
					mClasseNumerazioneUtilizzata = value;
					RaiseNotifyPropertyChanged("ClasseNumerazioneUtilizzata");
				}
			}
		}

		/// <summary>
		/// Set from outside this class; nothing here copies LunghezzaNumeroProgressivo into it.
		/// </summary>
		[DataMember]
		[Column(Name = "LunghezzaNumeroProgressivoOld")]
		public Int16 LunghezzaNumeroProgressivoOld
		{
			get { return mLunghezzaNumeroProgressivoOld; }
			set
			{
				if (mLunghezzaNumeroProgressivoOld != value)
				{
					RaiseNotifyPropertyChanging("LunghezzaNumeroProgressivoOld");
					mLunghezzaNumeroProgressivoOld = value;
					RaiseNotifyPropertyChanged("LunghezzaNumeroProgressivoOld");
				}
			}
		}

		/// <summary>
		/// Adds errors to messageList and never removes any. A record with neither automatic flag
		/// set gets one error, then the length check still runs.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (!CaricoAutomatico && !ScaricoAutomatico)
			{
				// The third argument lists the property names the message refers to, separated by
				// commas.
				messageList.Add(new MessageItem("Impostare il Carico Automatico o lo Scarico Automatico", -1, "ParametroDefinizioneCodice1,ParametroDefinizioneCodice2,ParametroDefinizioneCodice1", MessageType.Error));
			}
			else
			{
				// Rules for CaricoAutomatico; with only ScaricoAutomatico set, this block is
				// skipped and only the checks after it run.
				if (CaricoAutomatico)
				{
					// Int16 allows zero or negative values, so both are rejected here.
					if (LunghezzaNumeroProgressivo <= 0)
					{
						messageList.Add(new MessageItem("Impostare la Lunghezza Numero Progressivo", -1, "LunghezzaNumeroProgressivo", MessageType.Error));
					}
					// Example: Old 6 and used class, new length 5 gives an error; 6 or 7 passes.
					// With the class unused, any positive length passes.
					if (ClasseNumerazioneUtilizzata && LunghezzaNumeroProgressivo < LunghezzaNumeroProgressivoOld)
					{
						messageList.Add(new MessageItem("Impossibile impostare la Lunghezza Numero Progressivo minore alla precedente perché utilizzata", -1, "LunghezzaNumeroProgressivo", MessageType.Error));
					}
					// At least one of the three slots must be Progressivo, or the generated codes
					// would have no progressive part.
					if (ParametroDefinizioneCodice1 != TipoParametroCodiceLottoMatricola.Progressivo &&
						 ParametroDefinizioneCodice2 != TipoParametroCodiceLottoMatricola.Progressivo &&
						 ParametroDefinizioneCodice3 != TipoParametroCodiceLottoMatricola.Progressivo)

					{
						messageList.Add(new MessageItem("Impostare la posizione del Progressivo all'interno dei parametri di definizione del codice", -1, "ParametroDefinizioneCodice1,ParametroDefinizioneCodice2,ParametroDefinizioneCodice3", MessageType.Error));
					}

					// && binds tighter than ||, so each pair is flagged only when both are equal
					// and not Nessuno. Example: Progressivo, Progressivo, Nessuno gives an error;
					// Progressivo, Nessuno, Nessuno does not.
					if (ParametroDefinizioneCodice1 == ParametroDefinizioneCodice2 && ParametroDefinizioneCodice1 != TipoParametroCodiceLottoMatricola.Nessuno ||
						ParametroDefinizioneCodice1 == ParametroDefinizioneCodice3 && ParametroDefinizioneCodice1 != TipoParametroCodiceLottoMatricola.Nessuno ||
						ParametroDefinizioneCodice2 == ParametroDefinizioneCodice3 && ParametroDefinizioneCodice2 != TipoParametroCodiceLottoMatricola.Nessuno)
					{
						messageList.Add(new MessageItem("Esistono parametri di definizione del codice duplicati", -1, MessageType.Error));
					}

					// A date in the code, or ScaricoAutomatico alongside CaricoAutomatico,
					// requires DataCaricoProposta.
					if (ParametroDefinizioneCodice1 == TipoParametroCodiceLottoMatricola.DataInserimento ||
						ParametroDefinizioneCodice1 == TipoParametroCodiceLottoMatricola.DataRegistrazione ||
						ParametroDefinizioneCodice2 == TipoParametroCodiceLottoMatricola.DataInserimento ||
						ParametroDefinizioneCodice2 == TipoParametroCodiceLottoMatricola.DataRegistrazione ||
						ParametroDefinizioneCodice3 == TipoParametroCodiceLottoMatricola.DataInserimento ||
						ParametroDefinizioneCodice3 == TipoParametroCodiceLottoMatricola.DataRegistrazione ||
						ScaricoAutomatico)
					{
						if (DataCaricoProposta == DataCaricoProposta.Nessuna)
						{
							messageList.Add(new MessageItem("Impostare la data di Carico Proposta", -1, "DataCaricoProposta", MessageType.Error));
						}
					}
				}
				// The message points at ScaricoAutomatico rather than CriterioScarico.
				if (ScaricoAutomatico && CriterioScarico == CriterioScarico.Nessuno)
				{
					messageList.Add(new MessageItem("Impostare il Criterio di Scarico", -1, "ScaricoAutomatico", MessageType.Error));
				}

				// Runs whenever either flag is set. So with CaricoAutomatico, a date slot and
				// DataCaricoProposta at Nessuna, this message is added twice.
				if (DataCaricoProposta == DataCaricoProposta.Nessuna)
				{
					messageList.Add(new MessageItem("Impostare la data di Carico Proposta", -1, "DataCaricoProposta", MessageType.Error));
				}
			}

			// Null parts count as zero; Separatore4 is not part of the sum.
			int lunghezza = (Prefisso == null ? 0 : Prefisso.Length) +
							(Separatore1 == null ? 0 : Separatore1.Length) +
							(Separatore2 == null ? 0 : Separatore2.Length) +
							(Separatore3 == null ? 0 : Separatore3.Length) +
							(Suffisso == null ? 0 : Suffisso.Length);

			// Example: Prefisso "LT" (2), Separatore1 "-" (1), slots Progressivo with length 6,
			// DataRegistrazione with ddmmyyyySlash (10) and Nessuno (0) gives 19, under the limit
			// of 50.
			lunghezza += CalcolaLughezzaPrametri(ParametroDefinizioneCodice1);
			lunghezza += CalcolaLughezzaPrametri(ParametroDefinizioneCodice2);
			lunghezza += CalcolaLughezzaPrametri(ParametroDefinizioneCodice3);

			// 50 is passed as a string argument to fill the {0} placeholder in the message text.
			if (lunghezza > 50 || lunghezza > 50)
				messageList.Add(new MessageItem(
					"La lunghezza del codice generato eccede la lunghezza massima prevista ({0})",
					-1,
					MessageType.Error,
					new string[1] { 50.ToString() }));
		}

		/// <summary>
		/// Returns how many characters one slot adds to the code: a date format's width for
		/// date-like slots, the progressive length for Progressivo, and 0 otherwise.
		/// </summary>
		private int CalcolaLughezzaPrametri(TipoParametroCodiceLottoMatricola parametro)
		{
			int result = 0;

			switch (parametro)
			{
				case TipoParametroCodiceLottoMatricola.DataRegistrazione:
					result = LunghezzaFormatoData(FormatoDataCarico);
					break;
				// Documento adds nothing to the estimate.
				case TipoParametroCodiceLottoMatricola.Documento:
					result = 0;
					break;
				case TipoParametroCodiceLottoMatricola.DataInserimento:
					result = LunghezzaFormatoData(FormatoDataCarico);
					break;
				// NumeroLottoMatricolaProposta is sized like a date slot, using FormatoDataCarico.
				case TipoParametroCodiceLottoMatricola.NumeroLottoMatricolaProposta:
					result = LunghezzaFormatoData(FormatoDataCarico);
					break;
				// The Int16 length widens to int; a negative value would lower the total.
				case TipoParametroCodiceLottoMatricola.Progressivo:
					result = LunghezzaNumeroProgressivo;
					break;
				// Nessuno, and any value not listed, keeps result at 0.
				case TipoParametroCodiceLottoMatricola.Nessuno:
					break;
			}
			return result;
		}

		/// <summary>
		/// Maps each date format to a fixed character count used only by the length estimate.
		/// </summary>
		private int LunghezzaFormatoData(FormatoDataLottiMatricole formatoDataCarico)
		{
			switch (formatoDataCarico)
			{
				// Example: ddmmyyyySlash gives 10, ddmmyyMinus gives 7, aamm gives 4.
				case FormatoDataLottiMatricole.ddmmyyyySlash:
				case FormatoDataLottiMatricole.yyyymmddSlash:
					return 10;
				case FormatoDataLottiMatricole.ddmmyyyyMinus:
				case FormatoDataLottiMatricole.ggmmaaaa:
				case FormatoDataLottiMatricole.yyyymmddMinus:
				case FormatoDataLottiMatricole.yyyymmddNoSeparatore:
				case FormatoDataLottiMatricole.yyyymmddPunto:
				case FormatoDataLottiMatricole.yyyymmddSpazio:
					return 8;
				case FormatoDataLottiMatricole.ddmmyyMinus:
				case FormatoDataLottiMatricole.ddmmyySlash:
					return 7;
				case FormatoDataLottiMatricole.ggmmaa:
				case FormatoDataLottiMatricole.mmddyyMinus:
				case FormatoDataLottiMatricole.mmggaa:
				case FormatoDataLottiMatricole.mmddyySlash:
				case FormatoDataLottiMatricole.yymmddMinus:
				case FormatoDataLottiMatricole.yymmddNoSeparatore:
				case FormatoDataLottiMatricole.yymmddSlash:
					return 6;
				case FormatoDataLottiMatricole.ddmmMinus:
				case FormatoDataLottiMatricole.mddDot:
				case FormatoDataLottiMatricole.mddMinus:
				case FormatoDataLottiMatricole.mddSlash:
					return 5;
				case FormatoDataLottiMatricole.yymmMinus:
				case FormatoDataLottiMatricole.aamm:
				case FormatoDataLottiMatricole.yymmSlash:
					return 4;
				// Formats not listed add 0 characters to the estimate.
				default:
					return 0;
			}
		}
	}
}
