/*
 * Describes one row of a reclassified balance-sheet schema, as held in the owning entity's
 * RigheRiclassificazioneBilancio list. Each property maps to a column and is serialized. Every
 * setter is guarded by an equality test and raises Changing before, and Changed after, storing a
 * different value. IdRigaPadre and Ordinamento place the row in the tree and among its siblings;
 * RiclassificazioneBilancioEntity reads and shifts these through HasFigli and
 * OrdinaRigheSuccessive. The class itself does no validation, and it does not derive any property
 * from another.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaRiclassificazioneBilancio : AbstractUpdatableEntity
	{
		#region private variables

		/// <summary>
		/// IdBilancio ties the row to its owning schema, whose header has a property of the same
		/// name.
		/// </summary>
		private short mIdBilancio;
		/// <summary>
		/// IdRiga identifies the row. Other rows point to it through their IdRigaPadre.
		/// </summary>
		private short mIdRiga;
		private short mIdRigaTotale;
		private string mCodiceTree;
		private string mCodicePadre;
		private string mDescrizione;
		private SezioneBilancio mSezione;
		private TipoBilancioRiclassificatoVisualizza mVisualizza;
		private TipoBilancioRiclassificatoFormatoRiga mFormato;
		private string mCellaEsercizioCorrente;
		private string mCellaEsercizioPrecedente;
		private TipoBilancioRiclassificatoSommaConto mSommaConti;
		private bool mPredefinito;
		private string mVoceCodiceCivile;
		private string mTassonomiaXBRL;
		/// <summary>
		/// The parent's IdRiga. The entity's HasFigli and OrdinaRigheSuccessive match rows on this
		/// value, so changing it moves the row to another sibling group.
		/// </summary>
		private short mIdRigaPadre;
		/// <summary>
		/// TreeLevel is set independently of IdRigaPadre and CodicePadre; nothing here keeps the
		/// three consistent.
		/// </summary>
		private short mTreeLevel;
		/// <summary>
		/// Position among rows with the same IdRigaPadre. OrdinaRigheSuccessive in the owning
		/// entity increments it to resolve duplicate positions.
		/// </summary>
		private short mOrdinamento;
		private Segno mTipoOperazione;
		private string mNomePagXLS;
		private bool mRigaNonPiuAttiva;
		private string mCodConto;
		#endregion

		#region properties

		/// <summary>
		/// Each property below follows one pattern: an unchanged value is ignored, otherwise
		/// Changing fires, the field is assigned, and Changed fires with the new value already
		/// stored.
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
		[Column(Name = "IdRiga")]
		public short IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdRiga));
					mIdRiga = value;
					RaiseNotifyPropertyChanged(nameof(IdRiga));
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaTotale")]
		public short IdRigaTotale
		{
			get { return mIdRigaTotale; }
			set
			{
				if (mIdRigaTotale != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdRigaTotale));
					mIdRigaTotale = value;
					RaiseNotifyPropertyChanged(nameof(IdRigaTotale));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodiceTree")]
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

		/// <summary>
		/// CodicePadre is a separate string field from IdRigaPadre. The owning entity's tree
		/// queries use only IdRigaPadre.
		/// </summary>
		[DataMember]
		[Column(Name = "CodicePadre")]
		public string CodicePadre
		{
			get { return mCodicePadre; }
			set
			{
				if (mCodicePadre != value)
				{
					RaiseNotifyPropertyChanging(nameof(CodicePadre));
					mCodicePadre = value;
					RaiseNotifyPropertyChanged(nameof(CodicePadre));
				}
			}
		}

		/// <summary>
		/// StringLen(100) declares a length limit for the description, but this setter does not
		/// enforce it.
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		[StringLen(100)]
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
		[Column(Name = "Sezione")]
		public SezioneBilancio Sezione
		{
			get { return mSezione; }
			set
			{
				if (mSezione != value)
				{
					RaiseNotifyPropertyChanging(nameof(Sezione));
					mSezione = value;
					RaiseNotifyPropertyChanged(nameof(Sezione));
				}
			}
		}

		[DataMember]
		[Column(Name = "Visualizza")]
		public TipoBilancioRiclassificatoVisualizza Visualizza
		{
			get { return mVisualizza; }
			set
			{
				if (mVisualizza != value)
				{
					RaiseNotifyPropertyChanging(nameof(Visualizza));
					mVisualizza = value;
					RaiseNotifyPropertyChanged(nameof(Visualizza));
				}
			}
		}

		[DataMember]
		[Column(Name = "Formato")]
		public TipoBilancioRiclassificatoFormatoRiga Formato
		{
			get { return mFormato; }
			set
			{
				if (mFormato != value)
				{
					RaiseNotifyPropertyChanging(nameof(Formato));
					mFormato = value;
					RaiseNotifyPropertyChanged(nameof(Formato));
				}
			}
		}

		/// <summary>
		/// The property and column names differ here: CellaEsercizioCorrente maps to column Cella1,
		/// and CellaEsercizioPrecedente below maps to Cella2.
		/// </summary>
		[DataMember]
		[Column(Name = "Cella1")]
		public string CellaEsercizioCorrente
		{
			get { return mCellaEsercizioCorrente; }
			set
			{
				if (mCellaEsercizioCorrente != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaEsercizioCorrente));
					mCellaEsercizioCorrente = value;
					RaiseNotifyPropertyChanged(nameof(CellaEsercizioCorrente));
				}
			}
		}

		[DataMember]
		[Column(Name = "Cella2")]
		public string CellaEsercizioPrecedente
		{
			get { return mCellaEsercizioPrecedente; }
			set
			{
				if (mCellaEsercizioPrecedente != value)
				{
					RaiseNotifyPropertyChanging(nameof(CellaEsercizioPrecedente));
					mCellaEsercizioPrecedente = value;
					RaiseNotifyPropertyChanged(nameof(CellaEsercizioPrecedente));
				}
			}
		}

		[DataMember]
		[Column(Name = "SommaConti")]
		public TipoBilancioRiclassificatoSommaConto SommaConti
		{
			get { return mSommaConti; }
			set
			{
				if (mSommaConti != value)
				{
					RaiseNotifyPropertyChanging(nameof(SommaConti));
					mSommaConti = value;
					RaiseNotifyPropertyChanged(nameof(SommaConti));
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
		[Column(Name = "VoceCodiceCivile")]
		public string VoceCodiceCivile
		{
			get { return mVoceCodiceCivile; }
			set
			{
				if (mVoceCodiceCivile != value)
				{
					RaiseNotifyPropertyChanging(nameof(VoceCodiceCivile));
					mVoceCodiceCivile = value;
					RaiseNotifyPropertyChanged(nameof(VoceCodiceCivile));
				}
			}
		}

		/// <summary>
		/// Stored in column CodTassonomiaXBRL, not in a column named after the property.
		/// </summary>
		[DataMember]
		[Column(Name = "CodTassonomiaXBRL")]
		public string TassonomiaXBRL
		{
			get { return mTassonomiaXBRL; }
			set
			{
				if (mTassonomiaXBRL != value)
				{
					RaiseNotifyPropertyChanging(nameof(TassonomiaXBRL));
					mTassonomiaXBRL = value;
					RaiseNotifyPropertyChanged(nameof(TassonomiaXBRL));
				}
			}
		}

		/// <summary>
		/// short values compare by value, so assigning the same parent id raises no notification.
		/// </summary>
		[DataMember]
		[Column(Name = "IdRigaPadre")]
		public short IdRigaPadre
		{
			get { return mIdRigaPadre; }
			set
			{
				if (mIdRigaPadre != value)
				{
					RaiseNotifyPropertyChanging(nameof(IdRigaPadre));
					mIdRigaPadre = value;
					RaiseNotifyPropertyChanged(nameof(IdRigaPadre));
				}
			}
		}

		[DataMember]
		[Column(Name = "TreeLevel")]
		public short TreeLevel
		{
			get { return mTreeLevel; }
			set
			{
				if (mTreeLevel != value)
				{
					RaiseNotifyPropertyChanging(nameof(TreeLevel));
					mTreeLevel = value;
					RaiseNotifyPropertyChanged(nameof(TreeLevel));
				}
			}
		}

		/// <summary>
		/// Ordinamento is a short, so shifts done by the owning entity's increment stay in short
		/// arithmetic.
		/// </summary>
		[DataMember]
		[Column(Name = "Ordinamento")]
		public short Ordinamento
		{
			get { return mOrdinamento; }
			set
			{
				if (mOrdinamento != value)
				{
					RaiseNotifyPropertyChanging(nameof(Ordinamento));
					mOrdinamento = value;
					RaiseNotifyPropertyChanged(nameof(Ordinamento));
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoOperazione")]
		public Segno TipoOperazione
		{
			get { return mTipoOperazione; }
			set
			{
				if (mTipoOperazione != value)
				{
					RaiseNotifyPropertyChanging(nameof(TipoOperazione));
					mTipoOperazione = value;
					RaiseNotifyPropertyChanged(nameof(TipoOperazione));
				}
			}
		}

		/// <summary>
		/// The row stores its own worksheet name in a NomePagXLS column, separate from the header's
		/// XLSWorkSheet property.
		/// </summary>
		[DataMember]
		[Column(Name = "NomePagXLS")]
		public string NomePagXLS
		{
			get { return mNomePagXLS; }
			set
			{
				if (mNomePagXLS != value)
				{
					RaiseNotifyPropertyChanging(nameof(NomePagXLS));
					mNomePagXLS = value;
					RaiseNotifyPropertyChanged(nameof(NomePagXLS));
				}
			}
		}

		/// <summary>
		/// The owning entity's HasFigli and OrdinaRigheSuccessive do not filter on this flag, so
		/// rows with it set still take part in sibling ordering and child checks.
		/// </summary>
		[DataMember]
		[Column(Name = "RigaNonPiuAttiva")]
		public bool RigaNonPiuAttiva
		{
			get { return mRigaNonPiuAttiva; }
			set
			{
				if (mRigaNonPiuAttiva != value)
				{
					RaiseNotifyPropertyChanging(nameof(RigaNonPiuAttiva));
					mRigaNonPiuAttiva = value;
					RaiseNotifyPropertyChanged(nameof(RigaNonPiuAttiva));
				}
			}
		}

		[DataMember]
		[Column(Name = "CodConto")]
		public string CodConto
		{
			get { return mCodConto; }
			set
			{
				if (mCodConto != value)
				{
					RaiseNotifyPropertyChanging(nameof(CodConto));
					mCodConto = value;
					RaiseNotifyPropertyChanged(nameof(CodConto));
				}
			}
		}
		#endregion
	
		/// <summary>
		/// The constructor leaves every field at its default value: ids and Ordinamento are 0,
		/// strings are null, flags are false.
		/// </summary>
		public RigaRiclassificazioneBilancio()
		{
		}
	}
}
