/*
 * Models one timesheet row as a sealed entity of plain values, each kept in a backing field behind
 * a public property tagged with a column name. Every setter follows the same path: compare the
 * incoming value to the field, and only if they differ raise the changing notification with the
 * property name, store the value, then raise the changed notification. Listeners on the base
 * entity therefore see the old value first and the new one after. Nothing in the class links one
 * property to another, and the only logic beyond storage is the constructor turning CanEdit on.
 */
namespace Pellarex.TimeSheet
{
	using System;
	using System.Runtime.Serialization;
	using Pellarex.EstroAF;

	#region RigaTimeSheet
	public sealed class RigaTimeSheet : AbstractUpdatableEntity
	{
		/// <summary>
		/// Backing fields, one per property. Each is touched only by its own property, so writing a
		/// field directly would skip both notifications. Before any setter runs, ints and decimals
		/// hold zero, strings null, booleans false and mData DateTime.MinValue.
		/// </summary>
		private int mIdTimesheet;
		private int mIdRiga;
		private int mNrRiga;
		private int mIdTrasferta;
		private int mOraInizio;
		private int mOraFine;
		private int mOrePausa;
		private int mOre;
		private int mIdCliente;
		private decimal mCostoUnitario;
		private decimal mCostoVB;
		private System.DateTime mData;
		private bool mDaFatturare;
		private string mDescrizioneTrasferta;
		private string mRegimeOrario;
		private string mDescrizioneRegimeOrario;
		private string mRuolo;
		private string mLavorazioneInterna;
		private string mDescrizioneLavorazione;
		private string mAnagraficaLavorazioni;
		private string mDescrizioneAnagraficaLavorazione;
		private string mCentroLavoro;
		private string mUnitaBusiness;
		private string mCommessa;
		private string mDescrizioneCommessa;
		private string mSottoCommessa;
		private string mDescrizioneSottoCommessa;
		private string mCentroDiCosto;
		private string mDescrizioneCentroDiCosto;
		private string mSottoCentroDiCosto;
		private string mDescrizioneSottoCentroDiCosto;
		private string mContoAnaliticoCommessa;
		private string mContoAnaliticoCdc;
		private string mLineaProdotto;
		private string mGiornoSettimana;
		private bool mCanEdit;
		private bool mRigaAutomatica;
		private string mIdFluida;
		private string mCommento;
		/// <summary>
		/// The base constructor runs first. CanEdit is then set through its property rather than
		/// the field, and because mCanEdit starts false the setter sees a change and raises both
		/// notifications during construction. Every other property keeps its default, so a new row
		/// has IdRiga 0 and RigaAutomatica false.
		/// </summary>
		public RigaTimeSheet() : base()
		{
			CanEdit = true;
			#region Fine-Inizializzazione
			#endregion
		}


		#region "Proprietà"
		/// <summary>
		/// Every property carries DataMember and a Column attribute. The Column name is given
		/// separately from the property name, while notifications always use the property name.
		/// </summary>
		[DataMember]
		[Column(Name="IdTimesheet")]
		public int IdTimesheet
		{
			get { return mIdTimesheet; }
			set {
				// Inequality guard: assigning 5 to an IdTimesheet that is already 5 raises
				// nothing, so listeners only hear about real changes.
				if(mIdTimesheet != value)
				{
					// Changing is raised before the assignment so handlers can still read the old
					// value, and Changed after it so they read the new one. Swapping these lines
					// would hand handlers the wrong value.
					RaiseNotifyPropertyChanging("IdTimesheet");
					mIdTimesheet = value;
					// The names passed to both notifications are plain string literals the
					// compiler does not check against the property. Renaming a property means
					// updating both literals by hand, in every setter.
					RaiseNotifyPropertyChanged("IdTimesheet");
				}
			}
		}

		[DataMember]
		[Column(Name="IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set {
				if(mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name="NrRiga")]
		public int NrRiga
		{
			get { return mNrRiga; }
			set {
				if(mNrRiga != value)
				{
					RaiseNotifyPropertyChanging("NrRiga");
					mNrRiga = value;
					RaiseNotifyPropertyChanged("NrRiga");
				}
			}
		}

		/// <summary>
		/// Stored apart from DescrizioneTrasferta. Setting the id neither fills nor clears the
		/// description.
		/// </summary>
		[DataMember]
		[Column(Name="IdTrasferta")]
		public int IdTrasferta
		{
			get { return mIdTrasferta; }
			set {
				if(mIdTrasferta != value)
				{
					RaiseNotifyPropertyChanging("IdTrasferta");
					mIdTrasferta = value;
					RaiseNotifyPropertyChanged("IdTrasferta");
				}
			}
		}

		/// <summary>
		/// OraInizio, OraFine, OrePausa and Ore are separate ints with no range check and no link
		/// between them. Setting OraFine does not recompute Ore, so code that needs them consistent
		/// must assign each one.
		/// </summary>
		[DataMember]
		[Column(Name="OraInizio")]
		public int OraInizio
		{
			get { return mOraInizio; }
			set {
				if(mOraInizio != value)
				{
					RaiseNotifyPropertyChanging("OraInizio");
					mOraInizio = value;
					RaiseNotifyPropertyChanged("OraInizio");
				}
			}
		}

		[DataMember]
		[Column(Name="OraFine")]
		public int OraFine
		{
			get { return mOraFine; }
			set {
				if(mOraFine != value)
				{
					RaiseNotifyPropertyChanging("OraFine");
					mOraFine = value;
					RaiseNotifyPropertyChanged("OraFine");
				}
			}
		}

		[DataMember]
		[Column(Name="OrePausa")]
		public int OrePausa
		{
			get { return mOrePausa; }
			set {
				if(mOrePausa != value)
				{
					RaiseNotifyPropertyChanging("OrePausa");
					mOrePausa = value;
					RaiseNotifyPropertyChanged("OrePausa");
				}
			}
		}

		[DataMember]
		[Column(Name="Ore")]
		public int Ore
		{
			get { return mOre; }
			set {
				if(mOre != value)
				{
					RaiseNotifyPropertyChanging("Ore");
					mOre = value;
					RaiseNotifyPropertyChanged("Ore");
				}
			}
		}

		[DataMember]
		[Column(Name="IdCliente")]
		public int IdCliente
		{
			get { return mIdCliente; }
			set {
				if(mIdCliente != value)
				{
					RaiseNotifyPropertyChanging("IdCliente");
					mIdCliente = value;
					RaiseNotifyPropertyChanged("IdCliente");
				}
			}
		}

		/// <summary>
		/// Decimal comparison ignores scale, so changing 10.0m to 10.00m counts as no change. No
		/// notification is raised, and the field keeps 10.0m.
		/// </summary>
		[DataMember]
		[Column(Name="CostoUnitario")]
		public decimal CostoUnitario
		{
			get { return mCostoUnitario; }
			set {
				if(mCostoUnitario != value)
				{
					RaiseNotifyPropertyChanging("CostoUnitario");
					mCostoUnitario = value;
					RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}

		[DataMember]
		[Column(Name="CostoVB")]
		public decimal CostoVB
		{
			get { return mCostoVB; }
			set {
				if(mCostoVB != value)
				{
					RaiseNotifyPropertyChanging("CostoVB");
					mCostoVB = value;
					RaiseNotifyPropertyChanged("CostoVB");
				}
			}
		}

		/// <summary>
		/// DateTime inequality compares ticks and ignores Kind. Assigning the same instant with a
		/// different Kind raises nothing, and the stored Kind stays as it was.
		/// </summary>
		[DataMember]
		[Column(Name="Data")]
		public System.DateTime Data
		{
			get { return mData; }
			set {
				if(mData != value)
				{
					RaiseNotifyPropertyChanging("Data");
					mData = value;
					RaiseNotifyPropertyChanged("Data");
				}
			}
		}

		/// <summary>
		/// Starts false and, unlike CanEdit, is not touched by the constructor.
		/// </summary>
		[DataMember]
		[Column(Name="DaFatturare")]
		public bool DaFatturare
		{
			get { return mDaFatturare; }
			set {
				if(mDaFatturare != value)
				{
					RaiseNotifyPropertyChanging("DaFatturare");
					mDaFatturare = value;
					RaiseNotifyPropertyChanged("DaFatturare");
				}
			}
		}

		/// <summary>
		/// StringLen(50) appears only here and on DescrizioneLavorazione. The setter itself stores
		/// a string of any length, so the 50 lives in the attribute alone.
		/// </summary>
		[DataMember]
		[Column(Name="DescrizioneTrasferta")]
		[StringLen(50)]
		public string DescrizioneTrasferta
		{
			get { return mDescrizioneTrasferta; }
			set {
				// String != compares content, not reference, so a new string equal to the stored
				// one raises nothing. Moving between null and an empty string does count as a
				// change and notifies.
				if(mDescrizioneTrasferta != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneTrasferta");
					mDescrizioneTrasferta = value;
					RaiseNotifyPropertyChanged("DescrizioneTrasferta");
				}
			}
		}

		/// <summary>
		/// From here on, code properties map to columns with a Cod prefix and sometimes a shortened
		/// name, such as CentroDiCosto to CodCdc and ContoAnaliticoCommessa to
		/// CodContoAnaliticoCom. Keep the Column name and the notification strings apart when
		/// renaming.
		/// </summary>
		[DataMember]
		[Column(Name="CodRegimeOrario")]
		public string RegimeOrario
		{
			get { return mRegimeOrario; }
			set {
				if(mRegimeOrario != value)
				{
					RaiseNotifyPropertyChanging("RegimeOrario");
					mRegimeOrario = value;
					RaiseNotifyPropertyChanged("RegimeOrario");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneRegimeOrario")]
		public string DescrizioneRegimeOrario
		{
			get { return mDescrizioneRegimeOrario; }
			set {
				if(mDescrizioneRegimeOrario != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneRegimeOrario");
					mDescrizioneRegimeOrario = value;
					RaiseNotifyPropertyChanged("DescrizioneRegimeOrario");
				}
			}
		}

		[DataMember]
		[Column(Name="CodRuolo")]
		public string Ruolo
		{
			get { return mRuolo; }
			set {
				if(mRuolo != value)
				{
					RaiseNotifyPropertyChanging("Ruolo");
					mRuolo = value;
					RaiseNotifyPropertyChanged("Ruolo");
				}
			}
		}

		[DataMember]
		[Column(Name="CodLavInterna")]
		public string LavorazioneInterna
		{
			get { return mLavorazioneInterna; }
			set {
				if(mLavorazioneInterna != value)
				{
					RaiseNotifyPropertyChanging("LavorazioneInterna");
					mLavorazioneInterna = value;
					RaiseNotifyPropertyChanged("LavorazioneInterna");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneLavorazione")]
		[StringLen(50)]
		public string DescrizioneLavorazione
		{
			get { return mDescrizioneLavorazione; }
			set {
				if(mDescrizioneLavorazione != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneLavorazione");
					mDescrizioneLavorazione = value;
					RaiseNotifyPropertyChanged("DescrizioneLavorazione");
				}
			}
		}

		[DataMember]
		[Column(Name="CodAnagLavorazioni")]
		public string AnagraficaLavorazioni
		{
			get { return mAnagraficaLavorazioni; }
			set {
				if(mAnagraficaLavorazioni != value)
				{
					RaiseNotifyPropertyChanging("AnagraficaLavorazioni");
					mAnagraficaLavorazioni = value;
					RaiseNotifyPropertyChanged("AnagraficaLavorazioni");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneAnagraficaLavorazione")]
		public string DescrizioneAnagraficaLavorazione
		{
			get { return mDescrizioneAnagraficaLavorazione; }
			set {
				if(mDescrizioneAnagraficaLavorazione != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneAnagraficaLavorazione");
					mDescrizioneAnagraficaLavorazione = value;
					RaiseNotifyPropertyChanged("DescrizioneAnagraficaLavorazione");
				}
			}
		}

		[DataMember]
		[Column(Name="CodCentroLavoro")]
		public string CentroLavoro
		{
			get { return mCentroLavoro; }
			set {
				if(mCentroLavoro != value)
				{
					RaiseNotifyPropertyChanging("CentroLavoro");
					mCentroLavoro = value;
					RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}
		}

		[DataMember]
		[Column(Name="CodUnitaBusiness")]
		public string UnitaBusiness
		{
			get { return mUnitaBusiness; }
			set {
				if(mUnitaBusiness != value)
				{
					RaiseNotifyPropertyChanging("UnitaBusiness");
					mUnitaBusiness = value;
					RaiseNotifyPropertyChanged("UnitaBusiness");
				}
			}
		}

		/// <summary>
		/// Codes and their descriptions, such as Commessa and DescrizioneCommessa, are separate
		/// properties. Setting a code leaves its description untouched, so both must be assigned to
		/// keep a row consistent.
		/// </summary>
		[DataMember]
		[Column(Name="CodCommessa")]
		public string Commessa
		{
			get { return mCommessa; }
			set {
				if(mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneCommessa")]
		public string DescrizioneCommessa
		{
			get { return mDescrizioneCommessa; }
			set {
				if(mDescrizioneCommessa != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneCommessa");
					mDescrizioneCommessa = value;
					RaiseNotifyPropertyChanged("DescrizioneCommessa");
				}
			}
		}

		[DataMember]
		[Column(Name="CodSottoCommessa")]
		public string SottoCommessa
		{
			get { return mSottoCommessa; }
			set {
				if(mSottoCommessa != value)
				{
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneSottoCommessa")]
		public string DescrizioneSottoCommessa
		{
			get { return mDescrizioneSottoCommessa; }
			set {
				if(mDescrizioneSottoCommessa != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneSottoCommessa");
					mDescrizioneSottoCommessa = value;
					RaiseNotifyPropertyChanged("DescrizioneSottoCommessa");
				}
			}
		}

		/// <summary>
		/// Same code-and-description pairing as Commessa. Here the column is CodCdc and the
		/// description column is DescrizioneCdC, with a capital C at the end.
		/// </summary>
		[DataMember]
		[Column(Name="CodCdc")]
		public string CentroDiCosto
		{
			get { return mCentroDiCosto; }
			set {
				if(mCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCentroDiCosto = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneCdC")]
		public string DescrizioneCentroDiCosto
		{
			get { return mDescrizioneCentroDiCosto; }
			set {
				if(mDescrizioneCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneCentroDiCosto");
					mDescrizioneCentroDiCosto = value;
					RaiseNotifyPropertyChanged("DescrizioneCentroDiCosto");
				}
			}
		}

		/// <summary>
		/// The sub-level cost centre follows the same pattern. Nothing here checks that
		/// SottoCentroDiCosto belongs to CentroDiCosto.
		/// </summary>
		[DataMember]
		[Column(Name="CodSottoCdc")]
		public string SottoCentroDiCosto
		{
			get { return mSottoCentroDiCosto; }
			set {
				if(mSottoCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("SottoCentroDiCosto");
					mSottoCentroDiCosto = value;
					RaiseNotifyPropertyChanged("SottoCentroDiCosto");
				}
			}
		}

		[DataMember]
		[Column(Name="DescrizioneSottoCdC")]
		public string DescrizioneSottoCentroDiCosto
		{
			get { return mDescrizioneSottoCentroDiCosto; }
			set {
				if(mDescrizioneSottoCentroDiCosto != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneSottoCentroDiCosto");
					mDescrizioneSottoCentroDiCosto = value;
					RaiseNotifyPropertyChanged("DescrizioneSottoCentroDiCosto");
				}
			}
		}

		[DataMember]
		[Column(Name="CodContoAnaliticoCom")]
		public string ContoAnaliticoCommessa
		{
			get { return mContoAnaliticoCommessa; }
			set {
				if(mContoAnaliticoCommessa != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
					mContoAnaliticoCommessa = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
				}
			}
		}

		[DataMember]
		[Column(Name="CodContoAnaliticoCdc")]
		public string ContoAnaliticoCdc
		{
			get { return mContoAnaliticoCdc; }
			set {
				if(mContoAnaliticoCdc != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
					mContoAnaliticoCdc = value;
					RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
				}
			}
		}

		[DataMember]
		[Column(Name="CodLineaProdotto")]
		public string LineaProdotto
		{
			get { return mLineaProdotto; }
			set {
				if(mLineaProdotto != value)
				{
					RaiseNotifyPropertyChanging("LineaProdotto");
					mLineaProdotto = value;
					RaiseNotifyPropertyChanged("LineaProdotto");
				}
			}
		}

		/// <summary>
		/// Held as a string and not derived from Data in this class, so callers set both.
		/// </summary>
		[DataMember]
		[Column(Name="GiornoSettimana")]
		public string GiornoSettimana
		{
			get { return mGiornoSettimana; }
			set {
				if(mGiornoSettimana != value)
				{
					RaiseNotifyPropertyChanging("GiornoSettimana");
					mGiornoSettimana = value;
					RaiseNotifyPropertyChanged("GiornoSettimana");
				}
			}
		}

		/// <summary>
		/// Turned on by the constructor and stored like any other value. Nothing in this class
		/// reads it, so every setter stays writable whatever it holds.
		/// </summary>
		[DataMember]
		[Column(Name="CanEdit")]
		public bool CanEdit
		{
			get { return mCanEdit; }
			set {
				if(mCanEdit != value)
				{
					RaiseNotifyPropertyChanging("CanEdit");
					mCanEdit = value;
					RaiseNotifyPropertyChanged("CanEdit");
				}
			}
		}

		/// <summary>
		/// Starts false and is never set by this class, so it changes only when a caller assigns
		/// it.
		/// </summary>
		[DataMember]
		[Column(Name="RigaAutomatica")]
		public bool RigaAutomatica
		{
			get { return mRigaAutomatica; }
			set {
				if(mRigaAutomatica != value)
				{
					RaiseNotifyPropertyChanging("RigaAutomatica");
					mRigaAutomatica = value;
					RaiseNotifyPropertyChanged("RigaAutomatica");
				}
			}
		}

		/// <summary>
		/// The only property carrying NoTemplate. Its setter behaves like those of the other string
		/// properties.
		/// </summary>
		[DataMember]
		[Column(Name="IdFluida")]
		[NoTemplate()]
		public string IdFluida
		{
			get { return mIdFluida; }
			set {
				if(mIdFluida != value)
				{
					RaiseNotifyPropertyChanging("IdFluida");
					mIdFluida = value;
					RaiseNotifyPropertyChanged("IdFluida");
				}
			}
		}

		/// <summary>
		/// A property added after this one needs the same shape to behave like the rest: a backing
		/// field, an inequality guard, and both notifications with its own name around the
		/// assignment.
		/// </summary>
		[DataMember]
		[Column(Name="Commento")]
		public string Commento
		{
			get { return mCommento; }
			set {
				if(mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");
					mCommento = value;
					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}
		#endregion
	}
	#endregion



}
