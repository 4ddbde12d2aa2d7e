/*
 * Data-contract entities that carry Gantt export and import settings, phase-progress rows and
 * their parameter objects between layers. Backed properties all follow one pattern: the setter
 * compares the new value with its field and, only when they differ, raises the changing
 * notification, stores the value, then raises the changed notification, so listeners see the old
 * value first and the new one after. Auto-properties such as the row lists carry data but raise no
 * notifications. EsportaGanttEntity and ImportaGanttEntity inherit the file path and proposal rows
 * from BaseGanttEntity. EsportaGanttControlloAvanzamentoProduzioneEntity declares its own path and
 * is the only class here that validates it.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.ProduzioneAvanzata
{
	#region BaseGanttEntity
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class BaseGanttEntity : AbstractModalEntity
	{
        #region Private Members

        /// <summary>
        /// Backing field for PercorsoNomeFile; writing it directly skips both notifications, so
        /// code should assign through the property.
        /// </summary>
        private string mPercorsoNomeFile;

        #endregion

        /// <summary>
        /// Serialized under its property name. String != compares contents, so assigning text equal
        /// to the current value raises nothing.
        /// </summary>
        [DataMember]
		[Column(Name = "PercorsoNomeFile")]
		public string PercorsoNomeFile
		{
			get { return mPercorsoNomeFile; }
			set
			{
				if (mPercorsoNomeFile != value)
				{
					RaiseNotifyPropertyChanging("PercorsoNomeFile");
					mPercorsoNomeFile = value;
					RaiseNotifyPropertyChanged("PercorsoNomeFile");
				}
			}
		}

        /// <summary>
        /// Auto-property with no Column attribute: replacing the list or editing its items raises
        /// no notification, unlike PercorsoNomeFile above.
        /// </summary>
        [DataMember] public List<RigaPropostaAnalisiFabbisogni> RigheProposte { get; set; }

	}
	
	//-----------------------------------------------------------------------------------------------------
	#endregion

	#region ControlloAvanzamentoFasiEntity

	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ControlloAvanzamentoFasiEntity : AbstractModalEntity
	{
		#region Private Members

		/// <summary>
		/// Holds the list instance; the setter only reacts when a different list is assigned, so
		/// adding or removing rows inside it does not pass through this setter.
		/// </summary>
		private ObservableList<RigaControlloAvanzamentoFasi> mAvanzamentoFasi;
		#endregion

		#region Properties
		/// <summary>
		/// Assigning the same instance again raises no events. Change tracking for the rows
		/// themselves depends on the list, not on this property.
		/// </summary>
		[DataMember]
		public ObservableList<RigaControlloAvanzamentoFasi> AvanzamentoFasi
		{
			get { return mAvanzamentoFasi; }
			set
			{
				if (mAvanzamentoFasi != value)
				{
					RaiseNotifyPropertyChanging("AvanzamentoFasi");
					mAvanzamentoFasi = value;
					RaiseNotifyPropertyChanged("AvanzamentoFasi");
				}
			}
		}

		#endregion
	}
	//-----------------------------------------------------------------------------------------------------
	#endregion

    #region RigaControlloAvanzamentoFasi
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaControlloAvanzamentoFasi : AbstractTempTableItem
	{
		#region Private Members

		/// <summary>
		/// Value-type fields start at their defaults (0, DateTime.MinValue, 0m) until the matching
		/// property is set; string fields start as null.
		/// </summary>
		private int mIdFeedBack;
		private System.DateTime mDataRegistrazione;
		private string mNumeroOrdine;
		private string mCausale;
		private string mDescrizione;
		private string mCDL;
		private string mMacchina;
		private string mPersonale;
		private decimal mQta;
		private int mTempoLavorazione;
		private int mIdMovCommessa;
		#endregion

		#region Properties
		/// <summary>
		/// The string passed to the notifications is the property name, not the Column name; both
		/// must be kept in step if the property is renamed.
		/// </summary>
		[DataMember]
		[Column(Name = "IdFeedBack")]
		public int IdFeedBack
		{
			get { return mIdFeedBack; }
			set
			{
				if (mIdFeedBack != value)
				{
					RaiseNotifyPropertyChanging("IdFeedBack");
					mIdFeedBack = value;
					RaiseNotifyPropertyChanged("IdFeedBack");
				}
			}
		}

		/// <summary>
		/// DateTime != compares ticks only, so assigning the same instant with a different Kind
		/// counts as no change and raises nothing.
		/// </summary>
		[DataMember]
		[Column(Name = "DataReg")]
		public System.DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		/// <summary>
		/// Here the Column name NumeroDocumento differs from the property name, while notifications
		/// and the data-member name use NumeroOrdine.
		/// </summary>
		[DataMember]
		[Column(Name = "NumeroDocumento")]
		public string NumeroOrdine
		{
			get { return mNumeroOrdine; }
			set
			{
				if (mNumeroOrdine != value)
				{
					RaiseNotifyPropertyChanging("NumeroOrdine");
					mNumeroOrdine = value;
					RaiseNotifyPropertyChanged("NumeroOrdine");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodCausale")]
		public string Causale
		{
			get { return mCausale; }
			set
			{
				if (mCausale != value)
				{
					RaiseNotifyPropertyChanging("Causale");
					mCausale = value;
					RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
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

		/// <summary>
		/// Column CodCentro maps to the property CDL; callers listening for changes must use "CDL".
		/// </summary>
		[DataMember]
		[Column(Name = "CodCentro")]
		public string CDL
		{
			get { return mCDL; }
			set
			{
				if (mCDL != value)
				{
					RaiseNotifyPropertyChanging("CDL");
					mCDL = value;
					RaiseNotifyPropertyChanged("CDL");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodMacchina")]
		public string Macchina
		{
			get { return mMacchina; }
			set
			{
				if (mMacchina != value)
				{
					RaiseNotifyPropertyChanging("Macchina");
					mMacchina = value;
					RaiseNotifyPropertyChanged("Macchina");
				}
			}
		}

		[DataMember]
		[Column(Name = "CodOperaio")]
		public string Personale
		{
			get { return mPersonale; }
			set
			{
				if (mPersonale != value)
				{
					RaiseNotifyPropertyChanging("Personale");
					mPersonale = value;
					RaiseNotifyPropertyChanged("Personale");
				}
			}
		}

		/// <summary>
		/// Decimal != compares numeric value, so replacing 1.0m with 1.00m is treated as equal:
		/// nothing is raised and the stored value keeps the scale 1.0m.
		/// </summary>
		[DataMember]
		[Column(Name = "Qta")]
		public decimal Qta
		{
			get { return mQta; }
			set
			{
				if (mQta != value)
				{
					RaiseNotifyPropertyChanging("Qta");
					mQta = value;
					RaiseNotifyPropertyChanged("Qta");
				}
			}
		}

		[DataMember]
		[Column(Name = "TempoLavorazione")]
		public int TempoLavorazione
		{
			get { return mTempoLavorazione; }
			set
			{
				if (mTempoLavorazione != value)
				{
					RaiseNotifyPropertyChanging("TempoLavorazione");
					mTempoLavorazione = value;
					RaiseNotifyPropertyChanged("TempoLavorazione");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdMovCommessa")]
		public int IdMovCommessa
		{
			get { return mIdMovCommessa; }
			set
			{
				if (mIdMovCommessa != value)
				{
					RaiseNotifyPropertyChanging("IdMovCommessa");
					mIdMovCommessa = value;
					RaiseNotifyPropertyChanged("IdMovCommessa");
				}
			}
		}

		#endregion
	}
	//-----------------------------------------------------------------------------------------------------
	#endregion

	#region EsportaGanttControlloAvanzamentoProduzioneEntity

	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsportaGanttControlloAvanzamentoProduzioneEntity : AbstractModalEntity
	{
		#region Private Members

		private string mPercorsoNomeFile;
		#endregion

		[DataMember]
		[Column(Name = "PercorsoNomeFile")]
		public string PercorsoNomeFile
		{
			get { return mPercorsoNomeFile; }
			set
			{
				if (mPercorsoNomeFile != value)
				{
					RaiseNotifyPropertyChanging("PercorsoNomeFile");
					mPercorsoNomeFile = value;
					RaiseNotifyPropertyChanged("PercorsoNomeFile");
				}
			}
		}

        /// <summary>
        /// Auto-property that OnIsValid does not check, so a null or empty list passes validation.
        /// </summary>
        [DataMember] public List<TestaOrdiniProduzione> TesteOrdiniProduzione { get; set; }

        #region Override

        /// <summary>
        /// Runs the base checks first so their messages come before this one. It then adds an Error
        /// for PercorsoNomeFile when the path is null, empty or whitespace-only, e.g. "   " fails
        /// while "a.xml" passes.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (string.IsNullOrWhiteSpace(PercorsoNomeFile))
            {
                // The third argument matches the property name, so renaming PercorsoNomeFile needs
                // this string updated too.
                messageList.Add(new MessageItem("Introdurre un nome file valido", 
                        -1,
                        "PercorsoNomeFile",
                        MessageType.Error));
            }
        }

        #endregion
    }
	//-----------------------------------------------------------------------------------------------------
	#endregion

    #region EsportaGanttEntity
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsportaGanttEntity : BaseGanttEntity
	{
		#region Private Members

		/// <summary>
		/// These three flags and CollegaTask start as false until set.
		/// </summary>
		private bool mOrdiniProduzione;
		private bool mOrdiniTerzista;
		private bool mOrdiniFornitore;
		/// <summary>
		/// TaskMode starts at the enum's zero value until assigned.
		/// </summary>
		private Pellarex.Enum.TipoTaskMode mTaskMode;
		private bool mCollegaTask;
		#endregion

		#region Properties
		[DataMember]
		public bool OrdiniProduzione
		{
			get { return mOrdiniProduzione; }
			set
			{
				if (mOrdiniProduzione != value)
				{
					RaiseNotifyPropertyChanging("OrdiniProduzione");
					mOrdiniProduzione = value;
					RaiseNotifyPropertyChanged("OrdiniProduzione");
				}
			}
		}

		[DataMember]
		public bool OrdiniTerzista
		{
			get { return mOrdiniTerzista; }
			set
			{
				if (mOrdiniTerzista != value)
				{
					RaiseNotifyPropertyChanging("OrdiniTerzista");
					mOrdiniTerzista = value;
					RaiseNotifyPropertyChanged("OrdiniTerzista");
				}
			}
		}

		[DataMember]
		public bool OrdiniFornitore
		{
			get { return mOrdiniFornitore; }
			set
			{
				if (mOrdiniFornitore != value)
				{
					RaiseNotifyPropertyChanging("OrdiniFornitore");
					mOrdiniFornitore = value;
					RaiseNotifyPropertyChanged("OrdiniFornitore");
				}
			}
		}

		[DataMember]
		public Pellarex.Enum.TipoTaskMode TaskMode
		{
			get { return mTaskMode; }
			set
			{
				if (mTaskMode != value)
				{
					RaiseNotifyPropertyChanging("TaskMode");
					mTaskMode = value;
					RaiseNotifyPropertyChanged("TaskMode");
				}
			}
		}

		[DataMember]
		public bool CollegaTask
		{
			get { return mCollegaTask; }
			set
			{
				if (mCollegaTask != value)
				{
					RaiseNotifyPropertyChanging("CollegaTask");
					mCollegaTask = value;
					RaiseNotifyPropertyChanged("CollegaTask");
				}
			}
		}

        /// <summary>
        /// Auto-properties with no notifications; each list stays null until a caller assigns it.
        /// </summary>
        [DataMember] public List<Pellarex.Produzione.RigaStruttureDistinteBaseAnalisiFabbisogni> RigheStruttureDistinteBase { get; set; }
		[DataMember] public List<Pellarex.Produzione.RigaFabbisognoAnalisiFabbisogni> RigheFabbisogni { get; set; }
		[DataMember] public string CalendarioFabbrica { get; set; }
        [DataMember] public bool AccorpaPropostePFSL { get; set; }
        /// <summary>
        /// If never set, DataInizioProgetto is DateTime.MinValue.
        /// </summary>
        [DataMember] public System.DateTime DataInizioProgetto { get; set; }

        /// <summary>
        /// Exception and inclusion rows are held apart from the CalendarioFabbrica string; nothing
        /// here ties them to it.
        /// </summary>
        [DataMember] public List<Pellarex.Produzione.RigaEccezioni> CalendarioFabbricaRigheEccezioni { get; set; }
        [DataMember] public List<Pellarex.Produzione.RigaInclusioni> CalendarioFabbricaRigheInclusioni { get; set; }

        #endregion
    }
	//-----------------------------------------------------------------------------------------------------
	#endregion

	#region ImportaGanttEntity
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ImportaGanttEntity : BaseGanttEntity
	{
		#region Properties
		/// <summary>
		/// These auto-properties raise no notifications, unlike the inherited PercorsoNomeFile.
		/// </summary>
		[DataMember]
        public int IdPianoProduzione { get; set; }

        [DataMember]
        public bool FromPianoProduzione { get; set; }

        [DataMember]
        public List<RigaOutputPianoProduzione> RigheOutputPianoProduzione { get; set; }
        #endregion
    }
	//-----------------------------------------------------------------------------------------------------
	#endregion

    #region BaseGanttParamEntity
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class BaseGanttParamEntity : GenericParamEntity
	{
		/// <summary>
		/// Derives from GenericParamEntity rather than AbstractModalEntity, and uses plain
		/// auto-properties with no change notifications.
		/// </summary>
		[DataMember]
		public string PercorsoNomeFile { get; set; }
        [DataMember]
        public bool FromPianoProduzione { get; set; }
		[DataMember]
 		public List<RigaPropostaAnalisiFabbisogni> RigheProposte { get; set; }
    }
	//-----------------------------------------------------------------------------------------------------
	#endregion

    #region ControlloAvanzamentoFasiParamEntity
	//-----------------------------------------------------------------------------------------------------
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ControlloAvanzamentoFasiParamEntity : GenericParamEntity
	{
		/// <summary>
		/// Both ids default to 0 when not supplied.
		/// </summary>
		[DataMember]
		public int IdDocumento { get; set; }
		[DataMember]
		public int IdRiga { get; set; }
	}
	//-----------------------------------------------------------------------------------------------------
	#endregion
}
