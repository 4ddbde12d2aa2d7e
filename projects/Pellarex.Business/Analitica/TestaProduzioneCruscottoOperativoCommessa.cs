/*
 * Holds the header of a production order: identity, registration date, article and description,
 * expected dates, a material-picking flag, a closed flag, the base unit and three quantities.
 * Every property is exposed to data-contract serialization and tagged with a column name. All
 * properties share one guarded-setter pattern. The new value is compared with the field and, only
 * when different, RaiseNotifyPropertyChanging, the write and RaiseNotifyPropertyChanged run in
 * that order with the property name. Several property names differ from their column tags, so
 * column mapping and change notification use different strings.
 */
namespace Pellarex.Analitica
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.Serialization;

    /// <summary>
    /// Classe che contiene la testata di una produzione coinvolta nel processo di picking
    /// </summary>
    /// 
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class TestaProduzioneCruscottoOperativoCommessa : EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Until set, fields hold 0, null, false or DateTime.MinValue. An unassigned header
        /// therefore reads as not closed and not using material picking.
        /// </summary>
        private int mIdDoc;
        private DateTime mDataRegistrazione;
        private string mNumeroDocumento;
        private string mArticolo;
        private string mDescrizione;
        private DateTime mDataPresConsegna;
        private DateTime mDataPresInizioProd;
        /// <summary>
        /// Property UsaPrelievoMateriale reads column PrelievoWIP, the same column name that
        /// TestaOrdiniProduzione exposes as PrelievoWIP. Notifications here use
        /// UsaPrelievoMateriale.
        /// </summary>
        private bool mUsaPrelievoMateriale;
        private bool mChiusa;
        /// <summary>
        /// UnitaMisuraBase is tagged with column CodUnMisBase, and its notification literal is the
        /// property name.
        /// </summary>
        private string mUnitaMisuraBase;
        /// <summary>
        /// mQta, mQtaProdotta and mQtaDaProdurre are independent. With Qta 50 and QtaProdotta 20,
        /// QtaDaProdurre is not computed as 30 here but keeps whatever was assigned.
        /// </summary>
        private decimal mQta;
        private decimal mQtaProdotta;
        private decimal mQtaDaProdurre;
        /// <summary>
        /// Id Documento
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if ((mIdDoc != value))
                {
                    // Changing is raised before the write, so a synchronous handler reading IdDoc
                    // still sees the previous id. Changed follows once the field holds the new
                    // value.
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }

        }
        /// <summary>
        /// Data registrazione
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if ((mDataRegistrazione != value))
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }

        }
        /// <summary>
        /// Numero documento
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                // String != compares contents. The same document number as a new instance raises
                // nothing, while null versus empty counts as a change.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }

        }
        /// <summary>
        /// Codice articolo da mettere in produzione
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if ((mArticolo != value))
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }

        }
        /// <summary>
        /// Descrizione articolo
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if ((mDescrizione != value))
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }

        }
        /// <summary>
        /// Data presunta consegna
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get
            {
                return mDataPresConsegna;
            }
            set
            {
                // DateTime != compares ticks only. Re-assigning the same instant with a different
                // Kind leaves the field and its Kind untouched.
                if ((mDataPresConsegna != value))
                {
                    RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }

        }
        /// <summary>
        /// Data presunta inizio produzione
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "DataPresInizioProd")]
        public DateTime DataPresInizioProd
        {
            get
            {
                return mDataPresInizioProd;
            }
            set
            {
                // The expected start is not checked against DataPresConsegna or DataRegistrazione,
                // so any combination of dates is stored.
                if ((mDataPresInizioProd != value))
                {
                    RaiseNotifyPropertyChanging("DataPresInizioProd");
                    mDataPresInizioProd = value;
                    RaiseNotifyPropertyChanged("DataPresInizioProd");
                }
            }

        }
        /// <summary>
        /// Se true, prelevo wip
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "PrelievoWIP")]
        public bool UsaPrelievoMateriale
        {
            get
            {
                return mUsaPrelievoMateriale;
            }
            set
            {
                // The bool guard notifies only on an actual switch between false and true, and
                // repeated writes of the same flag are silent.
                if ((mUsaPrelievoMateriale != value))
                {
                    RaiseNotifyPropertyChanging("UsaPrelievoMateriale");
                    mUsaPrelievoMateriale = value;
                    RaiseNotifyPropertyChanged("UsaPrelievoMateriale");
                }
            }

        }
        /// <summary>
        /// Chiusa
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Chiusa")]
        public bool Chiusa
        {
            get
            {
                return mChiusa;
            }
            set
            {
                // Setting Chiusa changes only this flag. No quantity is adjusted and no other
                // property is notified.
                if ((mChiusa != value))
                {
                    RaiseNotifyPropertyChanging("Chiusa");
                    mChiusa = value;
                    RaiseNotifyPropertyChanged("Chiusa");
                }
            }

        }
        /// <summary>
        /// Unità di misura base dell'articolo
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if ((mUnitaMisuraBase != value))
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }

        }
        /// <summary>
        /// Quantità da consegnare
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "Qta")]
        public decimal Qta
        {
            get
            {
                return mQta;
            }
            set
            {
                // Decimal equality ignores scale, so with 5 stored, assigning 5.00 is treated as
                // unchanged and the old scale is kept.
                if ((mQta != value))
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }

        }
        /// <summary>
        /// Quantità prodotta
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaProdotta")]
        public decimal QtaProdotta
        {
            get
            {
                return mQtaProdotta;
            }
            set
            {
                if ((mQtaProdotta != value))
                {
                    RaiseNotifyPropertyChanging("QtaProdotta");
                    mQtaProdotta = value;
                    RaiseNotifyPropertyChanged("QtaProdotta");
                }
            }

        }
        /// <summary>
        /// Quantita da produrre
        /// </summary>
        [DataMember]
        [EstroAF.Column(Name = "QtaDaProdurre")]
        public decimal QtaDaProdurre
        {
            get
            {
                return mQtaDaProdurre;
            }
            set
            {
                // Writing the value already held, for example 0 on a fresh header, raises neither
                // notification.
                if ((mQtaDaProdurre != value))
                {
                    RaiseNotifyPropertyChanging("QtaDaProdurre");
                    mQtaDaProdurre = value;
                    RaiseNotifyPropertyChanged("QtaDaProdurre");
                }
            }
        }
    }
}
