/*
 * Holds one phase row for set-up cost records with fourteen notifying properties. Each property
 * writes its private field only when the value differs, between RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged. Data members use the short contract names A1 to A17, with A2, A7 and
 * A9 unused, so serialized payloads carry these short names instead of property names; changing a
 * DataMember Name changes the serialized form. ColumnAttribute maps each property to its column
 * separately, for example Personale to CodOperaio. CostoLavoroMacchinaOld, CostoManodoperaOld and
 * ConsideraCostiOrariOld are serialized as A18 to A20. They have no column mapping, raise no
 * notifications and are never written by this class.
 */
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	/*
	* NON MODIFICARE QUESTO CODICE
	* E' STATO GENERATO DAL TEMPLATE
	*/
	#region Classe AnagraficaFasiAttrezzaggioEntity
	/// <summary>
	/// AnagraficaFasiAttrezzaggioEntity categoria AnagraficaCostiAttrezzaggio
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaFasiAttrezzaggioEntity : AbstractUpdatableEntity
	{
		#region campi
		private string mFase;
		
		private string mCentroLavoro;
		
		private string mMacchina;
		
		private string mPersonale;
		
		/// <summary>
		/// A whole-number time value. The property accepts only int, so any fraction is lost before
		/// it reaches this field.
		/// </summary>
		private int mTempoLavorazione;
		
		private int mTempoManodopera;
		
		/// <summary>
		/// A decimal cost. The setter compares by numeric value, so writing 12.50 over 12.5 raises
		/// no events and the stored 12.5 is kept.
		/// </summary>
		private decimal mCostoLavoroMacchina;
		
		private decimal mCostoManodopera;
		
		/// <summary>
		/// Starts false on a new instance. The setter raises events only when the value actually
		/// flips between true and false.
		/// </summary>
		private bool mConsideraCostiOrari;
		
		/// <summary>
		/// The four account-code fields form two pairs. The commessa and cdc pair belongs to the
		/// phase itself, and the pair with the LavInt suffix sits alongside LavorazioneInterna.
		/// Each of the four maps to its own column.
		/// </summary>
		private string mContoAnaliticoCommessa;
		
		private string mContoAnaliticoCdc;
		
		private string mLavorazioneInterna;
		
		private string mContoAnaliticoCommessaLavInt;
		
		private string mContoAnaliticoCdcLavInt;
		#endregion campi
		#region proprieta
		/// <summary>
		/// Fase
		/// </summary>
		[DataMemberAttribute(Name = "A1")]
		[ColumnAttribute(Name = "CodFase")]
		public string Fase
		{
			get
			{
				return mFase;
			}
			set
			{
				// Ordinal string comparison. Re-setting the same code raises nothing, but
				// replacing null with an empty string counts as a change.
				if (mFase != value)
				{
					// The old value is still readable while Changing is raised, and the new value
					// is readable once Changed is raised.
					RaiseNotifyPropertyChanging("Fase");
					mFase = value;
					RaiseNotifyPropertyChanged("Fase");
				}
			}
		}
		
		/// <summary>
		/// CentroLavoro
		/// </summary>
		[DataMemberAttribute(Name = "A3")]
		[ColumnAttribute(Name = "CodCentro")]
		public string CentroLavoro
		{
			get
			{
				return mCentroLavoro;
			}
			set
			{
				if (mCentroLavoro != value)
				{
					RaiseNotifyPropertyChanging("CentroLavoro");
					mCentroLavoro = value;
					RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}
		}
		
		/// <summary>
		/// Macchina
		/// </summary>
		[DataMemberAttribute(Name = "A4")]
		[ColumnAttribute(Name = "CodMacchina")]
		public string Macchina
		{
			get
			{
				return mMacchina;
			}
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
		
		/// <summary>
		/// Personale
		/// </summary>
		[DataMemberAttribute(Name = "A5")]
		[ColumnAttribute(Name = "CodOperaio")]
		public string Personale
		{
			get
			{
				return mPersonale;
			}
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
		/// TempoLavorazione
		/// </summary>
		[DataMemberAttribute(Name = "A6")]
		[ColumnAttribute(Name = "TempoLav")]
		public int TempoLavorazione
		{
			get
			{
				return mTempoLavorazione;
			}
			set
			{
				// Int comparison. Setting 0 on a new instance raises nothing, because the field
				// already starts at 0.
				if (mTempoLavorazione != value)
				{
					RaiseNotifyPropertyChanging("TempoLavorazione");
					mTempoLavorazione = value;
					RaiseNotifyPropertyChanged("TempoLavorazione");
				}
			}
		}
		
		/// <summary>
		/// TempoManodopera
		/// </summary>
		[DataMemberAttribute(Name = "A8")]
		[ColumnAttribute(Name = "TempoMan")]
		public int TempoManodopera
		{
			get
			{
				return mTempoManodopera;
			}
			set
			{
				if (mTempoManodopera != value)
				{
					RaiseNotifyPropertyChanging("TempoManodopera");
					mTempoManodopera = value;
					RaiseNotifyPropertyChanged("TempoManodopera");
				}
			}
		}
		
		/// <summary>
		/// CostoLavoroMacchina
		/// </summary>
		[DataMemberAttribute(Name = "A10")]
		[ColumnAttribute(Name = "CostoLav")]
		public decimal CostoLavoroMacchina
		{
			get
			{
				return mCostoLavoroMacchina;
			}
			set
			{
				if (mCostoLavoroMacchina != value)
				{
					RaiseNotifyPropertyChanging("CostoLavoroMacchina");
					mCostoLavoroMacchina = value;
					RaiseNotifyPropertyChanged("CostoLavoroMacchina");
				}
			}
		}
		
		/// <summary>
		/// CostoManodopera
		/// </summary>
		[DataMemberAttribute(Name = "A11")]
		[ColumnAttribute(Name = "CostoMan")]
		public decimal CostoManodopera
		{
			get
			{
				return mCostoManodopera;
			}
			set
			{
				if (mCostoManodopera != value)
				{
					RaiseNotifyPropertyChanging("CostoManodopera");
					mCostoManodopera = value;
					RaiseNotifyPropertyChanged("CostoManodopera");
				}
			}
		}
		
		/// <summary>
		/// ConsideraCostiOrari
		/// </summary>
		[DataMemberAttribute(Name = "A12")]
		[ColumnAttribute(Name = "CostiOrari")]
		public bool ConsideraCostiOrari
		{
			get
			{
				return mConsideraCostiOrari;
			}
			set
			{
				if (mConsideraCostiOrari != value)
				{
					RaiseNotifyPropertyChanging("ConsideraCostiOrari");
					mConsideraCostiOrari = value;
					RaiseNotifyPropertyChanged("ConsideraCostiOrari");
				}
			}
		}
		
		/// <summary>
		/// ContoAnaliticoCommessa
		/// </summary>
		[DataMemberAttribute(Name = "A13")]
		[ColumnAttribute(Name = "CodContoAnaliticoAcqDefault")]
		public string ContoAnaliticoCommessa
		{
			get
			{
				return mContoAnaliticoCommessa;
			}
			set
			{
				if (mContoAnaliticoCommessa != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
					mContoAnaliticoCommessa = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
				}
			}
		}
		
		/// <summary>
		/// ContoAnaliticoCdc
		/// </summary>
		[DataMemberAttribute(Name = "A14")]
		[ColumnAttribute(Name = "CodContoANACdcDefault")]
		public string ContoAnaliticoCdc
		{
			get
			{
				return mContoAnaliticoCdc;
			}
			set
			{
				if (mContoAnaliticoCdc != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
					mContoAnaliticoCdc = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
				}
			}
		}
		
		/// <summary>
		/// LavorazioneInterna
		/// </summary>
		[DataMemberAttribute(Name = "A15")]
		[ColumnAttribute(Name = "CodLavInterna")]
		public string LavorazioneInterna
		{
			get
			{
				return mLavorazioneInterna;
			}
			set
			{
				// A plain code string. Nothing in this class links it to the two LavInt account
				// fields, so setting one of them leaves the others unchanged.
				if (mLavorazioneInterna != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneInterna");
					mLavorazioneInterna = value;
					RaiseNotifyPropertyChanged("LavorazioneInterna");
				}
			}
		}
		
		/// <summary>
		/// ContoAnaliticoCommessaLavInt
		/// </summary>
		[DataMemberAttribute(Name = "A16")]
		[ColumnAttribute(Name = "CodContoAnaliticoLavIntAcqDefault")]
		public string ContoAnaliticoCommessaLavInt
		{
			get
			{
				return mContoAnaliticoCommessaLavInt;
			}
			set
			{
				if (mContoAnaliticoCommessaLavInt != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCommessaLavInt");
					mContoAnaliticoCommessaLavInt = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCommessaLavInt");
				}
			}
		}
		
		/// <summary>
		/// ContoAnaliticoCdcLavInt
		/// </summary>
		[DataMemberAttribute(Name = "A17")]
		[ColumnAttribute(Name = "CodContoANACdcLavIntDefault")]
		public string ContoAnaliticoCdcLavInt
		{
			get
			{
				return mContoAnaliticoCdcLavInt;
			}
			set
			{
				if (mContoAnaliticoCdcLavInt != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCdcLavInt");
					mContoAnaliticoCdcLavInt = value;
					// Each setter in this class is independent: changing a cost or time field does
					// not update the matching Old property or any other field.
					RaiseNotifyPropertyChanged("ContoAnaliticoCdcLavInt");
				}
			}
		}
		#endregion proprieta
		/// <summary>
		/// CostoLavoroMacchina
		/// </summary>
		[DataMemberAttribute(Name = "A18")]
		public decimal CostoLavoroMacchinaOld { get; set; }
		/// <summary>
		/// CostoManodopera
		/// </summary>
		[DataMemberAttribute(Name = "A19")]
		public decimal CostoManodoperaOld { get; set; }
		/// <summary>
		/// ConsideraCostiOrari
		/// </summary>
		[DataMemberAttribute(Name = "A20")]
		public bool ConsideraCostiOrariOld { get; set; }
	}
	#endregion Classe AnagraficaFasiAttrezzaggioEntity
}
