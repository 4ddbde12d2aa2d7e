using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Rappresenta l'entità temporanea per una riga di selezione master del preventivo nella generazione degli ordini di produzione, ereditando da AbstractTempTableItem.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoSelezioniPreventiviMaster : Pellarex.EstroAF.AbstractTempTableItem
    {
        #region Constructor
        /// <summary>
        /// Inizializza una nuova istanza della classe RigaDocumentoSelezioniPreventiviMaster.
        /// </summary>
        public RigaDocumentoSelezioniPreventiviMaster() { }
        #endregion

        #region Proprietà
        /// <summary>
        /// Every property except IdDocOrdineGenerato follows the same pattern: a Column attribute
        /// naming its column, and a setter that raises Changing before and Changed after the
        /// assignment. IdDocOrdineGenerato is an auto-property with neither, so setting it raises
        /// no notification.
        /// </summary>
        private int mIdPreventivo;

        /// <summary>
        /// Ottiene o imposta l'Id del preventivo
        /// </summary>
        /// <value>Intero con l'Id del preventivo</value>
        [DataMember]
        [Column(Name = "IdPreventivo")]
        public int IdPreventivo
        {
            get
            {
                return mIdPreventivo;
            }
            set
            {
                // A fresh row holds 0 here until assigned, and assigning 0 raises no notification.
                if (mIdPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("IdPreventivo");
                    mIdPreventivo = value;
                    RaiseNotifyPropertyChanged("IdPreventivo");
                }
            }
        }
        private string mNumeroPreventivo;

        /// <summary>
        /// Ottiene o imposta il numero del preventivo
        /// </summary>
        /// <value>Stringa con il numero del preventivo</value>
        [DataMember]
        [Column(Name = "NumeroPreventivo")]
        public string NumeroPreventivo
        {
            get
            {
                return mNumeroPreventivo;
            }
            set
            {
                if (mNumeroPreventivo != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPreventivo");
                    mNumeroPreventivo = value;
                    RaiseNotifyPropertyChanged("NumeroPreventivo");
                }
            }
        }
        private System.DateTime mDataRegistrazione;

        /// <summary>
        /// Ottiene o imposta la data di registrazione
        /// </summary>
        /// <value>DateTime con la data di registrazione</value>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                // DateTime equality compares ticks only, so replacing a value with one of the same
                // ticks but a different Kind is ignored and the old Kind stays.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        private System.DateTime mDataPrevistaConsegna;

        /// <summary>
        /// Ottiene o imposta la data prevista di consegna
        /// </summary>
        /// <value>DateTime con la data prevista di consegna</value>
        [DataMember]
        [Column(Name = "DataPrevistaConsegna")]
        public System.DateTime DataPrevistaConsegna
        {
            get
            {
                return mDataPrevistaConsegna;
            }
            set
            {
                if (mDataPrevistaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPrevistaConsegna");
                    mDataPrevistaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPrevistaConsegna");
                }
            }
        }
        private string mRagioneSociale;

        /// <summary>
        /// Ottiene o imposta la ragione sociale
        /// </summary>
        /// <value>Stringa con la ragione sociale</value>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        private int mIdAnagrafica;

        /// <summary>
        /// Ottiene o imposta l'Id dell'anagrafica
        /// </summary>
        /// <value>Intero con l'Id dell'anagrafica</value>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// The column name CodCommessa differs from the property name. Renaming the property leaves
        /// the Column name as it is, since the two are linked only through this attribute.
        /// </summary>
        private string mCommessa;

        /// <summary>
        /// Ottiene o imposta la commessa
        /// </summary>
        /// <value>Stringa con la commessa</value>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        /// <summary>
        /// Here too the column, CodCausaleCosto, drops the "Commessa" of the property name; the
        /// revenue code below does the same with CodCausaleRicavo.
        /// </summary>
        private string mCodCausaleCommessaCosto;

        /// <summary>
        /// Ottiene o imposta il codice causale commessa costo
        /// </summary>
        /// <value>Stringa con il codice causale commessa costo</value>
        [DataMember]
        [Column(Name = "CodCausaleCosto")]
        public string CodCausaleCommessaCosto
        {
            get
            {
                return mCodCausaleCommessaCosto;
            }
            set
            {
                if (mCodCausaleCommessaCosto != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCommessaCosto");
                    mCodCausaleCommessaCosto = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessaCosto");
                }
            }
        }
        private string mCodCausaleCommessaRicavo;

        /// <summary>
        /// Ottiene o imposta il codice causale commessa ricavo
        /// </summary>
        /// <value>Stringa con il codice causale commessa ricavo</value>
        [DataMember]
        [Column(Name = "CodCausaleRicavo")]
        public string CodCausaleCommessaRicavo
        {
            get
            {
                return mCodCausaleCommessaRicavo;
            }
            set
            {
                if (mCodCausaleCommessaRicavo != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleCommessaRicavo");
                    mCodCausaleCommessaRicavo = value;
                    RaiseNotifyPropertyChanged("CodCausaleCommessaRicavo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta l'Id del documento ordine generato
        /// </summary>
        /// <value>Intero con l'Id del documento ordine generato</value>

        [DataMember]
        public int IdDocOrdineGenerato { get; set; }
        #endregion

    }
}
