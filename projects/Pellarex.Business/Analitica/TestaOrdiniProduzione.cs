/*
 * Carries one production-order header: dates, quantities, a state, a distinta revision, a commessa
 * and a WIP-picking flag. It is exposed for data-contract transfer and tagged with column names.
 * Every property uses the same guarded setter. It compares the value with the private field and,
 * only on a difference, calls RaiseNotifyPropertyChanging, stores the value, then calls
 * RaiseNotifyPropertyChanged. Both calls pass the property name rather than the column name.
 * Quantities and dates are independent fields: nothing here derives one from another or checks
 * their order.
 */
namespace Pellarex.Analitica
{
	using System;
	using System.CodeDom.Compiler;
	using System.Runtime.Serialization;
    /// <summary>
    /// Data container per (v_DocProdEsploso)
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class TestaOrdiniProduzione : EstroAF.AbstractTempTableItem
    {

        /// <summary>
        /// Property IdDocumento maps to column IdDoc, while its notifications use the literal
        /// IdDocumento.
        /// </summary>
        private int mIdDocumento;

        /// <summary>
        /// All five DateTime fields start at DateTime.MinValue, so an order whose dates were never
        /// assigned reports that value rather than an empty date.
        /// </summary>
        private System.DateTime mDataRegistrazione;

        private string mNumeroDocumento;

        private string mProdottoFinito;

        private string mDescrizione;

        /// <summary>
        /// mQuantitaDaProdurre and mQuantitaProdotta are stored separately. Setting
        /// QuantitaProdotta to 30 leaves QuantitaDaProdurre at whatever it holds, for example 100.
        /// </summary>
        private decimal mQuantitaDaProdurre;

        private decimal mQuantitaProdotta;

        private System.DateTime mDataPresuntaConsegna;

        /// <summary>
        /// Starts at underlying value zero. The setter compares underlying enum values, so only a
        /// real change of member notifies.
        /// </summary>
        private Pellarex.Enum.StatoChiusuraDocumento mStatoOrdine;

        private int mIdRevisione;

        private string mCommessa;

        private System.DateTime mDataInizioProduzione;

        private System.DateTime mDataFineProduzione;

        private System.DateTime mDataPresuntaInizioProduzione;

        /// <summary>
        /// mPrelievoWIP reads false until assigned, and only a real false/true switch raises
        /// notifications.
        /// </summary>
        private bool mPrelievoWIP;

        /// <summary>
        /// Id Testata di produzione
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                // Assigning the current id again is a no-op, with no field write and no
                // notifications.
                if ((mIdDocumento != value))
                {
                    // The changing call precedes the write, so synchronous handlers can still read
                    // the old IdDocumento through the getter.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Data registrazione testata
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if ((mDataRegistrazione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Numero Documento testata
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                // String != compares text. An equal string from another source is ignored, while
                // null versus empty is treated as a change.
                if ((mNumeroDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Articolo da produrre
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "CodArt")]
        public string ProdottoFinito
        {
            get
            {
                return mProdottoFinito;
            }
            set
            {
                if ((mProdottoFinito != value))
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }

        /// <summary>
        /// Descrizione articolo
        /// </summary>
        [DataMember()]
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
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Quantità da produrre
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "QtaDaProdurre")]
        public decimal QuantitaDaProdurre
        {
            get
            {
                return mQuantitaDaProdurre;
            }
            set
            {
                // Decimal equality ignores scale. With 100 stored, assigning 100.000 counts as
                // equal, so the stored value keeps the scale it had.
                if ((mQuantitaDaProdurre != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    mQuantitaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }

        /// <summary>
        /// Quantità prodotta
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            get
            {
                return mQuantitaProdotta;
            }
            set
            {
                if ((mQuantitaProdotta != value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaProdotta");
                    mQuantitaProdotta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }

        /// <summary>
        /// Data presunta consegna
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataPresConsegna")]
        public System.DateTime DataPresuntaConsegna
        {
            get
            {
                return mDataPresuntaConsegna;
            }
            set
            {
                // DateTime comparison ignores Kind. The same ticks labelled Utc instead of Local
                // are judged unchanged and not stored.
                if ((mDataPresuntaConsegna != value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        /// <summary>
        /// Stato ordine
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "StatoOrdine")]
        public Pellarex.Enum.StatoChiusuraDocumento StatoOrdine
        {
            get
            {
                return mStatoOrdine;
            }
            set
            {
                if ((mStatoOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }

        /// <summary>
        /// Revisione distinta base
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "IdRevisioneDistinta")]
        public int IdRevisione
        {
            get
            {
                return mIdRevisione;
            }
            set
            {
                // IdRevisione is tagged with column IdRevisioneDistinta. The notification still
                // uses IdRevisione.
                if ((mIdRevisione != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Commessa associata alla riga
        /// </summary>
        [DataMember()] 
        [EstroAF.Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                // Commessa is tagged with column CodCommessa. A null commessa stays null until a
                // differing string is assigned.
                if ((mCommessa != value))
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Data reale inizio produzione
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataInizio")]
        public System.DateTime DataInizioProduzione
        {
            get
            {
                return mDataInizioProduzione;
            }
            set
            {
                if ((mDataInizioProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataInizioProduzione");
                    mDataInizioProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataInizioProduzione");
                }
            }
        }

        /// <summary>
        /// Data reale fine produzione
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataFine")]
        public System.DateTime DataFineProduzione
        {
            get
            {
                return mDataFineProduzione;
            }
            set
            {
                // No ordering check is made. A DataFineProduzione earlier than
                // DataInizioProduzione is stored as given.
                if ((mDataFineProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataFineProduzione");
                    mDataFineProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataFineProduzione");
                }
            }
        }

        /// <summary>
        /// Data presunta inizio produzione
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "DataPresInizioProd")]
        public System.DateTime DataPresuntaInizioProduzione
        {
            get
            {
                return mDataPresuntaInizioProduzione;
            }
            set
            {
                // The expected start is not compared with DataPresuntaConsegna, so a start after
                // the expected delivery is accepted.
                if ((mDataPresuntaInizioProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaInizioProduzione");
                    mDataPresuntaInizioProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaInizioProduzione");
                }
            }
        }

        /// <summary>
        /// Se true abilita prelievo WIp
        /// </summary>
        [DataMember()]
        [EstroAF.Column(Name = "PrelievoWIP")]
        public bool PrelievoWIP
        {
            get
            {
                return mPrelievoWIP;
            }
            set
            {
                if ((mPrelievoWIP != value))
                {
                    // As elsewhere, the literal must match the property name PrelievoWIP, which
                    // here also equals the column name.
                    this.RaiseNotifyPropertyChanging("PrelievoWIP");
                    this.mPrelievoWIP = value;
                    this.RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }
    }
}
