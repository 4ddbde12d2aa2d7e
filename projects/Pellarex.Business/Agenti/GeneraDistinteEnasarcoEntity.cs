/*
 * Holds the state of a wizard that produces Enasarco distinte, together with the row type kept in
 * its selection tables. GeneraDistinteEnasarcoEntity carries the filter values (agent, category,
 * year, period, periodicity and date range) and the temporary tables for the selection and outcome
 * states. It also has two helpers. ResetPeriodo picks Periodo from the application date according
 * to Periodicita, and SetDataCompetenza turns Anno and Periodo into the
 * DataCompetenzaDal/DataCompetenzaAl range. ResetPeriodo leaves the dates alone, so
 * SetDataCompetenza must run after it for the range to match the new period.
 */
namespace Pellarex.Agenti
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pellarex.Agenti;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using EAF = Pellarex.EstroAF;
    using EC = Pellarex.Common;
    using EEnum = Pellarex.Enum;

    ///<summary>
    /// Entità per la generazione delle distinte Enasarco
    ///</summary>
    [DataContract]
    public class GeneraDistinteEnasarcoEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Names of the properties whose change the manager answers (the names they raise).
        /// </summary>
        public const string propAnno = "Anno";
        /// <summary>
        /// These values equal the names that the Anno and Periodo setters pass to
        /// RaiseNotifyPropertyChanged; renaming either side breaks any comparison between a raised
        /// name and these constants.
        /// </summary>
        public const string propPeriodo = "Periodo";

        /// <summary>
        /// Backing fields for the public properties. Within this class they are assigned only
        /// inside their setters, so every change raises notifications.
        /// </summary>
        private int mIdAgente;
   private string mCategoriaAgente;
   private bool mEscludiAgenti;
   private int mAnno;
   private EEnum.TipoDecodificaPeriodo mPeriodo;
   private EEnum.TipoPeriodicitaBlackList mPeriodicita;
   private DateTime mDataCompetenzaDal;
   private DateTime mDataCompetenzaAl;
   private DateTime mDataDistinta;
   /// <summary>
   /// SelezioneDistinteEnasarco and EsitoNegativo are TempTable1N, while the other four tables are
   /// TempTable; the property types follow these fields.
   /// </summary>
   private TempTable mSelezioneAgenti;
   private TempTable1N mSelezioneDistinteEnasarco;
   private TempTable mSelezioneDistinteEnasarcoDocumenti;
   private TempTable mSelezioneDistinteEnasarcoRapporti;
   private TempTable mEsitoPositivo;
   private TempTable1N mEsitoNegativo;
 
        /// <summary>
        /// Inizializza una nuova istanza di GeneraDistinteEnasarcoEntity.
        /// </summary>
        public GeneraDistinteEnasarcoEntity()
        { 
        }

        /// <summary>
        /// Adds no checks of its own, so validity is whatever the base wizard entity reports. The
        /// dates, year and period are not cross-checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        protected override List<string> GetEntityStates()
        {
            // Builds a new list on every call, so a caller that changes it does not affect later
            // calls. The first name, Filtri, is also the Group given to every filter parameter
            // below.
            return new List<string>(new[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }

        
   	/// <summary>
   	/// Exposed as the parameter IdAnagrafica in the Filtri group, while the notification name stays
   	/// IdAgente.
   	/// </summary>
   	[DataMember]
	[DataParameter(Group="Filtri", Name="IdAnagrafica")]
		public int IdAgente
		{
			get { return mIdAgente; }
			set
			{
				// Equality guard: assigning the current value raises neither notification. Every
				// property in this document follows the same pattern.
				if (mIdAgente != value)
				{
					RaiseNotifyPropertyChanging("IdAgente");
					mIdAgente = value;
					RaiseNotifyPropertyChanged("IdAgente");
				}
			}
		}
	
	[DataMember]
	[DataParameter(Group="Filtri", Name="CategoriaAgente")]
		public string CategoriaAgente
		{
			get { return mCategoriaAgente; }
			set
			{
				if (mCategoriaAgente != value)
				{
					RaiseNotifyPropertyChanging("CategoriaAgente");
					mCategoriaAgente = value;
					RaiseNotifyPropertyChanged("CategoriaAgente");
				}
			}
		}
	
	[DataMember]
	[DataParameter(Group="Filtri", Name="EscludiAgenti")]
		public bool EscludiAgenti
		{
			get { return mEscludiAgenti; }
			set
			{
				if (mEscludiAgenti != value)
				{
					RaiseNotifyPropertyChanging("EscludiAgenti");
					mEscludiAgenti = value;
					RaiseNotifyPropertyChanged("EscludiAgenti");
				}
			}
		}
	
	[DataMember]
	[DataParameter(Group="Filtri", Name="Anno")]
		public int Anno
		{
			get { return mAnno; }
			set
			{
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}
	
	/// <summary>
	/// The parameter is named Trimestre, but notifications use Periodo. The value can hold either a
	/// month number or a quarter member; SetDataCompetenza tells the two apart.
	/// </summary>
	[DataMember]
	[DataParameter(Group="Filtri", Name="Trimestre")]
		public EEnum.TipoDecodificaPeriodo Periodo
		{
			get { return mPeriodo; }
			set
			{
				if (mPeriodo != value)
				{
					RaiseNotifyPropertyChanging("Periodo");
					mPeriodo = value;
					RaiseNotifyPropertyChanged("Periodo");
				}
			}
		}
	
	[DataMember]
	[DataParameter(Group="Filtri", Name="Periodicita")]
		public EEnum.TipoPeriodicitaBlackList Periodicita
		{
			get { return mPeriodicita; }
			set
			{
				if (mPeriodicita != value)
				{
					RaiseNotifyPropertyChanging("Periodicita");
					mPeriodicita = value;
					RaiseNotifyPropertyChanged("Periodicita");
				}
			}
		}
	
	/// <summary>
	/// The DynamicDate attributes on this property and the next two declare the defaults
	/// FirstDayOfMonth, LastDayOfMonth and AppDate. Nothing in this class applies them, and
	/// SetDataCompetenza overwrites the first two.
	/// </summary>
	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.FirstDayOfMonth)]
		[DataParameter(Group="Filtri", Name="DataInizio")]
		public DateTime DataCompetenzaDal
		{
			get { return mDataCompetenzaDal; }
			set
			{
				if (mDataCompetenzaDal != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaDal");
					mDataCompetenzaDal = value;
					RaiseNotifyPropertyChanged("DataCompetenzaDal");
				}
			}
		}
	
	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.LastDayOfMonth)]
		[DataParameter(Group="Filtri", Name="DataFine")]
		public DateTime DataCompetenzaAl
		{
			get { return mDataCompetenzaAl; }
			set
			{
				if (mDataCompetenzaAl != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaAl");
					mDataCompetenzaAl = value;
					RaiseNotifyPropertyChanged("DataCompetenzaAl");
				}
			}
		}
	
	[DataMember]
	[DynamicDate(DefaultValue=DynamicDateValues.AppDate)]
		[DataParameter(Group="Filtri", Name="DataDistinta")]
		public DateTime DataDistinta
		{
			get { return mDataDistinta; }
			set
			{
				if (mDataDistinta != value)
				{
					RaiseNotifyPropertyChanging("DataDistinta");
					mDataDistinta = value;
					RaiseNotifyPropertyChanged("DataDistinta");
				}
			}
		}
	
		/// <summary>
        /// Imposta la data di competenza
        /// </summary>
        public void SetDataCompetenza()
        {
            // Values 1 to 12 are read as a month of Anno: Periodo cast to 3 gives the first and
            // last day of month 3. A quarter member reaches the switch below only if its numeric
            // value lies outside this range.
            if ((int) Periodo > 0 && (int) Periodo <= 12)
            {
                // Assigning through the properties rather than the fields raises change
                // notifications for both dates.
                DataCompetenzaDal = DateUtility.PrimoGiornoMese((int) Periodo, Anno);
                DataCompetenzaAl = DateUtility.UltimoGiornoMese((int) Periodo, Anno);
                return;
            }

            // Starts empty, so a Periodo that matches no case below, such as 0, leaves both dates
            // as they were.
            List<DateTime> listData = new List<DateTime>();

            switch (Periodo)
            {
                case EEnum.TipoDecodificaPeriodo.PrimoTrimestre:
                    listData = DateUtility.DateTrimestre(Anno, 1);
                    break;

                case EEnum.TipoDecodificaPeriodo.SecondoTrimestre:
                    listData = DateUtility.DateTrimestre(Anno, 2);
                    break;

                case EEnum.TipoDecodificaPeriodo.TerzoTrimestre:
                    listData = DateUtility.DateTrimestre(Anno, 3);
                    break;

                case EEnum.TipoDecodificaPeriodo.QuartoTrimestre:
                    listData = DateUtility.DateTrimestre(Anno, 4);
                    break;
            }

            // Dates are assigned only when DateTrimestre returns exactly two entries, read as the
            // start and end of the quarter. Any other count keeps the previous range.
            if (listData.Count == 2)
            {
                DataCompetenzaDal = listData[0];
                DataCompetenzaAl = listData[1];
            }

        }
        /// <summary>
        /// Reimposta il periodo in base alla data applicazione
        /// </summary>
        public void ResetPeriodo()
        {
            // Only Mensile and Trimestrale are handled; for any other Periodicita, Periodo keeps
            // its value. The competence dates are not recomputed here.
            switch (Periodicita)
            {
                case EEnum.TipoPeriodicitaBlackList.Mensile:
                    // The month number becomes the enum value directly: an application date in
                    // month 7 gives Periodo 7, which SetDataCompetenza then reads as month 7.
                    Periodo = (EEnum.TipoDecodificaPeriodo)UserContext.Current.DataApplicazione.Month;
                    break;

                case EEnum.TipoPeriodicitaBlackList.Trimestrale:
                    // PeriodoTrimestre maps the month to a quarter index. A result of 1, or
                    // anything outside 2 to 4, falls to PrimoTrimestre through the shared default
                    // label.
                    switch (DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month))
                    {
                        case 1:
                        default:
                            Periodo = EEnum.TipoDecodificaPeriodo.PrimoTrimestre;
                            break;

                        case 2:
                            Periodo = EEnum.TipoDecodificaPeriodo.SecondoTrimestre;
                            break;

                        case 3:
                            Periodo = EEnum.TipoDecodificaPeriodo.TerzoTrimestre;
                            break;

                        case 4:
                            Periodo = EEnum.TipoDecodificaPeriodo.QuartoTrimestre;
                            break;
                    }
                    break;
            }
        }


    	/// <summary>
    	/// Tables for the selection and outcome states. Each setter notifies only when the assigned
    	/// table is unequal to the current one under the type's != operator.
    	/// </summary>
    	[DataMember]
		public TempTable SelezioneAgenti
		{
			get { return mSelezioneAgenti; }
			set
			{
				if (mSelezioneAgenti != value)
				{
					RaiseNotifyPropertyChanging("SelezioneAgenti");
					mSelezioneAgenti = value;
					RaiseNotifyPropertyChanged("SelezioneAgenti");
				}
			}
		}
	
	[DataMember]
		public TempTable1N SelezioneDistinteEnasarco
		{
			get { return mSelezioneDistinteEnasarco; }
			set
			{
				if (mSelezioneDistinteEnasarco != value)
				{
					RaiseNotifyPropertyChanging("SelezioneDistinteEnasarco");
					mSelezioneDistinteEnasarco = value;
					RaiseNotifyPropertyChanged("SelezioneDistinteEnasarco");
				}
			}
		}
 [DataMember]
		public TempTable SelezioneDistinteEnasarcoDocumenti
		{
			get { return mSelezioneDistinteEnasarcoDocumenti; }
			set
			{
				if (mSelezioneDistinteEnasarcoDocumenti != value)
				{
					RaiseNotifyPropertyChanging("SelezioneDistinteEnasarcoDocumenti");
					mSelezioneDistinteEnasarcoDocumenti = value;
					RaiseNotifyPropertyChanged("SelezioneDistinteEnasarcoDocumenti");
				}
			}
		}
	
	[DataMember]
		public TempTable SelezioneDistinteEnasarcoRapporti
		{
			get { return mSelezioneDistinteEnasarcoRapporti; }
			set
			{
				if (mSelezioneDistinteEnasarcoRapporti != value)
				{
					RaiseNotifyPropertyChanging("SelezioneDistinteEnasarcoRapporti");
					mSelezioneDistinteEnasarcoRapporti = value;
					RaiseNotifyPropertyChanged("SelezioneDistinteEnasarcoRapporti");
				}
			}
		}
	
	[DataMember]
		public TempTable EsitoPositivo
		{
			get { return mEsitoPositivo; }
			set
			{
				if (mEsitoPositivo != value)
				{
					RaiseNotifyPropertyChanging("EsitoPositivo");
					mEsitoPositivo = value;
					RaiseNotifyPropertyChanged("EsitoPositivo");
				}
			}
		}
	
	[DataMember]
		public TempTable1N EsitoNegativo
		{
			get { return mEsitoNegativo; }
			set
			{
				if (mEsitoNegativo != value)
				{
					RaiseNotifyPropertyChanging("EsitoNegativo");
					mEsitoNegativo = value;
					RaiseNotifyPropertyChanged("EsitoNegativo");
				}
			}
		}
	
}
    ///<summary>
	/// Riga di selezione delle distinte Enasarco
	///</summary>
	[DataContract]
	public class RigaSelezioneDistintaEnasarco : AbstractTempTableItem
	{
		/// <summary>
		/// Row item whose properties each map through a Column attribute to a column of the same
		/// name, except Periodo, which maps to Trimestre.
		/// </summary>
		private int mIdDoc;
   private int mAnno;
   private EEnum.TipoDecodificaPeriodo mPeriodo;
   private EEnum.TipoPeriodicitaBlackList mPeriodicita;
   private bool mDefinitivo;
   private DateTime mDataDistinta;
   private DateTime mDataCompetenzaDal;
   private DateTime mDataCompetenzaAl;
		
   	[DataMember]
	[Pellarex.EstroAF.Column(Name="IdDoc")]
		public int IdDoc
		{
			get { return mIdDoc; }
			set
			{
				if (mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
	
	[DataMember]
	[Pellarex.EstroAF.Column(Name="Anno")]
		public int Anno
		{
			get { return mAnno; }
			set
			{
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}
	
	/// <summary>
	/// The column Trimestre holds Periodo, matching the Trimestre parameter name on the wizard
	/// entity.
	/// </summary>
	[DataMember]
	[Pellarex.EstroAF.Column(Name="Trimestre")]
		public EEnum.TipoDecodificaPeriodo Periodo
		{
			get { return mPeriodo; }
			set
			{
				if (mPeriodo != value)
				{
					RaiseNotifyPropertyChanging("Periodo");
					mPeriodo = value;
					RaiseNotifyPropertyChanged("Periodo");
				}
			}
		}
	
	[DataMember]
	[Pellarex.EstroAF.Column(Name="Periodicita")]
		public EEnum.TipoPeriodicitaBlackList Periodicita
		{
			get { return mPeriodicita; }
			set
			{
				if (mPeriodicita != value)
				{
					RaiseNotifyPropertyChanging("Periodicita");
					mPeriodicita = value;
					RaiseNotifyPropertyChanged("Periodicita");
				}
			}
		}
	
	/// <summary>
	/// IdDoc and Definitivo have no counterpart among the entity's filters; the other row fields
	/// repeat them.
	/// </summary>
	[DataMember]
	[Pellarex.EstroAF.Column(Name="Definitivo")]
		public bool Definitivo
		{
			get { return mDefinitivo; }
			set
			{
				if (mDefinitivo != value)
				{
					RaiseNotifyPropertyChanging("Definitivo");
					mDefinitivo = value;
					RaiseNotifyPropertyChanged("Definitivo");
				}
			}
		}
	
	[DataMember]
	[Pellarex.EstroAF.Column(Name="DataDistinta")]
		public DateTime DataDistinta
		{
			get { return mDataDistinta; }
			set
			{
				if (mDataDistinta != value)
				{
					RaiseNotifyPropertyChanging("DataDistinta");
					mDataDistinta = value;
					RaiseNotifyPropertyChanged("DataDistinta");
				}
			}
		}
	
	[DataMember]
	[Pellarex.EstroAF.Column(Name="DataCompetenzaDal")]
		public DateTime DataCompetenzaDal
		{
			get { return mDataCompetenzaDal; }
			set
			{
				if (mDataCompetenzaDal != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaDal");
					mDataCompetenzaDal = value;
					RaiseNotifyPropertyChanged("DataCompetenzaDal");
				}
			}
		}
	
	[DataMember]
	[Pellarex.EstroAF.Column(Name="DataCompetenzaAl")]
		public DateTime DataCompetenzaAl
		{
			get { return mDataCompetenzaAl; }
			set
			{
				if (mDataCompetenzaAl != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaAl");
					mDataCompetenzaAl = value;
					RaiseNotifyPropertyChanged("DataCompetenzaAl");
				}
			}
		}
	
	}
}
