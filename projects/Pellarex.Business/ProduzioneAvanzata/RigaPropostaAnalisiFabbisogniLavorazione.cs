/*
 * Holds one row as a data-contract entity with these values: IdProposta and IdPropostaLink;
 * NrDistinta with Livello and Sequenza; a phase type and code; description, unit and quantities; a
 * conversion factor; four cost values with a flag; and two parallel sets of document references.
 * Every property wraps a private field, is marked for serialization and is mapped to a column of
 * the same name. Its setter skips equal values; otherwise it raises the changing notification,
 * stores the value and raises the changed notification. No property derives from another, so
 * callers set each value separately.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.ProduzioneAvanzata
{
	#region RigaPropostaAnalisiFabbisogniLavorazione

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaPropostaAnalisiFabbisogniLavorazione: AbstractTempTableItem
	{
		#region Properties
		/// <summary>
		/// Fields start at their type defaults: 0 for ints and decimals, false for the bool, null
		/// for strings and the zero value for enums. The setters compare against these, so a first
		/// assignment of a default raises nothing.
		/// </summary>
		private int mIdProposta;
		[DataMember()]
		[Column(Name="IdProposta")]
		public int IdProposta
		{
			get
			{
				return mIdProposta;
			}
			set
			{
				if(mIdProposta!= value)
				{
					RaiseNotifyPropertyChanging("IdProposta");
					
					mIdProposta=value;
					RaiseNotifyPropertyChanged("IdProposta");
				}
			}
		}
		
		/// <summary>
		/// IdPropostaLink is a plain int like IdProposta; nothing here checks that it matches any
		/// other row or differs from IdProposta.
		/// </summary>
		private int mIdPropostaLink;
		[DataMember()]
		[Column(Name="IdPropostaLink")]
		public int IdPropostaLink
		{
			get
			{
				return mIdPropostaLink;
			}
			set
			{
				if(mIdPropostaLink!= value)
				{
					RaiseNotifyPropertyChanging("IdPropostaLink");
					
					mIdPropostaLink=value;
					RaiseNotifyPropertyChanged("IdPropostaLink");
				}
			}
		}
		
		/// <summary>
		/// NrDistinta, Livello and Sequenza are plain ints with no range or ordering checks;
		/// negative values and duplicates across rows are stored as given.
		/// </summary>
		private int mNrDistinta;
		[DataMember()]
		[Column(Name="NrDistinta")]
		public int NrDistinta
		{
			get
			{
				return mNrDistinta;
			}
			set
			{
				if(mNrDistinta!= value)
				{
					RaiseNotifyPropertyChanging("NrDistinta");
					
					mNrDistinta=value;
					RaiseNotifyPropertyChanged("NrDistinta");
				}
			}
		}
		
		private int mLivello;
		[DataMember()]
		[Column(Name="Livello")]
		public int Livello
		{
			get
			{
				return mLivello;
			}
			set
			{
				if(mLivello!= value)
				{
					RaiseNotifyPropertyChanging("Livello");
					
					mLivello=value;
					RaiseNotifyPropertyChanged("Livello");
				}
			}
		}
		
		private int mSequenza;
		[DataMember()]
		[Column(Name="Sequenza")]
		public int Sequenza
		{
			get
			{
				return mSequenza;
			}
			set
			{
				if(mSequenza!= value)
				{
					RaiseNotifyPropertyChanging("Sequenza");
					
					mSequenza=value;
					RaiseNotifyPropertyChanged("Sequenza");
				}
			}
		}
		
		/// <summary>
		/// The enum is compared with !=, so any integer cast to TipoFaseProduzione, including one
		/// without a named member, is accepted and stored.
		/// </summary>
		private TipoFaseProduzione mTipoFase;
		[DataMember()]
		[Column(Name="TipoFase")]
		public TipoFaseProduzione TipoFase
		{
			get
			{
				return mTipoFase;
			}
			set
			{
				if(mTipoFase!= value)
				{
					RaiseNotifyPropertyChanging("TipoFase");
					
					mTipoFase=value;
					RaiseNotifyPropertyChanged("TipoFase");
				}
			}
		}
		
		private int mOrdId;
		[DataMember()]
		[Column(Name="OrdId")]
		public int OrdId
		{
			get
			{
				return mOrdId;
			}
			set
			{
				if(mOrdId!= value)
				{
					RaiseNotifyPropertyChanging("OrdId");
					
					mOrdId=value;
					RaiseNotifyPropertyChanged("OrdId");
				}
			}
		}
		
		private string mCodiceFase;
		[DataMember()]
		[Column(Name="CodiceFase")]
		public string CodiceFase
		{
			get
			{
				return mCodiceFase;
			}
			set
			{
				if(mCodiceFase!= value)
				{
					RaiseNotifyPropertyChanging("CodiceFase");
					
					mCodiceFase=value;
					RaiseNotifyPropertyChanged("CodiceFase");
				}
			}
		}
		
		private string mDescrizione;
		[DataMember()]
		[Column(Name="Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if(mDescrizione!= value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					
					mDescrizione=value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		
		/// <summary>
		/// The unit of measure is a free string compared case-sensitively, so changing only its
		/// case counts as a change and raises notifications.
		/// </summary>
		private string mUnitaMisura;
		[DataMember()]
		[Column(Name="UnitaMisura")]
		public string UnitaMisura
		{
			get
			{
				return mUnitaMisura;
			}
			set
			{
				if(mUnitaMisura!= value)
				{
					RaiseNotifyPropertyChanging("UnitaMisura");
					
					mUnitaMisura=value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}
		
		private decimal mQuantita;
		/// <summary>
		/// As with every decimal here, equality ignores trailing zeros: 10 and 10.000 are equal, so
		/// assigning one over the other keeps the stored scale, which then shows when the value is
		/// formatted.
		/// </summary>
		[DataMember()]
		[Column(Name="Quantita")]
		public decimal Quantita
		{
			get
			{
				return mQuantita;
			}
			set
			{
				if(mQuantita!= value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					
					mQuantita=value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}
		
		private decimal mQuantitaBase;
		[DataMember()]
		[Column(Name="QuantitaBase")]
		public decimal QuantitaBase
		{
			get
			{
				return mQuantitaBase;
			}
			set
			{
				if(mQuantitaBase!= value)
				{
					RaiseNotifyPropertyChanging("QuantitaBase");
					
					mQuantitaBase=value;
					RaiseNotifyPropertyChanged("QuantitaBase");
				}
			}
		}
		
		/// <summary>
		/// No range check is made: zero or negative factors are stored and notified like any other
		/// value.
		/// </summary>
		private decimal mFattoreConversione;
		[DataMember()]
		[Column(Name="FattoreConversione")]
		public decimal FattoreConversione
		{
			get
			{
				return mFattoreConversione;
			}
			set
			{
				if(mFattoreConversione!= value)
				{
					RaiseNotifyPropertyChanging("FattoreConversione");
					
					mFattoreConversione=value;
					RaiseNotifyPropertyChanged("FattoreConversione");
				}
			}
		}
		
		/// <summary>
		/// The cost fields are independent values, and no setter recomputes or notifies another
		/// property. A change to CostoUnitario therefore leaves CostoFaseUnitario, CostoManodopera
		/// and CostoLavorazione untouched.
		/// </summary>
		private decimal mCostoUnitario;
		[DataMember()]
		[Column(Name="CostoUnitario")]
		public decimal CostoUnitario
		{
			get
			{
				return mCostoUnitario;
			}
			set
			{
				if(mCostoUnitario!= value)
				{
					RaiseNotifyPropertyChanging("CostoUnitario");
					
					mCostoUnitario=value;
					RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}
		
		private decimal mCostoFaseUnitario;
		[DataMember()]
		[Column(Name="CostoFaseUnitario")]
		public decimal CostoFaseUnitario
		{
			get
			{
				return mCostoFaseUnitario;
			}
			set
			{
				if(mCostoFaseUnitario!= value)
				{
					RaiseNotifyPropertyChanging("CostoFaseUnitario");
					
					mCostoFaseUnitario=value;
					RaiseNotifyPropertyChanged("CostoFaseUnitario");
				}
			}
		}
		
		private decimal mCostoManodopera;
		[DataMember()]
		[Column(Name="CostoManodopera")]
		public decimal CostoManodopera
		{
			get
			{
				return mCostoManodopera;
			}
			set
			{
				if(mCostoManodopera!= value)
				{
					RaiseNotifyPropertyChanging("CostoManodopera");
					
					mCostoManodopera=value;
					RaiseNotifyPropertyChanged("CostoManodopera");
				}
			}
		}
		
		private decimal mCostoLavorazione;
		[DataMember()]
		[Column(Name="CostoLavorazione")]
		public decimal CostoLavorazione
		{
			get
			{
				return mCostoLavorazione;
			}
			set
			{
				if(mCostoLavorazione!= value)
				{
					RaiseNotifyPropertyChanging("CostoLavorazione");
					
					mCostoLavorazione=value;
					RaiseNotifyPropertyChanged("CostoLavorazione");
				}
			}
		}
		
		/// <summary>
		/// CostiOrari is stored alongside the costs, but no code in this class reads it, so it does
		/// not change how the cost setters behave.
		/// </summary>
		private bool mCostiOrari;
		[DataMember()]
		[Column(Name="CostiOrari")]
		public bool CostiOrari
		{
			get
			{
				return mCostiOrari;
			}
			set
			{
				// For a bool the check means only a flip between true and false raises
				// notifications; assigning true twice raises them once.
				if(mCostiOrari!= value)
				{
					RaiseNotifyPropertyChanging("CostiOrari");
					
					mCostiOrari=value;
					RaiseNotifyPropertyChanged("CostiOrari");
				}
			}
		}
		
		/// <summary>
		/// TipoDocumento, IdDoc, IdRiga, NrDettaglio and NrDettaglioMov are mirrored below by the
		/// five properties ending in Collegato or Collegata. Each is set on its own with separate
		/// notifications, so a listener can see a mix of old and new values while several are
		/// assigned in turn.
		/// </summary>
		private TipologiaDocumento mTipoDocumento;
		[DataMember()]
		[Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				if(mTipoDocumento!= value)
				{
					// The string passed is the property name; notifications and serialization use
					// property names, while the Column attributes carry the storage names.
					RaiseNotifyPropertyChanging("TipoDocumento");
					
					mTipoDocumento=value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		
		private int mIdDoc;
		[DataMember()]
		[Column(Name="IdDoc")]
		public int IdDoc
		{
			get
			{
				return mIdDoc;
			}
			set
			{
				if(mIdDoc!= value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					
					mIdDoc=value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
		
		private int mIdRiga;
		[DataMember()]
		[Column(Name="IdRiga")]
		public int IdRiga
		{
			get
			{
				return mIdRiga;
			}
			set
			{
				if(mIdRiga!= value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					
					mIdRiga=value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		
		private int mNrDettaglio;
		[DataMember()]
		[Column(Name="NrDettaglio")]
		public int NrDettaglio
		{
			get
			{
				return mNrDettaglio;
			}
			set
			{
				if(mNrDettaglio!= value)
				{
					RaiseNotifyPropertyChanging("NrDettaglio");
					
					mNrDettaglio=value;
					RaiseNotifyPropertyChanged("NrDettaglio");
				}
			}
		}
		
		private int mNrDettaglioMov;
		[DataMember()]
		[Column(Name="NrDettaglioMov")]
		public int NrDettaglioMov
		{
			get
			{
				return mNrDettaglioMov;
			}
			set
			{
				if(mNrDettaglioMov!= value)
				{
					RaiseNotifyPropertyChanging("NrDettaglioMov");
					
					mNrDettaglioMov=value;
					RaiseNotifyPropertyChanged("NrDettaglioMov");
				}
			}
		}
		
		private TipologiaDocumento mTipoDocumentoCollegato;
		[DataMember()]
		[Column(Name="TipoDocumentoCollegato")]
		public TipologiaDocumento TipoDocumentoCollegato
		{
			get
			{
				return mTipoDocumentoCollegato;
			}
			set
			{
				if(mTipoDocumentoCollegato!= value)
				{
					RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
					
					mTipoDocumentoCollegato=value;
					RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
				}
			}
		}
		
		private int mIdDocumentoCollegato;
		[DataMember()]
		[Column(Name="IdDocumentoCollegato")]
		public int IdDocumentoCollegato
		{
			get
			{
				return mIdDocumentoCollegato;
			}
			set
			{
				if(mIdDocumentoCollegato!= value)
				{
					RaiseNotifyPropertyChanging("IdDocumentoCollegato");
					
					mIdDocumentoCollegato=value;
					RaiseNotifyPropertyChanged("IdDocumentoCollegato");
				}
			}
		}
		
		private int mIdRigaDocumentoCollegata;
		[DataMember()]
		[Column(Name="IdRigaDocumentoCollegata")]
		public int IdRigaDocumentoCollegata
		{
			get
			{
				return mIdRigaDocumentoCollegata;
			}
			set
			{
				// The comparison runs before anything is raised. Changing handlers can still read
				// the old value through the getter, and changed handlers read the new one, because
				// the assignment sits between the two calls.
				if(mIdRigaDocumentoCollegata!= value)
				{
					RaiseNotifyPropertyChanging("IdRigaDocumentoCollegata");
					
					mIdRigaDocumentoCollegata=value;
					RaiseNotifyPropertyChanged("IdRigaDocumentoCollegata");
				}
			}
		}
		
		private int mNrDettaglioCollegato;
		[DataMember()]
		[Column(Name="NrDettaglioCollegato")]
		public int NrDettaglioCollegato
		{
			get
			{
				return mNrDettaglioCollegato;
			}
			set
			{
				if(mNrDettaglioCollegato!= value)
				{
					RaiseNotifyPropertyChanging("NrDettaglioCollegato");
					
					mNrDettaglioCollegato=value;
					RaiseNotifyPropertyChanged("NrDettaglioCollegato");
				}
			}
		}
		
		/// <summary>
		/// Worked case: with 3 stored, assigning 3 does nothing, while assigning 4 raises the
		/// changing notification, stores 4, then raises the changed notification.
		/// </summary>
		private int mNrDettaglioMovCollegato;
		[DataMember()]
		[Column(Name="NrDettaglioMovCollegato")]
		public int NrDettaglioMovCollegato
		{
			get
			{
				return mNrDettaglioMovCollegato;
			}
			set
			{
				if(mNrDettaglioMovCollegato!= value)
				{
					RaiseNotifyPropertyChanging("NrDettaglioMovCollegato");
					
					mNrDettaglioMovCollegato=value;
					RaiseNotifyPropertyChanged("NrDettaglioMovCollegato");
				}
			}
		}

		#endregion
	
	}
	#endregion
}
