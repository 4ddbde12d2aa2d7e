/*
 * Holds one production order header row for the advanced production views. Each column is a
 * property whose Column attribute maps it to a result column name, which often differs from the
 * property name, and whose DataMember attribute includes it in data-contract serialization. Every
 * setter follows the same sequence: compare with the stored value, and only if it differs raise
 * the changing notification, store the value, then raise the changed notification. The constructor
 * assigns nothing, so every field keeps its language default until set. The derived entities for
 * missing materials, producible quantity and subcontractor orders add columns in the same pattern.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Entità che rappresenta la visualizzazione della TestaOrdini in produzione avanzata
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaOrdiniProduzione : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field that stays 0 until the IdDoc column or a caller sets it.
        /// </summary>
        private int mIdDocumento;
        /// <summary>
        /// Ottiene o imposta l'indice del Documento
        /// </summary>
        [DataMember(), Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // Because of this equality guard, assigning the value already stored raises
                // neither notification, so listeners hear only about real changes.
                if (mIdDocumento != value)
                {
                    // Changing is raised before the field is written, so a handler reading the
                    // getter still sees the old value; the changed notification comes after the
                    // assignment and sees the new one.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    // The name passed is the property name "IdDocumento", not the column name
                    // "IdDoc". It is a plain string, so renaming the property without updating it
                    // leaves the notifications under the old name.
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue until assigned, as do the other DateTime fields of this
        /// class.
        /// </summary>
        private DateTime mDataRegistrazione;
        /// <summary>
        /// Ottiene o imposta la data di registrazione del documento
        /// </summary>
        [DataMember(), Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // DateTime equality compares only ticks. Setting the same instant with a different
                // Kind therefore raises nothing, and the stored Kind stays the old one.
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        /// <summary>
        /// Starts as null. The != below is string value equality, so an equal but distinct string
        /// instance is neither stored nor notified.
        /// </summary>
        private string mNumeroDocumento;
        /// <summary>
        /// Ottiene o imposta il numero documento
        /// </summary>
        [DataMember(), Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        /// <summary>
        /// Holds the finished-product article code read from the CodArt column.
        /// </summary>
        private string mProdottoFinito;
        /// <summary>
        /// Ottiene o imposta il codice articolo del prodotto finito
        /// </summary>
        [DataMember(), Column(Name = "CodArt")]
        public string ProdottoFinito
        {
            get { return mProdottoFinito; }
            set
            {
                if (mProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("ProdottoFinito");
                    mProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("ProdottoFinito");
                }
            }
        }
        private string mDescrizione;
        /// <summary>
        /// Ottiene o imposta la descrizione
        /// </summary>
        [DataMember(), Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Starts at 0 until set.
        /// </summary>
        private decimal mQuantitaDaProdurre;
        /// <summary>
        /// Ottiene o imposta la quantità del documento da produrre
        /// </summary>
        [DataMember(), Column(Name = "QtaDaProdurre")]
        public decimal QuantitaDaProdurre
        {
            get { return mQuantitaDaProdurre; }
            set
            {
                // Decimal equality ignores scale. With 5.0 stored, assigning 5.00 compares equal,
                // so nothing is raised and the getter keeps returning 5.0 with its original scale.
                if (mQuantitaDaProdurre != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaDaProdurre");
                    mQuantitaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QuantitaDaProdurre");
                }
            }
        }
        /// <summary>
        /// Nothing ties this to QuantitaDaProdurre: any decimal is accepted, including one above
        /// the quantity to produce or below zero.
        /// </summary>
        private decimal mQuantitaProdotta;
        /// <summary>
        /// Ottiene o imposta la quantità del Documento prodotta
        /// </summary>
        [DataMember(), Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta
        {
            get { return mQuantitaProdotta; }
            set
            {
                if (mQuantitaProdotta != value)
                {
                    this.RaiseNotifyPropertyChanging("QuantitaProdotta");
                    mQuantitaProdotta = value;
                    this.RaiseNotifyPropertyChanged("QuantitaProdotta");
                }
            }
        }
        private DateTime mDataPresuntaConsegna;
        /// <summary>
        /// Ottiene o imposta la data presunta di consegna
        /// </summary>
        [DataMember(), Column(Name = "DataPresConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }
        /// <summary>
        /// Defaults to underlying value 0 of StatoChiusuraDocumento, whether or not that value is a
        /// named member.
        /// </summary>
        private StatoChiusuraDocumento mStatoOrdine;
        /// <summary>
        /// Ottiene o imposta lo stato dell'ordine
        /// </summary>
        [DataMember(), Column(Name = "StatoOrdine")]
        public StatoChiusuraDocumento StatoOrdine
        {
            get { return mStatoOrdine; }
            set
            {
                // Enum values are compared by their underlying integer, so any two values with the
                // same number count as unchanged.
                if (mStatoOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOrdine");
                    mStatoOrdine = value;
                    this.RaiseNotifyPropertyChanged("StatoOrdine");
                }
            }
        }
        /// <summary>
        /// Read from the IdRevisioneDistinta column; 0 until set.
        /// </summary>
        private int mIdRevisione;
        /// <summary>
        /// Ottiene o imposta l'indice di revisione della distinta
        /// </summary>
        [DataMember(), Column(Name = "IdRevisioneDistinta")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                if (mIdRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }
        /// <summary>
        /// Read from the CodCommessa column; null until set.
        /// </summary>
        private string mCommessa;
        /// <summary>
        /// Ottiene o imposta la commessa
        /// </summary>
        [DataMember(), Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        /// <summary>
        /// Actual start date from the DataInizio column. This setter does not compare it with
        /// DataFineProduzione, so any pair of start and end dates is accepted.
        /// </summary>
        private DateTime mDataInizioProduzione;
        /// <summary>
        /// Ottiene o imposta la data di inizio produzione
        /// </summary>
        [DataMember(), Column(Name = "DataInizio")]
        public DateTime DataInizioProduzione
        {
            get { return mDataInizioProduzione; }
            set
            {
                if (mDataInizioProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioProduzione");
                    mDataInizioProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataInizioProduzione");
                }
            }
        }
        private DateTime mDataFineProduzione;
        /// <summary>
        /// Ottiene o imposta la data di fine produzione
        /// </summary>
        [DataMember(), Column(Name = "DataFine")]
        public DateTime DataFineProduzione
        {
            get { return mDataFineProduzione; }
            set
            {
                if (mDataFineProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineProduzione");
                    mDataFineProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataFineProduzione");
                }
            }
        }
        /// <summary>
        /// Expected start date from DataPresInizioProd, kept separate from the actual start in
        /// DataInizio; both default to DateTime.MinValue.
        /// </summary>
        private DateTime mDataPresuntaInizioProduzione;
        /// <summary>
        /// Ottiene o imposta la data presunta di produzione
        /// </summary>
        [DataMember(), Column(Name = "DataPresInizioProd")]
        public DateTime DataPresuntaInizioProduzione
        {
            get { return mDataPresuntaInizioProduzione; }
            set
            {
                if (mDataPresuntaInizioProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaInizioProduzione");
                    mDataPresuntaInizioProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaInizioProduzione");
                }
            }
        }
        /// <summary>
        /// Read from the PrelievoWIP column; false until set.
        /// </summary>
        private Boolean mPrelievoWIP;
        /// <summary>
        /// Ottiene o imposta l'indicazione se effettuare il prelievo del WIP
        /// </summary>
        [DataMember(), Column(Name="PrelievoWIP")]
        public Boolean PrelievoWIP
        {
            get { return mPrelievoWIP; }
            set{
                // For a bool, a real toggle fires both notifications once, while assigning the
                // current value fires none.
                if (mPrelievoWIP != value)
                {
                    this.RaiseNotifyPropertyChanging("PrelievoWIP");
                    mPrelievoWIP = value;
                    this.RaiseNotifyPropertyChanged("PrelievoWIP");
                }
            }
        }
         
        /// <summary>
        /// Inizializza una nuova istanza della classe TestaOrdiniProduzione
        /// </summary>
        public TestaOrdiniProduzione()
            : base()
        { }
    }
}
