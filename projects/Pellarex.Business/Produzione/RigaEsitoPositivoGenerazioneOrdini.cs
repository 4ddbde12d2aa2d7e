/*
 * Holds one result row as a bindable, serializable record: each of its six properties maps by its
 * Column attribute to a temp-table column and by DataMember to the data contract, and each setter
 * raises the inherited changing and changed notifications around the write, but only when the new
 * value differs from the stored one.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// One row of the temp table (EsitoPositivo) that lists the production orders the generation
    /// created, with the columns the engine selects into it; the wizard opens the order of the row the
    /// user picks by IdDocumento.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivoGenerazioneOrdini : AbstractTempTableItem
    {
        #region Membri privati

        /// <summary>
        /// Fields keep the type defaults until set: 0 for the id and quantity, null for the
        /// strings, DateTime.MinValue for the date.
        /// </summary>
        int mIdDocumento;

        string mNumeroDocumento;

        DateTime mDataPresuntaConsegna;

        string mCodArt;

        string mDescrizione;

        decimal mQtaDaProdurre;

        #endregion

        #region Proprietà

        /// <summary>
        /// Column IdDoc backs this property, while the data-contract member name and the
        /// notification string use IdDocumento, so renaming one side leaves the other unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return this.mIdDocumento; }
            set
            {
                if (this.mIdDocumento != value)
                {
                    // Reached only on a real change; Changing fires while the field still holds
                    // the old value and Changed after the write, so each sees its own side of the
                    // change.
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna
        {
            get { return this.mDataPresuntaConsegna; }
            set
            {
                // DateTime inequality compares ticks only, so a value differing just in Kind
                // counts as equal and is not stored.
                if (this.mDataPresuntaConsegna != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    this.mDataPresuntaConsegna = value;
                    this.RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get { return this.mCodArt; }
            set
            {
                if (this.mCodArt != value)
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDaProdurre")]
        public decimal QtaDaProdurre
        {
            get { return this.mQtaDaProdurre; }
            set
            {
                // Decimal inequality compares numeric value: 5.0m replacing 5.00m is no change, so
                // the stored scale stays 5.00.
                if (this.mQtaDaProdurre != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaProdurre");
                    this.mQtaDaProdurre = value;
                    this.RaiseNotifyPropertyChanged("QtaDaProdurre");
                }
            }
        }

        #endregion
    }
}
