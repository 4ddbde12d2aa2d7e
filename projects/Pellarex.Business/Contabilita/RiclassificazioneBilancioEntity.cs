/*
 * Holds one reclassified balance-sheet schema as a bindable card entity: header fields mapped to
 * columns, plus the list of schema rows and a separate list of row-to-account links. The rows form
 * a tree through each row's IdRigaPadre and are ordered among siblings by Ordinamento.
 * OrdinaRigheSuccessive and HasFigli both search RigheRiclassificazioneBilancio by parent id, so
 * that list must be populated before they are called. Every persisted setter raises Changing
 * before storing a new value and Changed after it. OnIsValid reports licence and description
 * errors into the caller's MessageList.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The KnownType attributes let the data-contract serializer accept both row types when it
    /// meets them inside the serialized lists.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(RigaRiclassificazioneBilancio))]
    [KnownType(typeof(RigaRiclassificazioneBilancioConto))]
    public class RiclassificazioneBilancioEntity : AbstractCardEntity
	{
		#region private variables

		/// <summary>
		/// RigaCorrente and RigheConti have no DataMember or Column attribute, so they are neither
		/// serialized nor mapped to a column. Their setters raise only the Changed notification.
		/// </summary>
		private RigaRiclassificazioneBilancio mRigaCorrente;
		private ObservableList<RigaRiclassificazioneBilancioConto> mRigheConti;

		private short mIdBilancio;
		private string mDescrizione;
		private TipoBilancioRiclassificato mTipo;
		private bool mComparato;
		private TipoBilancioConto mTipoConti;
		private string mCellaTitolo1;
		private string mCellaTitolo2;
		private string mCellaTitolo3;
		private string mCellaTitolo4;
		private string mXLSWorkSheet;
		private string mPercorsoFile;
		private string mCodiceTree;
		private bool mPredefinito;
		private short mEsercizio;
		private TipoBilancioRiclassificatoSchema mTipoSchema;
		/// <summary>
		/// Messaggi is created in the constructor and is serialized, but it has no column.
		/// </summary>
		private MessageList mMessaggi;
		private ObservableList<RigaRiclassificazioneBilancio> mRigheRiclassificazioneBilancio;


		#endregion
	
		/// <summary>
		/// The row list is created here so that OrdinaRigheSuccessive and HasFigli can run their
		/// LINQ queries on a freshly built entity without a null list.
		/// </summary>
		public RiclassificazioneBilancioEntity() : base()
		{
			RigheRiclassificazioneBilancio = new ObservableList<RigaRiclassificazioneBilancio>();
			RigheRiclassificazioneBilancioConti = new List<RigaRiclassificazioneBilancioConto>();
			Messaggi = new MessageList();
		}
		
		#region properties

		public RigaRiclassificazioneBilancio RigaCorrente
		{
			get { return mRigaCorrente; }
			set
			{
				if (mRigaCorrente != value)
				{
					mRigaCorrente = value;
					RaiseNotifyPropertyChanged(nameof(RigaCorrente));
				}
			}
		}
		public ObservableList<RigaRiclassificazioneBilancioConto> RigheConti
		{
			get { return mRigheConti; }
			set
			{
				if (mRigheConti != value)
				{
					mRigheConti = value;
					RaiseNotifyPropertyChanged(nameof(RigheConti));
				}
			}
		}

		/// <summary>
		/// Each persisted property below uses the same guard. When the new value equals the stored
		/// one nothing is raised. Otherwise Changing fires while the old value is still stored,
		/// then the field is assigned and Changed fires.
		/// </summary>
		[DataMember]
		[Column(Name = "IdBilancio")]
		public short IdBilancio
		{
			get { return mIdBilancio; }
			set
			{
				if (mIdBilancio != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdBilancio));
					mIdBilancio = value;
					RaiseNotifyPropertyChanged(nameof(IdBilancio));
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
					RaiseNotifyPropertyChanging(nameof(Descrizione));
					mDescrizione = value;
					RaiseNotifyPropertyChanged(nameof(Descrizione));
				}
			}
		}

		[DataMember]
		[Column(Name = "Tipo")]
		public TipoBilancioRiclassificato Tipo
		{
			get { return mTipo; }
			set
			{
				if (mTipo != value)
				{
					RaiseNotifyPropertyChanging(nameof(Tipo));
					mTipo = value;
					RaiseNotifyPropertyChanged(nameof(Tipo));
				}
			}
		}

		[DataMember]
		[Column(Name = "Comparato")]
		public bool Comparato
		{
			get { return mComparato; }
			set
			{
				if (mComparato != value)
				{
					RaiseNotifyPropertyChanging(nameof(Comparato));
					mComparato = value;
					RaiseNotifyPropertyChanged(nameof(Comparato));
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoConti")]
		public TipoBilancioConto TipoConti
		{
			get { return mTipoConti; }
			set
			{
				if (mTipoConti != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoConti));
					mTipoConti = value;
					RaiseNotifyPropertyChanged(nameof(TipoConti));
				}
			}
		}
		
		[DataMember]
		[Column(Name = "CellaTitolo1")]
		public string CellaTitolo1
		{
			get { return mCellaTitolo1; }
			set
			{
				if (mCellaTitolo1 != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaTitolo1));
					mCellaTitolo1 = value;
					RaiseNotifyPropertyChanged(nameof(CellaTitolo1));
				}
			}
		}

		[DataMember]
		[Column(Name = "CellaTitolo2")]
		public string CellaTitolo2
		{
			get { return mCellaTitolo2; }
			set
			{
				if (mCellaTitolo2 != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaTitolo2));
					mCellaTitolo2 = value;
					RaiseNotifyPropertyChanged(nameof(CellaTitolo2));
				}
			}
		}

		/// <summary>
		/// The numbering differs from the column names: CellaTitolo3 is stored in column
		/// CellaTitolo1Destra, and CellaTitolo4 below is stored in CellaTitolo2Destra.
		/// </summary>
		[DataMember]
		[Column(Name = "CellaTitolo1Destra")]
		public string CellaTitolo3
		{
			get { return mCellaTitolo3; }
			set
			{
				if (mCellaTitolo3 != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaTitolo3));
					mCellaTitolo3 = value;
					RaiseNotifyPropertyChanged(nameof(CellaTitolo3));
				}
			}
		}

		[DataMember]
		[Column(Name = "CellaTitolo2Destra")]
		public string CellaTitolo4
		{
			get { return mCellaTitolo4; }
			set
			{
				if (mCellaTitolo4 != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaTitolo4));
					mCellaTitolo4 = value;
					RaiseNotifyPropertyChanged(nameof(CellaTitolo4));
				}
			}
		}

		/// <summary>
		/// XLSWorkSheet reads and writes column NomePagXLS, and PercorsoFile below uses column
		/// NomeXLS.
		/// </summary>
		[DataMember]
		[Column(Name = "NomePagXLS")]
		public string XLSWorkSheet
		{
			get { return mXLSWorkSheet; }
			set
			{
				if (mXLSWorkSheet != value)
				{
					RaiseNotifyPropertyChanging(nameof(XLSWorkSheet));
					mXLSWorkSheet = value;
					RaiseNotifyPropertyChanged(nameof(XLSWorkSheet));
				}
			}
		}

		/// <summary>
		/// PercorsoFile is the only property in this class marked NoTemplate as well as Column.
		/// </summary>
		[DataMember]
		[Column(Name = "NomeXLS")]
		[NoTemplate]
		public string PercorsoFile
		{
			get { return mPercorsoFile; }
			set
			{
				if (mPercorsoFile != value)
				{
					RaiseNotifyPropertyChanging(nameof(PercorsoFile));
					mPercorsoFile = value;
					RaiseNotifyPropertyChanged(nameof(PercorsoFile));
				}
			}
		}

		[DataMember]
		[Column(Name = "CODTreeBilancio")]
		public string CodiceTree
		{
			get { return mCodiceTree; }
			set
			{
				if (mCodiceTree != value)
				{
					RaiseNotifyPropertyChanging(nameof(CodiceTree));
					mCodiceTree = value;
					RaiseNotifyPropertyChanged(nameof(CodiceTree));
				}
			}
		}

		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get { return mPredefinito; }
			set
			{
				if (mPredefinito != value)
				{
					RaiseNotifyPropertyChanging(nameof(Predefinito));
					mPredefinito = value;
					RaiseNotifyPropertyChanged(nameof(Predefinito));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodEsercizio")]
		public short Esercizio
		{
			get { return mEsercizio; }
			set
			{
				if (mEsercizio != value)
				{
					RaiseNotifyPropertyChanging(nameof(Esercizio));
					mEsercizio = value;
					RaiseNotifyPropertyChanged(nameof(Esercizio));
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoSchemaRiclassificato")]
		public TipoBilancioRiclassificatoSchema TipoSchema
		{
			get { return mTipoSchema; }
			set
			{
				if (mTipoSchema != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoSchema));
					mTipoSchema = value;
					RaiseNotifyPropertyChanged(nameof(TipoSchema));
				}
			}
		}

		[DataMember]
		public MessageList Messaggi
		{
			get { return mMessaggi; }
			set
			{
				if (mMessaggi != value)
				{
					RaiseNotifyPropertyChanging(nameof(Messaggi));
					mMessaggi = value;
					RaiseNotifyPropertyChanged(nameof(Messaggi));
				}
			}
		}

		[DataMember]
		public ObservableList<RigaRiclassificazioneBilancio> RigheRiclassificazioneBilancio
		{
			get { return mRigheRiclassificazioneBilancio; }
			set
			{
				if (mRigheRiclassificazioneBilancio != value)
				{
					RaiseNotifyPropertyChanging(nameof(RigheRiclassificazioneBilancio));
					mRigheRiclassificazioneBilancio = value;
					RaiseNotifyPropertyChanged(nameof(RigheRiclassificazioneBilancio));
				}
			}
		}

		/// <summary>
		/// This is an auto-property, so replacing the list raises no Changing or Changed
		/// notification, unlike the other list properties.
		/// </summary>
		[DataMember]
		public List<RigaRiclassificazioneBilancioConto> RigheRiclassificazioneBilancioConti { get; set; }
		#endregion

		/// <summary>
		/// The two checks are independent, so one call can add both errors. Both errors are
		/// attached to the Descrizione field.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// The licence check applies only while the entity is in the Added state, so entities
			// already stored skip it.
			if (EntityState == CardEntityState.Added && !LicenseHelper.IsEnabled(ModuliGestionali.BilanciRiclassificati))
			{
				//messaggio errore
				messageList.Add(new MessageItem("La licenza non consente di creare nuove riclassificazioni", -1, nameof(Descrizione), MessageType.Error));
			}
			// A null, empty or whitespace-only description all fail this check.
			if (string.IsNullOrWhiteSpace(Descrizione))
			{
				messageList.Add(new MessageItem("Inserire una descrizione valida", -1, nameof(Descrizione), MessageType.Error));
			}
		}

		/// <summary>
		/// The source must be a RiclassificazioneBilancioEntity. Otherwise the as cast yields null
		/// and reading its rows throws.
		/// </summary>
		protected override void CopyFromTemplate(AbstractBindableEntity source)
		{
			base.CopyFromTemplate(source);
			
			RiclassificazioneBilancioEntity template = source as RiclassificazioneBilancioEntity;

			// The template's list object itself is assigned to this entity. Its rows are not added
			// one by one.
			this.RigheRiclassificazioneBilancio = template.RigheRiclassificazioneBilancio;
		}

		/// <summary>
		/// Makes room for row idRiga at position ordinamentoRigaCorrente among the rows sharing
		/// idRigaPadre. For example, siblings A=1, B=2, C=3 plus row 9 placed at 2 give two rows at
		/// 2. B and C then shift to 3 and 4, and row 9 keeps 2.
		/// </summary>
		public void OrdinaRigheSuccessive(short idRiga, short idRigaPadre, short ordinamentoRigaCorrente)
		{
			#region Aumento le righe successive di 1

			// The shift runs only when the position is taken more than once, so a position already
			// unique leaves every row unchanged.
			if (RigheRiclassificazioneBilancio.Where(a => a.Ordinamento == ordinamentoRigaCorrente && a.IdRigaPadre == idRigaPadre).Count() > 1)
			{
				// ToList fixes the set of rows to shift before any Ordinamento is changed. Row
				// idRiga is excluded so that it stays in the position it was given.
				foreach (RigaRiclassificazioneBilancio r in RigheRiclassificazioneBilancio.Where(a => a.Ordinamento >= ordinamentoRigaCorrente && a.IdRigaPadre == idRigaPadre && a.IdRiga != idRiga).ToList())
				{
					r.Ordinamento++;
				}
			}
			#endregion
		}

		/// <summary>
		/// Returns true when at least one row names idRiga as its parent. The check does not look
		/// at RigaNonPiuAttiva, so rows with that flag set still count.
		/// </summary>
		public bool HasFigli(short idRiga)
		{
			return RigheRiclassificazioneBilancio.Where(r => r.IdRigaPadre == idRiga).Count() > 0;
		}
	}
}
