/*
 * Holds one row of seven values (two int keys, a document number, a registration date and three
 * texts) as properties. A data contract serializes them under the property names, and Column
 * attributes map them to equally named columns. Every setter follows one pattern: compare the new
 * value with the field, and only on a difference raise the changing notification, write the field
 * and raise the changed notification. As a result, listeners hear only about real changes.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// The contract namespace is part of the serialized form, so both ends must use the same
    /// namespace for a row to be read back.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaEsitoPositivoAvanzamentoFasi : AbstractTempTableItem
    {
        #region PRIVATE
        /// <summary>
        /// IdFeedback is declared int and IdDocLink Int32, but both names denote the same 32-bit
        /// type, so no conversion takes place between them.
        /// </summary>
        private int mIdFeedback;
        private Int32 mIdDocLink;
        private string mNumeroDocumento;
        private DateTime mDataRegistrazione;
        private string mProdotto;
        private string mFase;
        private string mDescrizione;
        #endregion

        #region API

        [DataMember]
        [Column(Name = "IdFeedback")]
        public int IdFeedback
        {
            get { return mIdFeedback; }

            set
            {
                if (mIdFeedback != value)
                {
                    // The changing notification is raised while the field still holds the old
                    // value, and the changed notification after the new one is stored.
                    RaiseNotifyPropertyChanging("IdFeedback");
                    mIdFeedback = value;
                    RaiseNotifyPropertyChanged("IdFeedback");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocLink")]
        public Int32 IdDocLink
        {
            get { return mIdDocLink; }

            set
            {
                if (mIdDocLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }

            set
            {
                // The document number is kept as text, so leading zeros and letters are stored
                // exactly as given.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }

            set
            {
                // DateTime inequality compares ticks only, so a value that differs from the stored
                // one only in Kind is neither written nor notified.
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Prodotto")]
        public string Prodotto
        {
            get { return mProdotto; }

            set
            {
                // Prodotto, Fase and Descrizione are free text; no length, format or null check
                // happens before the write.
                if (mProdotto != value)
                {
                    RaiseNotifyPropertyChanging("Prodotto");
                    mProdotto = value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Fase")]
        public string Fase
        {
            get { return mFase; }

            set
            {
                if (mFase != value)
                {
                    RaiseNotifyPropertyChanging("Fase");
                    mFase = value;
                    RaiseNotifyPropertyChanged("Fase");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }

            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
