/*
 * Gathers the choices of a multi-step wizard and checks them against the state it is in.
 * ImpostaParametriIntrastat loads the twelve monthly periodicities of each list, and
 * ImpostaPeriodoIntrastat stores the chosen period and appends the months it covers. In the Filtri
 * state, OnIsValid calls VerificaFiltri, which checks the year and list choice and then calls
 * VerificaPeriodoIntrastat; that method rebuilds PeriodiAcquisti and PeriodiCessioni through
 * CreaListaPeriodi before ControlloPeriodi checks each list, and VerificaImpostazioni then checks
 * the delegate data. In ListaControllo only the output path is checked. Every check writes to one
 * shared MessageList, and some look at its count, so the order of the calls decides which errors
 * appear.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace Pellarex.Intrastat
{
    /// <summary>
    /// Wizard entity for the Intrastat file. It holds the filters, the month flags and
    /// periodicities for both lists, delegate data, header totals and result tables. Validation
    /// depends on CurrentState, and every setter notifies only on an actual change.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
	public class GenerazioneFileIntrastatEntity : AbstractWizardEntity
    {
        #region Properties

        /// <summary>
        /// Stays 0 until set. VerificaFiltri rejects only 0, so any other Int16, a negative one
        /// included, passes that check.
        /// </summary>
        private Int16 mAnno;

        /// <summary>
        /// The Group text names Filtri, one of the state names GetEntityStates returns.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Filtri",Name="")]
        public Int16 Anno
        {
            get { return mAnno; }
            set {
                // Changing is raised before the field is written and Changed after it. Neither is
                // raised when the value is equal, so listeners can read the old value in the first
                // and the new one in the second.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }


        /// <summary>
        /// At least one of GeneraFileCessioni and GeneraFileAcquisti must be true to pass the
        /// Filtri step. Together they also decide which period lists are built and checked.
        /// </summary>
        private bool mGeneraFileCessioni;

        /// <summary>
        /// The group text lists two state names, Filtri and Selezioni, separated by a comma.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri,Selezioni", Name = "")]
        public bool GeneraFileCessioni
        {
            get
            {
                return mGeneraFileCessioni;
            }
            set
            {
                // Changing this flag does not rebuild PeriodiCessioni right away. The list is
                // rebuilt only when VerificaPeriodoIntrastat next calls CreaListaPeriodi.
                if (mGeneraFileCessioni != value)
                {
                    RaiseNotifyPropertyChanging("GeneraFileCessioni");
                    mGeneraFileCessioni = value;
                    RaiseNotifyPropertyChanged("GeneraFileCessioni");
                }
            }
        }


        /// <summary>
        /// Works as a pair with GeneraFileCessioni. VerificaFiltri accepts the Filtri step when
        /// either flag is true, and VerificaPeriodoIntrastat checks acquisti first when both are.
        /// </summary>
        private bool mGeneraFileAcquisti;
        [DataMember]
        [DataParameter(Group = "Filtri,Selezioni", Name = "")]
        public bool GeneraFileAcquisti
        {
            get
            {
                return mGeneraFileAcquisti; 
            }
            set
            {
                // Turning this off later leaves the previous PeriodiAcquisti in place, because
                // CreaListaPeriodi replaces a list only while its flag is true.
                if (mGeneraFileAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("GeneraFileAcquisti");
                    mGeneraFileAcquisti = value;
                    RaiseNotifyPropertyChanged("GeneraFileAcquisti");
                }
            }
        }

        /// <summary>
        /// Must agree with the number of quarterly months selected for cessioni: 1 for Trimestrale,
        /// 2 for Trimestrale_Variazioni, 3 for Trimestrale_Triangolazione. It also decides which
        /// months ImpostaPeriodoIntrastat adds for a quarter.
        /// </summary>
        private Enum.ContenutoElencoFileIntrastat mContenutoElencoCessioni;

        /// <summary>
        /// Read in two places: by the Cessioni branch of ImpostaPeriodoIntrastat, and by
        /// ControlloPeriodi through its contenutoElenco argument.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public Enum.ContenutoElencoFileIntrastat ContenutoElencoCessioni
        {
            get { return mContenutoElencoCessioni; }
            set {
                // Changing the content after ImpostaPeriodoIntrastat has run leaves
                // PeriodoCessioniBollati as it is. The months already added are not worked out
                // again.
                if (mContenutoElencoCessioni != value)
                {
                    RaiseNotifyPropertyChanging("ContenutoElencoCessioni");
                    mContenutoElencoCessioni = value;
                    RaiseNotifyPropertyChanged("ContenutoElencoCessioni");
                }
            }
        }

        /// <summary>
        /// Must agree with the number of quarterly months selected for acquisti: 1 for Trimestrale,
        /// 2 for Trimestrale_Variazioni, 3 for Trimestrale_Triangolazione. It also decides which
        /// months ImpostaPeriodoIntrastat adds for a quarter.
        /// </summary>
        private Enum.ContenutoElencoFileIntrastat mContenutoElencoAcquisti;

        /// <summary>
        /// Read by the Acquisti branch of ImpostaPeriodoIntrastat, and passed to ControlloPeriodi
        /// as contenutoElenco for the acquisti list.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public Enum.ContenutoElencoFileIntrastat ContenutoElencoAcquisti
        {
            get { return mContenutoElencoAcquisti; }
            set {
                // A change here after ImpostaPeriodoIntrastat has run does not touch the months
                // already in PeriodoAcquistiBollati.
                if (mContenutoElencoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("ContenutoElencoAcquisti");
                    mContenutoElencoAcquisti = value;
                    RaiseNotifyPropertyChanged("ContenutoElencoAcquisti");
                }
            }
        }
        
        /// <summary>
        /// Month selection flags for cessioni, paired by CreaListaPeriodi with the
        /// PeriodicitaCessioni property of the same month. Validation allows either a single
        /// monthly month or quarterly months from one quarter only.
        /// </summary>
        private bool mCessioniGennaio;

        /// <summary>
        /// The month flags carry only DataMember and no DataParameter group, unlike the filter
        /// properties above. CessioniGennaio becomes Selezione of the Mese 1 entry in
        /// PeriodiCessioni.
        /// </summary>
        [DataMember]
        public bool CessioniGennaio
        {
            get { return mCessioniGennaio; }
            set {
                // The value is read only when CreaListaPeriodi runs. Flipping this flag changes
                // nothing in PeriodiCessioni until the next validation.
                if (mCessioniGennaio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniGennaio");
                    mCessioniGennaio = value;
                    RaiseNotifyPropertyChanged("CessioniGennaio");
                }
            }
        }

        /// <summary>
        /// Becomes Selezione of the Mese 2 entry in PeriodiCessioni, paired with
        /// PeriodicitaCessioniFebbraio.
        /// </summary>
        private bool mCessioniFebbraio;

        [DataMember]
        public bool CessioniFebbraio
        {
            get { return mCessioniFebbraio; }
            set {
                if (mCessioniFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniFebbraio");
                    mCessioniFebbraio = value;
                    RaiseNotifyPropertyChanged("CessioniFebbraio");
                }
            }
        }

        /// <summary>
        /// Mese 3 entry. Selected together with January and February, all marked Trimestrale, it
        /// gives a quarterly count of three, which ControlloPeriodi accepts only with
        /// Trimestrale_Triangolazione.
        /// </summary>
        private bool mCessioniMarzo;

        [DataMember]
        public bool CessioniMarzo
        {
            get { return mCessioniMarzo; }
            set {
                if (mCessioniMarzo != value)
                {
                    RaiseNotifyPropertyChanging("CessioniMarzo");
                    mCessioniMarzo = value;
                    RaiseNotifyPropertyChanged("CessioniMarzo");
                }
            }
        }

        /// <summary>
        /// Mese 4 entry. When selected, a Mensile periodicity makes it count toward the
        /// single-month rule, and Trimestrale makes it count toward the quarter rules.
        /// </summary>
        private bool mCessioniAprile;

        [DataMember]
        public bool CessioniAprile
        {
            get { return mCessioniAprile; }
            set {
                if (mCessioniAprile != value)
                {
                    RaiseNotifyPropertyChanging("CessioniAprile");
                    mCessioniAprile = value;
                    RaiseNotifyPropertyChanged("CessioniAprile");
                }
            }
        }

        /// <summary>
        /// Mese 5 entry. Example: May alone, selected and marked Mensile, raises no message of its
        /// own in ControlloPeriodi, since one monthly month with no quarterly ones meets every rule
        /// there.
        /// </summary>
        private bool mCessioniMaggio;

        [DataMember]
        public bool CessioniMaggio
        {
            get { return mCessioniMaggio; }
            set {
                if (mCessioniMaggio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniMaggio");
                    mCessioniMaggio = value;
                    RaiseNotifyPropertyChanged("CessioniMaggio");
                }
            }
        }

        /// <summary>
        /// Mese 6 entry. Two selected months both marked Mensile, such as May and June, give the
        /// only-one-month error.
        /// </summary>
        private bool mCessioniGiugno;

        [DataMember]
        public bool CessioniGiugno
        {
            get { return mCessioniGiugno; }
            set {
                if (mCessioniGiugno != value)
                {
                    RaiseNotifyPropertyChanging("CessioniGiugno");
                    mCessioniGiugno = value;
                    RaiseNotifyPropertyChanged("CessioniGiugno");
                }
            }
        }

        /// <summary>
        /// Mese 7 entry. The flag alone does not decide which rules apply. That comes from
        /// PeriodicitaCessioniLuglio as it is when CreaListaPeriodi copies both.
        /// </summary>
        private bool mCessioniLuglio;

        [DataMember]
        public bool CessioniLuglio
        {
            get { return mCessioniLuglio; }
            set {
                if (mCessioniLuglio != value)
                {
                    RaiseNotifyPropertyChanging("CessioniLuglio");
                    mCessioniLuglio = value;
                    RaiseNotifyPropertyChanged("CessioniLuglio");
                }
            }
        }

        /// <summary>
        /// Mese 8 entry in PeriodiCessioni.
        /// </summary>
        private bool mCessioniAgosto;

        [DataMember]
        public bool CessioniAgosto
        {
            get { return mCessioniAgosto; }
            set {
                if (mCessioniAgosto != value)
                {
                    RaiseNotifyPropertyChanging("CessioniAgosto");
                    mCessioniAgosto = value;
                    RaiseNotifyPropertyChanged("CessioniAgosto");
                }
            }
        }

        /// <summary>
        /// Mese 9 entry. A selected month whose periodicity is neither Mensile nor Trimestrale
        /// still counts as a selection, so it clears the no-period error, but no other check in
        /// ControlloPeriodi counts it.
        /// </summary>
        private bool mCessioniSettembre;

        [DataMember]
        public bool CessioniSettembre
        {
            get { return mCessioniSettembre; }
            set {
                if (mCessioniSettembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniSettembre");
                    mCessioniSettembre = value;
                    RaiseNotifyPropertyChanged("CessioniSettembre");
                }
            }
        }

        /// <summary>
        /// Mese 10 entry in PeriodiCessioni.
        /// </summary>
        private bool mCessioniOttobre;

        [DataMember]
        public bool CessioniOttobre
        {
            get { return mCessioniOttobre; }
            set {
                if (mCessioniOttobre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniOttobre");
                    mCessioniOttobre = value;
                    RaiseNotifyPropertyChanged("CessioniOttobre");
                }
            }
        }

        /// <summary>
        /// Mese 11 entry in PeriodiCessioni.
        /// </summary>
        private bool mCessioniNovembre;

        [DataMember]
        public bool CessioniNovembre
        {
            get { return mCessioniNovembre; }
            set {
                if (mCessioniNovembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniNovembre");
                    mCessioniNovembre = value;
                    RaiseNotifyPropertyChanged("CessioniNovembre");
                }
            }
        }

        /// <summary>
        /// Mese 12 entry, the last one CreaListaPeriodi adds for cessioni.
        /// </summary>
        private bool mCessioniDicembre;

        [DataMember]
        public bool CessioniDicembre
        {
            get { return mCessioniDicembre; }
            set {
                if (mCessioniDicembre != value)
                {
                    RaiseNotifyPropertyChanging("CessioniDicembre");
                    mCessioniDicembre = value;
                    RaiseNotifyPropertyChanged("CessioniDicembre");
                }
            }
        }

        /// <summary>
        /// Monthly or quarterly nature of each cessioni month. Filled from entries 0 to 11 in
        /// ImpostaParametriIntrastat and read with the matching month flag in CreaListaPeriodi.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniGennaio;

        /// <summary>
        /// ImpostaParametriIntrastat stores index 0 of Periodicita(Cessioni) here, and
        /// CreaListaPeriodi copies it into the Mese 1 entry beside CessioniGennaio.
        /// </summary>
        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniGennaio
        {
            get { return mPeriodicitaCessioniGennaio; }
            set {
                if (mPeriodicitaCessioniGennaio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniGennaio");
                    mPeriodicitaCessioniGennaio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniGennaio");
                }
            }
        }

        /// <summary>
        /// Taken from index 1 and read together with CessioniFebbraio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniFebbraio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniFebbraio
        {
            get { return mPeriodicitaCessioniFebbraio; }
            set {
                if (mPeriodicitaCessioniFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniFebbraio");
                    mPeriodicitaCessioniFebbraio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniFebbraio");
                }
            }
        }

        /// <summary>
        /// Taken from index 2 and read together with CessioniMarzo. Mensile puts a selected March
        /// under the single-month rule, and Trimestrale puts it under the quarter rules.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniMarzo;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniMarzo
        {
            get { return mPeriodicitaCessioniMarzo; }
            set {
                if (mPeriodicitaCessioniMarzo != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniMarzo");
                    mPeriodicitaCessioniMarzo = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniMarzo");
                }
            }
        }

        /// <summary>
        /// Taken from index 3 and paired with CessioniAprile.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniAprile;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniAprile
        {
            get { return mPeriodicitaCessioniAprile; }
            set {
                if (mPeriodicitaCessioniAprile != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniAprile");
                    mPeriodicitaCessioniAprile = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniAprile");
                }
            }
        }

        /// <summary>
        /// Taken from index 4 and paired with CessioniMaggio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniMaggio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniMaggio
        {
            get { return mPeriodicitaCessioniMaggio; }
            set {
                if (mPeriodicitaCessioniMaggio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniMaggio");
                    mPeriodicitaCessioniMaggio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniMaggio");
                }
            }
        }

        /// <summary>
        /// Taken from index 5 and paired with CessioniGiugno.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniGiugno;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniGiugno
        {
            get { return mPeriodicitaCessioniGiugno; }
            set {
                if (mPeriodicitaCessioniGiugno != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniGiugno");
                    mPeriodicitaCessioniGiugno = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniGiugno");
                }
            }
        }

        /// <summary>
        /// Taken from index 6 and paired with CessioniLuglio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniLuglio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniLuglio
        {
            get { return mPeriodicitaCessioniLuglio; }
            set
            {
                if (mPeriodicitaCessioniLuglio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniLuglio");
                    mPeriodicitaCessioniLuglio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniLuglio");
                }
            }
        }

        /// <summary>
        /// Taken from index 7 and paired with CessioniAgosto.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniAgosto;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniAgosto
        {
            get { return mPeriodicitaCessioniAgosto; }
            set {
                if (mPeriodicitaCessioniAgosto != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniAgosto");
                    mPeriodicitaCessioniAgosto = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniAgosto");
                }
            }
        }

        /// <summary>
        /// Taken from index 8 and paired with CessioniSettembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniSettembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniSettembre
        {
            get { return mPeriodicitaCessioniSettembre; }
            set {
                if (mPeriodicitaCessioniSettembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniSettembre");
                    mPeriodicitaCessioniSettembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniSettembre");
                }
            }
        }

        /// <summary>
        /// Taken from index 9 and paired with CessioniOttobre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniOttobre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniOttobre
        {
            get { return mPeriodicitaCessioniOttobre; }
            set {
                if (mPeriodicitaCessioniOttobre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniOttobre");
                    mPeriodicitaCessioniOttobre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniOttobre");
                }
            }
        }

        /// <summary>
        /// Taken from index 10 and paired with CessioniNovembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniNovembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniNovembre
        {
            get { return mPeriodicitaCessioniNovembre; }
            set {
                if (mPeriodicitaCessioniNovembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniNovembre");
                    mPeriodicitaCessioniNovembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniNovembre");
                }
            }
        }

        /// <summary>
        /// Taken from index 11, the last index ImpostaParametriIntrastat reads for cessioni, and
        /// paired with CessioniDicembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaCessioniDicembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaCessioniDicembre
        {
            get { return mPeriodicitaCessioniDicembre; }
            set {
                // ImpostaParametriIntrastat writes through this setter, so loading parameters
                // raises notifications only for the months whose periodicity actually changes.
                if (mPeriodicitaCessioniDicembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaCessioniDicembre");
                    mPeriodicitaCessioniDicembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaCessioniDicembre");
                }
            }
        }



        /// <summary>
        /// Month selection flags for acquisti, under the same rules as the cessioni flags: a single
        /// monthly month, or quarterly months from one quarter.
        /// </summary>
        private bool mAcquistiGennaio;

        /// <summary>
        /// Becomes Selezione of the Mese 1 entry in PeriodiAcquisti when acquisti are requested.
        /// That list is checked on its own, apart from the cessioni list.
        /// </summary>
        [DataMember]
        public bool AcquistiGennaio
        {
            get { return mAcquistiGennaio; }
            set {
                if (mAcquistiGennaio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiGennaio");
                    mAcquistiGennaio = value;
                    RaiseNotifyPropertyChanged("AcquistiGennaio");
                }
            }
        }

        /// <summary>
        /// Mese 2 entry in PeriodiAcquisti, paired with PeriodicitaAcquistiFebbraio.
        /// </summary>
        private bool mAcquistiFebbraio;

        [DataMember]
        public bool AcquistiFebbraio
        {
            get { return mAcquistiFebbraio; }
            set {
                if (mAcquistiFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiFebbraio");
                    mAcquistiFebbraio = value;
                    RaiseNotifyPropertyChanged("AcquistiFebbraio");
                }
            }
        }

        /// <summary>
        /// Mese 3 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiMarzo;

        [DataMember]
        public bool AcquistiMarzo
        {
            get { return mAcquistiMarzo; }
            set {
                if (mAcquistiMarzo != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiMarzo");
                    mAcquistiMarzo = value;
                    RaiseNotifyPropertyChanged("AcquistiMarzo");
                }
            }
        }

        /// <summary>
        /// Mese 4 entry. Example: April alone, marked Trimestrale, with Trimestrale chosen in
        /// ContenutoElencoAcquisti, gives nperiodi 1 and no content error.
        /// </summary>
        private bool mAcquistiAprile;

        [DataMember]
        public bool AcquistiAprile
        {
            get { return mAcquistiAprile; }
            set {
                if (mAcquistiAprile != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiAprile");
                    mAcquistiAprile = value;
                    RaiseNotifyPropertyChanged("AcquistiAprile");
                }
            }
        }

        /// <summary>
        /// Mese 5 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiMaggio;

        [DataMember]
        public bool AcquistiMaggio
        {
            get { return mAcquistiMaggio; }
            set {
                if (mAcquistiMaggio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiMaggio");
                    mAcquistiMaggio = value;
                    RaiseNotifyPropertyChanged("AcquistiMaggio");
                }
            }
        }

        /// <summary>
        /// Mese 6 entry. When both lists are requested, an acquisti error such as two monthly
        /// months makes messageList non-empty, and the cross-quarter check for cessioni is then
        /// skipped.
        /// </summary>
        private bool mAcquistiGiugno;

        [DataMember]
        public bool AcquistiGiugno
        {
            get { return mAcquistiGiugno; }
            set {
                if (mAcquistiGiugno != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiGiugno");
                    mAcquistiGiugno = value;
                    RaiseNotifyPropertyChanged("AcquistiGiugno");
                }
            }
        }

        /// <summary>
        /// Mese 7 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiLuglio;

        [DataMember]
        public bool AcquistiLuglio
        {
            get { return mAcquistiLuglio; }
            set {
                if (mAcquistiLuglio != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiLuglio");
                    mAcquistiLuglio = value;
                    RaiseNotifyPropertyChanged("AcquistiLuglio");
                }
            }
        }

        /// <summary>
        /// Mese 8 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiAgosto;

        [DataMember]
        public bool AcquistiAgosto
        {
            get { return mAcquistiAgosto; }
            set {
                if (mAcquistiAgosto != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiAgosto");
                    mAcquistiAgosto = value;
                    RaiseNotifyPropertyChanged("AcquistiAgosto");
                }
            }
        }

        /// <summary>
        /// Mese 9 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiSettembre;

        [DataMember]
        public bool AcquistiSettembre
        {
            get { return mAcquistiSettembre; }
            set {
                if (mAcquistiSettembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiSettembre");
                    mAcquistiSettembre = value;
                    RaiseNotifyPropertyChanged("AcquistiSettembre");
                }
            }
        }

        /// <summary>
        /// Mese 10 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiOttobre;

        [DataMember]
        public bool AcquistiOttobre
        {
            get { return mAcquistiOttobre; }
            set {
                if (mAcquistiOttobre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiOttobre");
                    mAcquistiOttobre = value;
                    RaiseNotifyPropertyChanged("AcquistiOttobre");
                }
            }
        }

        /// <summary>
        /// Mese 11 entry in PeriodiAcquisti.
        /// </summary>
        private bool mAcquistiNovembre;

        [DataMember]
        public bool AcquistiNovembre
        {
            get { return mAcquistiNovembre; }
            set {
                if (mAcquistiNovembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiNovembre");
                    mAcquistiNovembre = value;
                    RaiseNotifyPropertyChanged("AcquistiNovembre");
                }
            }
        }

        /// <summary>
        /// Mese 12 entry, the last one CreaListaPeriodi adds for acquisti.
        /// </summary>
        private bool mAcquistiDicembre;

        [DataMember]
        public bool AcquistiDicembre
        {
            get { return mAcquistiDicembre; }
            set {
                if (mAcquistiDicembre != value)
                {
                    RaiseNotifyPropertyChanging("AcquistiDicembre");
                    mAcquistiDicembre = value;
                    RaiseNotifyPropertyChanged("AcquistiDicembre");
                }
            }
        }

        /// <summary>
        /// Monthly or quarterly nature of each acquisti month. Filled from entries 0 to 11 in
        /// ImpostaParametriIntrastat and read with the matching month flag in CreaListaPeriodi.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiGennaio;

        /// <summary>
        /// ImpostaParametriIntrastat stores index 0 of Periodicita(Acquisti) here, and
        /// CreaListaPeriodi pairs it with AcquistiGennaio as the Mese 1 entry.
        /// </summary>
        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiGennaio
        {
            get { return mPeriodicitaAcquistiGennaio; }
            set
            {
                // Loaded through this setter by ImpostaParametriIntrastat, so reloading the same
                // values raises no notification.
                if (mPeriodicitaAcquistiGennaio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiGennaio");
                    mPeriodicitaAcquistiGennaio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiGennaio");
                }
            }
        }

        /// <summary>
        /// Taken from index 1 and paired with AcquistiFebbraio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiFebbraio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiFebbraio
        {
            get { return mPeriodicitaAcquistiFebbraio; }
            set
            {
                if (mPeriodicitaAcquistiFebbraio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiFebbraio");
                    mPeriodicitaAcquistiFebbraio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiFebbraio");
                }
            }
        }

        /// <summary>
        /// Taken from index 2 and paired with AcquistiMarzo.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiMarzo;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiMarzo
        {
            get { return mPeriodicitaAcquistiMarzo; }
            set
            {
                if (mPeriodicitaAcquistiMarzo != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiMarzo");
                    mPeriodicitaAcquistiMarzo = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiMarzo");
                }
            }
        }

        /// <summary>
        /// Taken from index 3 and paired with AcquistiAprile.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiAprile;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiAprile
        {
            get { return mPeriodicitaAcquistiAprile; }
            set
            {
                if (mPeriodicitaAcquistiAprile != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiAprile");
                    mPeriodicitaAcquistiAprile = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiAprile");
                }
            }
        }

        /// <summary>
        /// Taken from index 4 and paired with AcquistiMaggio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiMaggio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiMaggio
        {
            get { return mPeriodicitaAcquistiMaggio; }
            set
            {
                if (mPeriodicitaAcquistiMaggio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiMaggio");
                    mPeriodicitaAcquistiMaggio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiMaggio");
                }
            }
        }

        /// <summary>
        /// Taken from index 5 and paired with AcquistiGiugno.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiGiugno;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiGiugno
        {
            get { return mPeriodicitaAcquistiGiugno; }
            set
            {
                if (mPeriodicitaAcquistiGiugno != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiGiugno");
                    mPeriodicitaAcquistiGiugno = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiGiugno");
                }
            }
        }

        /// <summary>
        /// Taken from index 6 and paired with AcquistiLuglio.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiLuglio;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiLuglio
        {
            get { return mPeriodicitaAcquistiLuglio; }
            set
            {
                if (mPeriodicitaAcquistiLuglio != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiLuglio");
                    mPeriodicitaAcquistiLuglio = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiLuglio");
                }
            }
        }

        /// <summary>
        /// Taken from index 7 and paired with AcquistiAgosto.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiAgosto;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiAgosto
        {
            get { return mPeriodicitaAcquistiAgosto; }
            set
            {
                if (mPeriodicitaAcquistiAgosto != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiAgosto");
                    mPeriodicitaAcquistiAgosto = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiAgosto");
                }
            }
        }

        /// <summary>
        /// Taken from index 8 and paired with AcquistiSettembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiSettembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiSettembre
        {
            get { return mPeriodicitaAcquistiSettembre; }
            set
            {
                if (mPeriodicitaAcquistiSettembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiSettembre");
                    mPeriodicitaAcquistiSettembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiSettembre");
                }
            }
        }

        /// <summary>
        /// Taken from index 9 and paired with AcquistiOttobre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiOttobre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiOttobre
        {
            get { return mPeriodicitaAcquistiOttobre; }
            set
            {
                if (mPeriodicitaAcquistiOttobre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiOttobre");
                    mPeriodicitaAcquistiOttobre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiOttobre");
                }
            }
        }

        /// <summary>
        /// Taken from index 10 and paired with AcquistiNovembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiNovembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiNovembre
        {
            get { return mPeriodicitaAcquistiNovembre; }
            set
            {
                if (mPeriodicitaAcquistiNovembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiNovembre");
                    mPeriodicitaAcquistiNovembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiNovembre");
                }
            }
        }

        /// <summary>
        /// Taken from index 11, the last acquisti index read, and paired with AcquistiDicembre.
        /// </summary>
        private Enum.TipoPeriodicitaIntrastat mPeriodicitaAcquistiDicembre;

        [DataMember]
        public Enum.TipoPeriodicitaIntrastat PeriodicitaAcquistiDicembre
        {
            get { return mPeriodicitaAcquistiDicembre; }
            set
            {
                if (mPeriodicitaAcquistiDicembre != value)
                {
                    RaiseNotifyPropertyChanging("PeriodicitaAcquistiDicembre");
                    mPeriodicitaAcquistiDicembre = value;
                    RaiseNotifyPropertyChanged("PeriodicitaAcquistiDicembre");
                }
            }
        }

        #endregion

        #region Variabili di Classe

        /// <summary>
        /// Assigning a table goes through the setter and can notify. Adding or clearing rows in the
        /// table already assigned does not pass through the setter and raises nothing.
        /// </summary>
        private TempTable mTabellaIntrastat;

        [DataMember]
        public TempTable TabellaIntrastat
        {
            get { return mTabellaIntrastat; }
            set {
                if (mTabellaIntrastat != value)
                {
                    RaiseNotifyPropertyChanging("TabellaIntrastat");
                    mTabellaIntrastat = value;
                    RaiseNotifyPropertyChanged("TabellaIntrastat");
                }
            }
        }

        #region Pannello Simulazione e Generazione File

        /// <summary>
        /// Up to 255 characters. In the ListaControllo step it must name a file called Scambi.Cee
        /// inside a folder.
        /// </summary>
        private string mPercorsoFile;

        /// <summary>
        /// The Group text names Simulazione and ListaControllo. Of these, only the ListaControllo
        /// branch of OnIsValid checks the value.
        /// </summary>
        [DataMember]
        [DataParameter(Group="Simulazione,ListaControllo",Name="")]
        [StringLen(255)]
        public string PercorsoFile
        {
            get { return mPercorsoFile; }
            set
            {
                // String inequality compares content by ordinal. Changing only the case, for
                // example scambi.cee to Scambi.Cee, still notifies, even though validation accepts
                // both spellings.
                if(mPercorsoFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoFile");
                    mPercorsoFile = value;
                    RaiseNotifyPropertyChanged("PercorsoFile");
                }
            }
        }

        /// <summary>
        /// Shares the Simulazione and ListaControllo groups with PercorsoFile. OnIsValid does not
        /// inspect it.
        /// </summary>
        private bool mPresentazioneDefinitiva;

        [DataMember]
        [DataParameter(Group = "Simulazione,ListaControllo", Name = "")]
        public bool PresentazioneDefinitiva
        {
            get { return mPresentazioneDefinitiva; }
            set
            {
                if (mPresentazioneDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("PresentazioneDefinitiva");
                    mPresentazioneDefinitiva = value;
                    RaiseNotifyPropertyChanged("PresentazioneDefinitiva");
                }
            }
        }

        /// <summary>
        /// Starts false on a new entity. OnIsValid does not inspect it.
        /// </summary>
        private bool mPrimaPresentazione;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public bool PrimaPresentazione
        {
            get { return mPrimaPresentazione; }
            set
            {
                if (mPrimaPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("PrimaPresentazione");
                    mPrimaPresentazione = value;
                    RaiseNotifyPropertyChanged("PrimaPresentazione");
                }
            }
        }

        /// <summary>
        /// Starts false on a new entity. No validation step here reads it.
        /// </summary>
        private bool mVariazioneCessazione;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public bool VariazioneCessazione
        {
            get { return mVariazioneCessazione; }
            set
            {
                if (mVariazioneCessazione != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneCessazione");
                    mVariazioneCessazione = value;
                    RaiseNotifyPropertyChanged("VariazioneCessazione");
                }
            }
        }

        /// <summary>
        /// The constructor sets this to true through the setter, so it differs from the field
        /// default and a change notification is raised while the entity is being built.
        /// </summary>
        private bool mWarningBloccanti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        #region Dati Delegato

        /// <summary>
        /// When true, every delegate field below becomes required during Filtri validation.
        /// </summary>
        private bool mDatiDelegato;

        /// <summary>
        /// Read only by VerificaImpostazioni, which runs in the Filtri state after VerificaFiltri.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public bool DatiDelegato
        {
            get { return mDatiDelegato; }
            set
            {
                if (mDatiDelegato != value)
                {
                    RaiseNotifyPropertyChanging("DatiDelegato");
                    mDatiDelegato = value;
                    RaiseNotifyPropertyChanged("DatiDelegato");
                }
            }
        }
        /// <summary>
        /// Limited to 80 characters by its StringLen attribute. VerificaImpostazioni checks only
        /// that it is not blank.
        /// </summary>
        private string mRagioneSocialeDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(80)]
        public string RagioneSocialeDelegato
        {
            get { return mRagioneSocialeDelegato; }
            set
            {
                // Assigning null where the field held an empty string counts as a change and
                // notifies, although both values fail the blank check in VerificaImpostazioni.
                if (mRagioneSocialeDelegato != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeDelegato");
                    mRagioneSocialeDelegato = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 11. The constructor sets it to String.Empty, so it is not null on a new
        /// entity, but empty still fails the required check when DatiDelegato is true.
        /// </summary>
        private string mPartitaIvaDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(11)]
        public string PartitaIvaDelegato 
        { 
            get { return mPartitaIvaDelegato; }
            set
            {
                if (mPartitaIvaDelegato != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIvaDelegato");
                    mPartitaIvaDelegato = value;
                    RaiseNotifyPropertyChanged("PartitaIvaDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 60, the same limit as CittaDelegato.
        /// </summary>
        private string mIndirizzoDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(60)]
        public string IndirizzoDelegato
        {
            get { return mIndirizzoDelegato; }
            set
            {
                if (mIndirizzoDelegato != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoDelegato");
                    mIndirizzoDelegato = value;
                    RaiseNotifyPropertyChanged("IndirizzoDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 10. Only presence is validated, and the format of the content is not checked
        /// here.
        /// </summary>
        private string mCapDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(10)]
        public string CapDelegato 
        {
            get { return mCapDelegato; }
            set
            {
                if (mCapDelegato != value)
                {
                    RaiseNotifyPropertyChanging("CapDelegato");
                    mCapDelegato = value;
                    RaiseNotifyPropertyChanged("CapDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 60. Text made only of whitespace counts as missing in VerificaImpostazioni.
        /// </summary>
        private string mCittaDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(60)]
        public string CittaDelegato
        {
            get { return mCittaDelegato; }
            set
            {
                if (mCittaDelegato != value)
                {
                    RaiseNotifyPropertyChanging("CittaDelegato");
                    mCittaDelegato = value;
                    RaiseNotifyPropertyChanged("CittaDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 3, the shortest limit among the delegate fields.
        /// </summary>
        private string mProvinciaDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(3)]
        public string ProvinciaDelegato
        {
            get { return mProvinciaDelegato; }
            set
            {
                if (mProvinciaDelegato != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaDelegato");
                    mProvinciaDelegato = value;
                    RaiseNotifyPropertyChanged("ProvinciaDelegato");
                }
            }
        }
        /// <summary>
        /// StringLen 15. This is the last of the seven fields VerificaImpostazioni requires.
        /// </summary>
        private string mTelefonoDelegato;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        [StringLen(15)]
        public string TelefonoDelegato
        {
            get { return mTelefonoDelegato; }
            set
            {
                if (mTelefonoDelegato != value)
                {
                    RaiseNotifyPropertyChanging("TelefonoDelegato");
                    mTelefonoDelegato = value;
                    RaiseNotifyPropertyChanged("TelefonoDelegato");
                }
            }
        }
        #endregion

        #region Dati Intestazione

        /// <summary>
        /// An int header value. The setter compares by value, so assigning the same number again
        /// raises nothing.
        /// </summary>
        private int mNumeroElencoCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int NumeroElencoCessioni
        {
            get { return mNumeroElencoCessioni; }
            set
            {
                if (mNumeroElencoCessioni != value)
                {
                    RaiseNotifyPropertyChanging("NumeroElencoCessioni");
                    mNumeroElencoCessioni = value;
                    RaiseNotifyPropertyChanged("NumeroElencoCessioni");
                }
            }
        }

        /// <summary>
        /// Row counts for cessioni run from Sezione1 to Sezione5, while the cessioni amounts below
        /// stop at Sezione4.
        /// </summary>
        private int mSezione1NumeroRigheCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione1NumeroRigheCessioni
        {
            get { return mSezione1NumeroRigheCessioni; }
            set
            {
                if (mSezione1NumeroRigheCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione1NumeroRigheCessioni");
                    mSezione1NumeroRigheCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione1NumeroRigheCessioni");
                }
            }
        }

        /// <summary>
        /// Row count for the second cessioni section.
        /// </summary>
        private int mSezione2NumeroRigheCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione2NumeroRigheCessioni
        {
            get { return mSezione2NumeroRigheCessioni; }
            set
            {
                if (mSezione2NumeroRigheCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione2NumeroRigheCessioni");
                    mSezione2NumeroRigheCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione2NumeroRigheCessioni");
                }
            }
        }

        /// <summary>
        /// Row count for the third cessioni section.
        /// </summary>
        private int mSezione3NumeroRigheCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione3NumeroRigheCessioni
        {
            get { return mSezione3NumeroRigheCessioni; }
            set
            {
                if (mSezione3NumeroRigheCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione3NumeroRigheCessioni");
                    mSezione3NumeroRigheCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione3NumeroRigheCessioni");
                }
            }
        }

        /// <summary>
        /// Row count for the fourth cessioni section.
        /// </summary>
        private int mSezione4NumeroRigheCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione4NumeroRigheCessioni
        {
            get { return mSezione4NumeroRigheCessioni; }
            set
            {
                if (mSezione4NumeroRigheCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione4NumeroRigheCessioni");
                    mSezione4NumeroRigheCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione4NumeroRigheCessioni");
                }
            }
        }

        /// <summary>
        /// Sezione5 exists only as a row count for cessioni. Acquisti have no Sezione5 properties.
        /// </summary>
        private int mSezione5NumeroRigheCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione5NumeroRigheCessioni
        {
            get { return mSezione5NumeroRigheCessioni; }
            set
            {
                if (mSezione5NumeroRigheCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione5NumeroRigheCessioni");
                    mSezione5NumeroRigheCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione5NumeroRigheCessioni");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores trailing zeros. Assigning 10.00m over 10.0m is not a change and
        /// raises no notification.
        /// </summary>
        private decimal mSezione1AmmontareCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione1AmmontareCessioni
        {
            get { return mSezione1AmmontareCessioni; }
            set
            {
                if (mSezione1AmmontareCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione1AmmontareCessioni");
                    mSezione1AmmontareCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione1AmmontareCessioni");
                }
            }
        }

        /// <summary>
        /// Amount for the second cessioni section, under the same decimal equality rule.
        /// </summary>
        private decimal mSezione2AmmontareCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione2AmmontareCessioni
        {
            get { return mSezione2AmmontareCessioni; }
            set
            {
                if (mSezione2AmmontareCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione2AmmontareCessioni");
                    mSezione2AmmontareCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione2AmmontareCessioni");
                }
            }
        }

        /// <summary>
        /// Amount for the third cessioni section.
        /// </summary>
        private decimal mSezione3AmmontareCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione3AmmontareCessioni
        {
            get { return mSezione3AmmontareCessioni; }
            set
            {
                if (mSezione3AmmontareCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione3AmmontareCessioni");
                    mSezione3AmmontareCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione3AmmontareCessioni");
                }
            }
        }

        /// <summary>
        /// Amount for the fourth cessioni section, the last cessioni amount.
        /// </summary>
        private decimal mSezione4AmmontareCessioni;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione4AmmontareCessioni
        {
            get { return mSezione4AmmontareCessioni; }
            set
            {
                if (mSezione4AmmontareCessioni != value)
                {
                    RaiseNotifyPropertyChanging("Sezione4AmmontareCessioni");
                    mSezione4AmmontareCessioni = value;
                    RaiseNotifyPropertyChanged("Sezione4AmmontareCessioni");
                }
            }
        }

        #region Acquisiti

        /// <summary>
        /// The acquisti header values follow the cessioni ones, with four row counts and four
        /// amounts.
        /// </summary>
        private int mNumeroElencoAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int NumeroElencoAcquisti
        {
            get { return mNumeroElencoAcquisti; }
            set
            {
                if (mNumeroElencoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroElencoAcquisti");
                    mNumeroElencoAcquisti = value;
                    RaiseNotifyPropertyChanged("NumeroElencoAcquisti");
                }
            }
        }

        /// <summary>
        /// Row count for the first acquisti section.
        /// </summary>
        private int mSezione1NumeroRigheAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione1NumeroRigheAcquisti
        {
            get { return mSezione1NumeroRigheAcquisti; }
            set
            {
                if (mSezione1NumeroRigheAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione1NumeroRigheAcquisti");
                    mSezione1NumeroRigheAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione1NumeroRigheAcquisti");
                }
            }
        }

        /// <summary>
        /// Row count for the second acquisti section.
        /// </summary>
        private int mSezione2NumeroRigheAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione2NumeroRigheAcquisti
        {
            get { return mSezione2NumeroRigheAcquisti; }
            set
            {
                if (mSezione2NumeroRigheAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione2NumeroRigheAcquisti");
                    mSezione2NumeroRigheAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione2NumeroRigheAcquisti");
                }
            }
        }

        /// <summary>
        /// Row count for the third acquisti section.
        /// </summary>
        private int mSezione3NumeroRigheAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione3NumeroRigheAcquisti
        {
            get { return mSezione3NumeroRigheAcquisti; }
            set
            {
                if (mSezione3NumeroRigheAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione3NumeroRigheAcquisti");
                    mSezione3NumeroRigheAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione3NumeroRigheAcquisti");
                }
            }
        }

        /// <summary>
        /// Row count for the fourth acquisti section.
        /// </summary>
        private int mSezione4NumeroRigheAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public int Sezione4NumeroRigheAcquisti
        {
            get { return mSezione4NumeroRigheAcquisti; }
            set
            {
                if (mSezione4NumeroRigheAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione4NumeroRigheAcquisti");
                    mSezione4NumeroRigheAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione4NumeroRigheAcquisti");
                }
            }
        }

        /// <summary>
        /// Amount for the first acquisti section. As decimal, 5m and 5.00m compare equal, so
        /// switching between them raises no notification.
        /// </summary>
        private decimal mSezione1AmmontareAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione1AmmontareAcquisti
        {
            get { return mSezione1AmmontareAcquisti; }
            set
            {
                if (mSezione1AmmontareAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione1AmmontareAcquisti");
                    mSezione1AmmontareAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione1AmmontareAcquisti");
                }
            }
        }

        /// <summary>
        /// Amount for the second acquisti section.
        /// </summary>
        private decimal mSezione2AmmontareAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione2AmmontareAcquisti
        {
            get { return mSezione2AmmontareAcquisti; }
            set
            {
                if (mSezione2AmmontareAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione2AmmontareAcquisti");
                    mSezione2AmmontareAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione2AmmontareAcquisti");
                }
            }
        }

        /// <summary>
        /// Amount for the third acquisti section.
        /// </summary>
        private decimal mSezione3AmmontareAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione3AmmontareAcquisti
        {
            get { return mSezione3AmmontareAcquisti; }
            set
            {
                if (mSezione3AmmontareAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione3AmmontareAcquisti");
                    mSezione3AmmontareAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione3AmmontareAcquisti");
                }
            }
        }

        /// <summary>
        /// Amount for the fourth acquisti section.
        /// </summary>
        private decimal mSezione4AmmontareAcquisti;

        [DataMember]
        [DataParameter(Group = "", Name = "")]
        public decimal Sezione4AmmontareAcquisti
        {
            get { return mSezione4AmmontareAcquisti; }
            set
            {
                if (mSezione4AmmontareAcquisti != value)
                {
                    RaiseNotifyPropertyChanging("Sezione4AmmontareAcquisti");
                    mSezione4AmmontareAcquisti = value;
                    RaiseNotifyPropertyChanged("Sezione4AmmontareAcquisti");
                }
            }
        }
        #endregion

        #endregion

        #region Pannello Esito

        /// <summary>
        /// Typed TempTable, while EsitoNegativo below is a TempTable1N. Only assigning a new table
        /// goes through the setter; changes inside the table do not.
        /// </summary>
        private TempTable mEsitoPositivo;

        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Inside a DataContract type, a property without DataMember is not serialized. Unlike
        /// EsitoPositivo, this value does not survive a serialization round trip.
        /// </summary>
        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// The setter still raises notifications on assignment, even though the value is not
        /// serialized.
        /// </summary>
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
        #endregion

        /// <summary>
        /// No DataMember, so this table is not serialized with the entity.
        /// </summary>
        private TempTable mListaControlloPositivo;

        /// <summary>
        /// ListaControlloPositivo is a TempTable and ListaControlloNegativo is a TempTable1N, the
        /// same pairing as EsitoPositivo and EsitoNegativo.
        /// </summary>
        public TempTable ListaControlloPositivo
        {
            get { return mListaControlloPositivo; }
            set
            {
                if (mListaControlloPositivo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloPositivo");
                    mListaControlloPositivo = value;
                    RaiseNotifyPropertyChanged("ListaControlloPositivo");
                }
            }
        }

        /// <summary>
        /// No DataMember, so this table is not serialized with the entity.
        /// </summary>
        private TempTable1N mListaControlloNegativo;

        /// <summary>
        /// Replacing rows inside the assigned table bypasses this setter and raises nothing.
        /// </summary>
        public TempTable1N ListaControlloNegativo
        {
            get { return mListaControlloNegativo; }
            set
            {
                if (mListaControlloNegativo != value)
                {
                    RaiseNotifyPropertyChanging("ListaControlloNegativo");
                    mListaControlloNegativo = value;
                    RaiseNotifyPropertyChanged("ListaControlloNegativo");
                }
            }
        }

        #endregion

        #endregion

        #region Fine Sezione Properties Pannello Filtri

        #region Properties Classe

        /// <summary>
        /// An auto-property, so setting it raises no change notification, unlike the backed
        /// properties above.
        /// </summary>
        [DataMember]
        public Int32 NumeroUltimoElenco { get; set; }

        /// <summary>
        /// The setter is protected. Outside derived types, only ImpostaPeriodoIntrastat changes
        /// this value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri,Selezioni", Name = "")]
        public TipoPeriodicitaIntrastat PeriodicitaAcquisti { get; protected set; }
        
        /// <summary>
        /// Holds the periodo passed to ImpostaPeriodoIntrastat: a quarter number when
        /// PeriodicitaAcquisti is Trimestrale, otherwise a month.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public Int16 PeriodoAcquisti { get; protected set; }
        
        /// <summary>
        /// Month numbers appended by ImpostaPeriodoIntrastat. Created empty by the constructor.
        /// </summary>
        [DataMember]
        public List<Int16> PeriodoAcquistiBollati { get; protected set; }

        /// <summary>
        /// Written by ImpostaPeriodoIntrastat for any tipoElenco other than Acquisti. As an
        /// auto-property it raises no notification.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri,Selezioni", Name = "")]
        public TipoPeriodicitaIntrastat PeriodicitaCessioni { get; protected set; }
        
        /// <summary>
        /// Holds the periodo passed to ImpostaPeriodoIntrastat: a quarter number when
        /// PeriodicitaCessioni is Trimestrale, otherwise a month.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri", Name = "")]
        public Int16 PeriodoCessioni { get; protected set; }
        
        /// <summary>
        /// Month numbers appended by ImpostaPeriodoIntrastat. Created empty by the constructor.
        /// </summary>
        [DataMember]
        public List<Int16> PeriodoCessioniBollati { get; protected set; }

        /// <summary>
        /// An auto-property with a public setter and no notification, unlike TabellaIntrastat,
        /// which notifies on change.
        /// </summary>
        [DataMember]
        public TempTable TabellaSezioniIntrastat {
            get;
            set;
        }

        /// <summary>
        /// Replaced by CreaListaPeriodi on each period validation while cessioni are requested.
        /// Null on a new entity until then.
        /// </summary>
        [DataMember]
        public List<PeriodiIntrastat> PeriodiCessioni { get; set; }

        /// <summary>
        /// Replaced by CreaListaPeriodi on each period validation while acquisti are requested.
        /// Null on a new entity until then.
        /// </summary>
        [DataMember]
        public List<PeriodiIntrastat> PeriodiAcquisti { get; set; }
        #endregion
        #endregion

        /// <summary>
        /// An auto-property with no change notification.
        /// </summary>
        [DataMember]
        public string FileIntrastat { get; set; }

        /// <summary>
        /// Separate from the messageList argument of OnIsValid. The validation methods in this
        /// class add messages only to that argument, not to this property.
        /// </summary>
        [DataMember]
        public MessageList MessageList { get; set; }

        #region Ctor

        /// <summary>
        /// The defaults are assigned through the property setters, so each value that differs from
        /// its field default raises changing and changed notifications during construction.
        /// </summary>
        public GenerazioneFileIntrastatEntity()
            : base()
        {
            // The other delegate strings start null. VerificaImpostazioni treats null and empty
            // alike, so both are reported as missing.
            this.PartitaIvaDelegato = String.Empty;
            // DataContractSerializer does not run constructors, so these defaults apply only to
            // instances created with new. A deserialized entity takes its lists and flags from the
            // payload. The lists must exist before ImpostaPeriodoIntrastat appends to them.
            PeriodoCessioniBollati = new List<Int16>();
            PeriodoAcquistiBollati = new List<Int16>();
            // Every other flag starts false; this one starts true.
            WarningBloccanti = true;
        }
        #endregion

        /// <summary>
        /// Stati dell'entità.
        /// </summary>
        /// <returns></returns>
        protected override List<string> GetEntityStates()
        {
            // These names are also used as case labels in OnIsValid and inside the DataParameter
            // groups on the properties. Renaming one means updating the matching text in those
            // places.
            return new List<string>() { "Filtri", "Selezioni", "Simulazione", "ListaControllo", "Esito" };
        }
		
        /// <summary>
        /// Calling the base first puts its messages ahead of the state-specific ones in
        /// messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Only Filtri and ListaControllo add checks of their own. Selezioni, Simulazione and
            // Esito get just the base validation. The case labels must match the names from
            // GetEntityStates exactly.
            switch (CurrentState)
            {
                // In Filtri, the order of checks is: year, list choice, period selections, then
                // the delegate data.
                case "Filtri":
                    // Order matters here. VerificaFiltri runs its cross-quarter check only on an
                    // empty messageList, so it must come before VerificaImpostazioni. Otherwise
                    // delegate errors would suppress that check.
                    VerificaFiltri(messageList);
                    // Runs even when VerificaFiltri returned early for a missing list choice, so
                    // delegate errors are still reported in that case.
                    VerificaImpostazioni(messageList);
                    break;
                // ListaControllo checks only the output path. PresentazioneDefinitiva and the
                // result tables are not checked here.
                case "ListaControllo":
                    // The path must end with a backslash followed by Scambi.Cee, compared ignoring
                    // case under the current culture. For example, "C:\Out\scambi.cee" passes,
                    // while a bare "Scambi.Cee" with no folder and "C:\Out\Scambi.txt" both fail.
                    // A blank path and a wrong name produce the same message.
                    if (String.IsNullOrWhiteSpace(PercorsoFile))
                    {
                        // Null, empty and whitespace-only paths all end up here.
                        messageList.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                    }
                    else if (!PercorsoFile.EndsWith("\\Scambi.Cee", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The match needs the backslash. A path such as C:\OutScambi.Cee fails
                        // because the folder name runs into the file name, and a path with forward
                        // slashes, like C:/Out/Scambi.Cee, fails as well.
                        messageList.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                    }
                    break;
            }
        }

        /// <summary>
        /// Metodo che popola le variabili di classe coi parametri intrastat passati in input.
        /// </summary>
        /// <param name="parametriIntrastat"></param>
        public void ImpostaParametriIntrastat(ParametriIntrastat parametriIntrastat)
        {
            //Acquisti
            this.PeriodicitaAcquistiGennaio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[0];
            // Index n holds month n + 1, so [1] is February and [11] is December. Index [0] on the
            // line above is January. Whatever Periodicita returns must have at least 12 entries,
            // or the indexer throws. Periodicita is called again for every month.
            this.PeriodicitaAcquistiFebbraio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[1];
            // Each assignment takes effect at once. If a later index throws, the months already
            // assigned keep their new values and are not rolled back.
            this.PeriodicitaAcquistiMarzo = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[2];
            this.PeriodicitaAcquistiAprile = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[3];
            this.PeriodicitaAcquistiMaggio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[4];
            this.PeriodicitaAcquistiGiugno = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[5];
            this.PeriodicitaAcquistiLuglio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[6];
            this.PeriodicitaAcquistiAgosto = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[7];
            this.PeriodicitaAcquistiSettembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[8];
            this.PeriodicitaAcquistiOttobre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[9];
            this.PeriodicitaAcquistiNovembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[10];
            // Index 11 is the last one read, and any entries after it are ignored.
            this.PeriodicitaAcquistiDicembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Acquisti)[11];

            //Cessioni
            this.PeriodicitaCessioniGennaio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[0];
            // Same mapping for Cessioni: [0] is January, through [11] for December.
            this.PeriodicitaCessioniFebbraio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[1];
            // The cessioni periodicities are read separately from acquisti, so the two lists can
            // differ month by month.
            this.PeriodicitaCessioniMarzo = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[2];
            this.PeriodicitaCessioniAprile = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[3];
            this.PeriodicitaCessioniMaggio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[4];
            this.PeriodicitaCessioniGiugno = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[5];
            this.PeriodicitaCessioniLuglio = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[6];
            this.PeriodicitaCessioniAgosto = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[7];
            this.PeriodicitaCessioniSettembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[8];
            this.PeriodicitaCessioniOttobre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[9];
            this.PeriodicitaCessioniNovembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[10];
            // Only assignments that actually change a value raise notifications, because each goes
            // through its setter.
            this.PeriodicitaCessioniDicembre = parametriIntrastat.Periodicita(TipoElencoIntrastat.Cessioni)[11];
        }

        /// <summary>
        /// Metodo che popola le variabili di classe col periodo Intrastat passato in input.
        /// </summary>
        /// <param name="tipoElenco">
        /// Tipo elenco Intrastat.
        /// </param>
        /// <param name="periodo">
        /// Numero del periodo selezionato.
        /// </param>
        /// <param name="periodicita">
        /// "Tipo dei dati del periodo (Mensili o Trimestrali.
        /// </param>
        public void ImpostaPeriodoIntrastat(TipoElencoIntrastat tipoElenco, Int16 periodo, TipoPeriodicitaIntrastat periodicita)
        {
            // Any tipoElenco other than Acquisti takes the Cessioni branch. For Trimestrale,
            // periodo goes to DateUtility as a quarter number, and the months added depend on
            // ContenutoElenco as it is at call time, so that property must be set first. For any
            // other periodicity, periodo itself is added as the month. Example: with
            // Trimestrale_Variazioni and PrimoMeseTrimestre returning 4, the list gets 4 and 5.
            if (tipoElenco == TipoElencoIntrastat.Acquisti)
            {
                // Stored before any month is worked out, so PeriodicitaAcquisti and
                // PeriodoAcquisti change even when the content value adds no month.
                this.PeriodicitaAcquisti = periodicita;
                // periodo is stored as given, whether it is a quarter number or a month number.
                this.PeriodoAcquisti = periodo;
                if (periodicita == TipoPeriodicitaIntrastat.Trimestrale)
                {
                    switch (this.ContenutoElencoAcquisti)
                    {
                        case ContenutoElencoFileIntrastat.Trimestrale_Triangolazione:
                            // Three months for Trimestrale_Triangolazione, one for Trimestrale and
                            // two for Trimestrale_Variazioni mirror the counts ControlloPeriodi
                            // demands. Any other content value in quarterly mode adds nothing.
                            this.PeriodoAcquistiBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            // The middle month is worked out as the first month plus one rather
                            // than asked of DateUtility. If PrimoMeseTrimestre returns 7, this
                            // adds 8.
                            this.PeriodoAcquistiBollati.Add((Int16)(DateUtility.PrimoMeseTrimestre(periodo) + 1));
                            // The third month comes from UltimoMeseTrimestre for the same periodo.
                            // With a first month of 7, the list then holds 7, 8 and whatever that
                            // call returns.
                            this.PeriodoAcquistiBollati.Add((Int16)DateUtility.UltimoMeseTrimestre(periodo));
                            break;
                        // One month only: the first month of the quarter.
                        case ContenutoElencoFileIntrastat.Trimestrale:
                            this.PeriodoAcquistiBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            break;
                        // Two months: the first month of the quarter and the one after it.
                        case ContenutoElencoFileIntrastat.Trimestrale_Variazioni:
                            this.PeriodoAcquistiBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            this.PeriodoAcquistiBollati.Add((Int16)(DateUtility.PrimoMeseTrimestre(periodo) + 1));
                            break;
                    }
                }
                else
                {
                    // These lists are only appended to, never cleared in this method. A second
                    // call for the same list keeps the months from the first call as well.
                    this.PeriodoAcquistiBollati.Add(periodo);
                }
            }
            else
            {
                // Follows the Acquisti branch step for step. The periodicity and periodo are
                // stored before any month is added.
                this.PeriodicitaCessioni = periodicita;
                this.PeriodoCessioni = periodo;
                if (periodicita == TipoPeriodicitaIntrastat.Trimestrale)
                {
                    switch (this.ContenutoElencoCessioni)
                    {
                        case ContenutoElencoFileIntrastat.Trimestrale_Triangolazione:
                            // Same month rules as the Acquisti branch, driven by
                            // ContenutoElencoCessioni.
                            this.PeriodoCessioniBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            this.PeriodoCessioniBollati.Add((Int16)(DateUtility.PrimoMeseTrimestre(periodo) + 1));
                            // Third month for cessioni, again taken from UltimoMeseTrimestre.
                            this.PeriodoCessioniBollati.Add((Int16)DateUtility.UltimoMeseTrimestre(periodo));
                            break;
                        case ContenutoElencoFileIntrastat.Trimestrale:
                            // Trimestrale adds only the first month of the quarter to the cessioni
                            // list.
                            this.PeriodoCessioniBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            break;
                        case ContenutoElencoFileIntrastat.Trimestrale_Variazioni:
                            // Trimestrale_Variazioni adds the first month and the month after it.
                            this.PeriodoCessioniBollati.Add((Int16)DateUtility.PrimoMeseTrimestre(periodo));
                            this.PeriodoCessioniBollati.Add((Int16)(DateUtility.PrimoMeseTrimestre(periodo) + 1));
                            break;
                    }
                }
                else
                {
                    // Any periodicity other than Trimestrale appends periodo unchanged. Its range
                    // is not checked, so any Int16 is accepted.
                    this.PeriodoCessioniBollati.Add(periodo);
                }
            }
        }

        #region Metodi di validazione
        /// <summary>
        /// Metodo che effettua la validazione del Pannello Impostazioni.
        /// </summary>
        /// <param name="messageList"></param>
        private void VerificaImpostazioni(MessageList messageList)
        {
            // The delegate fields are required only when DatiDelegato is true. Each missing field
            // adds its own error tagged with its property name, and blank or whitespace-only text
            // counts as missing. Lengths are governed by the StringLen attributes and are not
            // checked here.
            if (this.DatiDelegato)
            {
                // The seven checks are independent, so messages are added in field order: ragione
                // sociale, partita IVA, indirizzo, CAP, città, provincia, then telefono.
                if (String.IsNullOrWhiteSpace(this.RagioneSocialeDelegato))
                {
                    // The property name in each message is a plain string, not checked by the
                    // compiler. It must be kept equal to the property it refers to if that
                    // property is renamed.
                    messageList.Add(new MessageItem("Impostare la Ragione Sociale del Soggetto Delegato", -1, "RagioneSocialeDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.PartitaIvaDelegato))
                {
                    // PartitaIvaDelegato starts as String.Empty, which fails this check just as
                    // null would.
                    messageList.Add(new MessageItem("Impostare la Partita Iva del Soggetto Delegato", -1, "PartitaIvaDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.IndirizzoDelegato))
                {
                    messageList.Add(new MessageItem("Impostare l'Indirizzo del Soggetto Delegato", -1, "IndirizzoDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.CapDelegato))
                {
                    // Only presence is checked, so a CAP made of letters passes.
                    messageList.Add(new MessageItem("Impostare il C.A.P. del Soggetto Delegato", -1, "CapDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.CittaDelegato))
                {
                    messageList.Add(new MessageItem("Impostare la Città del Soggetto Delegato", -1, "CittaDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.ProvinciaDelegato))
                {
                    // A value longer than the StringLen limit still passes here, because this
                    // method checks only for blank text.
                    messageList.Add(new MessageItem("Impostare la Provincia Iva del Soggetto Delegato", -1, "ProvinciaDelegato", MessageType.Error));
                }
                if (String.IsNullOrWhiteSpace(this.TelefonoDelegato))
                {
                    // The last of seven checks. With DatiDelegato true and every field blank, all
                    // seven messages are added in one call.
                    messageList.Add(new MessageItem("Impostare il Telefono del Soggetto Delegato", -1, "TelefonoDelegato", MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Metodo che effettua la validazione del Pannello Filtri dell'Intrastat.
        /// </summary>
        /// <param name="messageList"></param>
        private void VerificaFiltri(MessageList messageList)
        {
            // Int16 defaults to 0, so a year that was never set is reported here. Only 0 is
            // rejected by this check.
            if (this.Anno == 0)
            {
                // The method carries on after this error, so one call can report a bad year and a
                // missing list choice together.
                messageList.Add(new MessageItem("Anno non valido", -1, "Anno", MessageType.Error));
            }

            // Returning here skips VerificaPeriodoIntrastat. CreaListaPeriodi does not run, and no
            // period list is built when neither list is requested.
            if (!this.GeneraFileCessioni && !this.GeneraFileAcquisti)
            {
                messageList.Add(new MessageItem("Non è stato inserito il Tipo Riepilogo", -1, MessageType.Error));
                return;
            }

            // Reached only when at least one list is requested. Which period lists are built and
            // checked depends on which of the two flags is true.
            VerificaPeriodoIntrastat(messageList);
        }

        /// <summary>
        /// Metodo che esegue un controllo per verificare se è stato inserito il periodo Intrastat.
        /// </summary>
        /// <param name="messageList"></param>
        public void VerificaPeriodoIntrastat(MessageList messageList)
        {
            // Rebuilds the period lists from the current month flags on every call, so selections
            // changed since the last validation are picked up. It must run before
            // ControlloPeriodi, which reads PeriodiAcquisti and PeriodiCessioni.
            CreaListaPeriodi();
            // When both lists are requested, Acquisti is checked first, and its messages then
            // block the cross-quarter check for Cessioni. This branch returns, so the two ifs
            // below never run twice for the same list.
            if(this.GeneraFileAcquisti && this.GeneraFileCessioni)
            {
                // Both flags are true here, so CreaListaPeriodi has just rebuilt both lists and
                // neither argument is null.
                ControlloPeriodi(messageList, this.PeriodiAcquisti, TipoElencoIntrastat.Acquisti, this.ContenutoElencoAcquisti);
                ControlloPeriodi(messageList, this.PeriodiCessioni, TipoElencoIntrastat.Cessioni, this.ContenutoElencoCessioni);
                return;
            }
            // With both flags false, neither call below runs and no message is added.
            // VerificaFiltri returns before calling this method in that case.
            if (this.GeneraFileAcquisti)
            {
                // PeriodiAcquisti was rebuilt by CreaListaPeriodi because this flag is true, so
                // the list is not null here.
                ControlloPeriodi(messageList, this.PeriodiAcquisti, TipoElencoIntrastat.Acquisti, this.ContenutoElencoAcquisti);
            }
            if (this.GeneraFileCessioni)
            {
                // PeriodiCessioni was rebuilt by CreaListaPeriodi for the same reason, because
                // this flag is true.
                ControlloPeriodi(messageList, this.PeriodiCessioni, TipoElencoIntrastat.Cessioni, this.ContenutoElencoCessioni);
            }
        }

        /// <summary>
        /// Metodo che effettua il controllo dei periodi inseriti.
        /// </summary>
        /// <param name="messageList">
        /// Messaggi di errori di validazione.
        /// </param>
        /// <param name="periodi">
        /// Lista periodi selezionati.
        /// </param>
        /// <param name="tipoElenco">
        /// Tipo di elenco Intrastat.
        /// </param>
        /// <param name="contenutoElenco">
        /// contenuto dell'elenco.
        /// </param>
        private void ControlloPeriodi(MessageList messageList, List<PeriodiIntrastat> periodi, TipoElencoIntrastat tipoElenco, ContenutoElencoFileIntrastat contenutoElenco)
        {
            // ste only fills the {0} placeholder in the messages below.
            String ste = String.Empty;

            // Any value other than Acquisti is labelled Cessioni in the messages.
            if (tipoElenco == TipoElencoIntrastat.Acquisti)
            {
                ste = "Acquisti";
            }
            else
            {
                ste = "Cessioni";
            }

            // With no month selected, only this message is added and the remaining checks for this
            // list are skipped.
            if (periodi.Where(a => a.Selezione).Count() == 0)
            {
                // Example: with every month flag false, there are zero selected entries and only
                // this message is added.
                messageList.Add(new MessageItem("Non è stato inserito il periodo {0}", -1, MessageType.Error, ste));
            }
            else
            {
                // Selecting more than one month marked monthly is an error. Mixing any monthly
                // month with any quarterly month is a separate error, and both can be reported at
                // once.
                if(periodi.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Mensile).Count() > 1)
                {
                    // Example: January and March both selected and marked Mensile give a monthly
                    // count of 2, which adds this message.
                    messageList.Add(new MessageItem("Nell'elenco {0} è possibile selezionare solo un mese", -1, MessageType.Error, ste));
                }
                // Entered only when at least one selected month is monthly.
                if(periodi.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Mensile).Count() > 0)
                {
                    // Example: January marked Mensile and April marked Trimestrale, both selected,
                    // add this message. January alone does not.
                    if(periodi.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Trimestrale).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Nell'elenco {0} non è possibile selezionare periodi mensili e trimestrali", -1, MessageType.Error, ste));
                    }
                }
                //nuovoControlloTrimestre
                if(messageList.Count() == 0)
                {
                    // Runs only while messageList is still empty. That list already holds anything
                    // added by base.OnIsValid, the year check and, when both lists are generated,
                    // the Acquisti pass. So a missing year or any Acquisti error hides a
                    // cross-quarter error for Cessioni until the earlier error is cleared. Adding
                    // a check ahead of this one changes which errors the user gets to see.
                    List<PeriodiIntrastat> lstPeriodi = periodi.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Trimestrale).ToList();
                    // Only quarterly selections are compared here. Monthly ones were handled by
                    // the checks above.
                    if(lstPeriodi.Count() > 0)
                    {
                        // 0 means no quarter has been taken yet. The first selected month sets it,
                        // and every later month must give the same PeriodoTrimestre value,
                        // otherwise bControllo is set. The loop does not stop early, but only one
                        // message is added however many months differ.
                        Int16 nPeriodoTrimestre = 0;
                        // Set as soon as any month falls in a different quarter, and not reset
                        // within the loop.
                        Boolean bControllo = false;
                        foreach (PeriodiIntrastat item in lstPeriodi)
                        {
                            if(nPeriodoTrimestre == 0)
                            {
                                // lstPeriodi keeps the Mese order of periodi, so the earliest
                                // selected quarterly month sets the reference quarter.
                                nPeriodoTrimestre = (Int16)Pellarex.Common.DateUtility.PeriodoTrimestre(item.Mese);
                            }
                            else
                            {
                                // Each later month is compared with that first quarter, not with
                                // the month just before it.
                                if(nPeriodoTrimestre != (Int16)Pellarex.Common.DateUtility.PeriodoTrimestre(item.Mese))
                                {
                                    bControllo = true;
                                }
                            }
                        }
                        if(bControllo)
                        {
                            // One message for the list, however many months fall outside the first
                            // quarter.
                            messageList.Add(new MessageItem("Nell'elenco {0} è possibile selezionare solo un trimestre", -1, MessageType.Error, ste));
                        }
                    }
                }
                // Counts the quarterly selections even when the checks above have already failed.
                // One month requires Trimestrale, two require Trimestrale_Variazioni and three
                // require Trimestrale_Triangolazione. These are the same counts
                // ImpostaPeriodoIntrastat adds for each content. Example: April and May marked
                // quarterly with Trimestrale chosen gives nperiodi 2 and this error. A count of 0
                // adds nothing here. More than 3 months always span two quarters, so the check
                // above reports them when it runs.
                Int16 nperiodi = (Int16)periodi.Where(a => a.Selezione && a.Periodicita == TipoPeriodicitaIntrastat.Trimestrale).Count();
                // Example: January, February and March marked Trimestrale with
                // Trimestrale_Variazioni chosen give nperiodi 3 and this error. With
                // Trimestrale_Triangolazione they pass this check.
                if ((nperiodi == 1 && contenutoElenco != ContenutoElencoFileIntrastat.Trimestrale) ||
                    (nperiodi == 2 && contenutoElenco != ContenutoElencoFileIntrastat.Trimestrale_Variazioni) ||
                    (nperiodi == 3 && contenutoElenco != ContenutoElencoFileIntrastat.Trimestrale_Triangolazione))
                {
                    // This message can appear alongside the cross-quarter or mixed-periodicity
                    // messages for the same list.
                    messageList.Add(new MessageItem("Nell'elenco {0} il tipo di trimestre selezionato nel Contenuto Elenco non corrisponde ai mesi selezionati", -1, MessageType.Error, ste));
                }
            }
        }

        /// <summary>
        /// Metodo che crea i 2 oggetti tipo "PeriodiIntrastat" per gli acquisti e le cessioni.
        /// </summary>
        private void CreaListaPeriodi()
        {
            // Each requested list gets exactly twelve entries, Mese 1 to 12 in month order. Each
            // entry copies the selection and periodicity as they are at this moment, so later
            // changes to the month properties show up only after the next call. A list that is not
            // requested keeps its previous value, which on a new entity is null.
            if (this.GeneraFileAcquisti)
            {
                // A new list replaces the old one, so any reference taken earlier to
                // PeriodiAcquisti still holds the old entries.
                this.PeriodiAcquisti = new List<PeriodiIntrastat>();
                // Selezione and Periodicita are value copies, so the entry does not follow later
                // changes to AcquistiGennaio or its periodicity.
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 1, Selezione = this.AcquistiGennaio, Periodicita = this.PeriodicitaAcquistiGennaio });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 2, Selezione = this.AcquistiFebbraio, Periodicita = this.PeriodicitaAcquistiFebbraio });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 3, Selezione = this.AcquistiMarzo, Periodicita = this.PeriodicitaAcquistiMarzo });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 4, Selezione = this.AcquistiAprile, Periodicita = this.PeriodicitaAcquistiAprile });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 5, Selezione = this.AcquistiMaggio, Periodicita = this.PeriodicitaAcquistiMaggio });
                // Mese values are written literally in order, so an entry's position and its month
                // number always agree: the entry at index 5 is Mese 6.
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 6, Selezione = this.AcquistiGiugno, Periodicita = this.PeriodicitaAcquistiGiugno });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 7, Selezione = this.AcquistiLuglio, Periodicita = this.PeriodicitaAcquistiLuglio });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 8, Selezione = this.AcquistiAgosto, Periodicita = this.PeriodicitaAcquistiAgosto });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 9, Selezione = this.AcquistiSettembre, Periodicita = this.PeriodicitaAcquistiSettembre });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 10, Selezione = this.AcquistiOttobre, Periodicita = this.PeriodicitaAcquistiOttobre });
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 11, Selezione = this.AcquistiNovembre, Periodicita = this.PeriodicitaAcquistiNovembre });
                // Twelfth and last entry for acquisti.
                this.PeriodiAcquisti.Add(new PeriodiIntrastat() { Mese = 12, Selezione = this.AcquistiDicembre, Periodicita = this.PeriodicitaAcquistiDicembre });
            }
            // Runs whatever happened in the acquisti block. With both flags true, both lists are
            // rebuilt in the same call.
            if (this.GeneraFileCessioni)
            {
                // Replaces PeriodiCessioni the same way, dropping the previous instance.
                this.PeriodiCessioni = new List<PeriodiIntrastat>();
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 1, Selezione = this.CessioniGennaio, Periodicita = this.PeriodicitaCessioniGennaio });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 2, Selezione = this.CessioniFebbraio, Periodicita = this.PeriodicitaCessioniFebbraio });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 3, Selezione = this.CessioniMarzo, Periodicita = this.PeriodicitaCessioniMarzo });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 4, Selezione = this.CessioniAprile, Periodicita = this.PeriodicitaCessioniAprile });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 5, Selezione = this.CessioniMaggio, Periodicita = this.PeriodicitaCessioniMaggio });
                // Index 5 again holds Mese 6, matching the acquisti list.
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 6, Selezione = this.CessioniGiugno, Periodicita = this.PeriodicitaCessioniGiugno });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 7, Selezione = this.CessioniLuglio, Periodicita = this.PeriodicitaCessioniLuglio });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 8, Selezione = this.CessioniAgosto, Periodicita = this.PeriodicitaCessioniAgosto });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 9, Selezione = this.CessioniSettembre, Periodicita = this.PeriodicitaCessioniSettembre });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 10, Selezione = this.CessioniOttobre, Periodicita = this.PeriodicitaCessioniOttobre });
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 11, Selezione = this.CessioniNovembre, Periodicita = this.PeriodicitaCessioniNovembre });
                // Last cessioni entry. ControlloPeriodi sees exactly these twelve entries.
                this.PeriodiCessioni.Add(new PeriodiIntrastat() { Mese = 12, Selezione = this.CessioniDicembre, Periodicita = this.PeriodicitaCessioniDicembre });
            }
        }
        #endregion
    }
}
