/*
 * Holds one row of packing-list data: document and row ids, line type and number, article,
 * deposit, cause, unit, quantity, a charge flag, child and parent package codes, the packing
 * document's number and registration date, and a class code. Each property pairs a private field
 * with a setter that does nothing when the new value equals the stored one. Otherwise the setter
 * raises the changing notification, stores the value and then raises the changed notification, so
 * listeners see the old value first and the new one after. DataMember exposes each property to the
 * data contract serializer, and Column maps it to its table column.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The contract namespace becomes the XML namespace of the serialized elements, so changing it
    /// changes the wire format that peers must match.
    /// </summary>
    [DataContract(
    Namespace = "http://www.pellarex.it/entity")]
    public class PackingListCollo : AbstractTempTableItem
    {
        #region Campi Data Contract

        /// <summary>
        /// The string passed to both notifications is the property name, not the column name, so
        /// renaming a property means updating both strings in its setter.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc!=value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga!=value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The field is declared as TipoRigaDocumento through using Pellarex.Enum and the property
        /// as Enum.TipoRigaDocumento. Both names denote the same type.
        /// </summary>
        private TipoRigaDocumento mTipoRiga;
        [DataMember]
        [Column(Name = "TipoRiga")]
        public Enum.TipoRigaDocumento TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                if (mTipoRiga!=value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga!=value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Articolo maps to column CodArt, so code reading by column and code listening by property
        /// name use different keys for the same value. String != compares text, so assigning an
        /// equal string from a different instance raises nothing.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo!=value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione!=value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Deposito and Causale map to CodDep1 and CodCausale1, whereas
        /// RigaDocumentoOrigineOrdinePacking maps its Deposito to a column named Deposito, so the
        /// two classes do not share that column name.
        /// </summary>
        private string mDeposito;
        [DataMember]
        [Column(Name = "CodDep1")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito!=value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }


        private string mCausale;
        [DataMember]
        [Column(Name = "CodCausale1")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale!=value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        
        private string mCodUnMis;
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get { return mCodUnMis; }
            set
            {
                if (mCodUnMis!=value)
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }

        /// <summary>
        /// Decimal != compares numeric value and ignores scale: with 1.0 stored, assigning 1.00
        /// counts as equal, raises no events and keeps 1.0, so the stored scale stays the one
        /// written first.
        /// </summary>
        private decimal mQta;
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get { return mQta; }
            set
            {
                if (mQta!=value)
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }

        private bool mAddebitaArticolo;
        [DataMember]
        [Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get { return mAddebitaArticolo; }
            set
            {
                if (mAddebitaArticolo!=value)
                {
                    RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }


        /// <summary>
        /// ColloFiglio and ColloPadre are separate strings under ColloF and ColloP, and the class
        /// does not check that they differ or that either is set, so any link between packages
        /// depends on the callers.
        /// </summary>
        private string mColloFiglio;
        [DataMember]
        [Column(Name = "ColloF")]
        public string ColloFiglio
        {
            get { return mColloFiglio; }
            set
            {
                if (mColloFiglio!=value)
                {
                    RaiseNotifyPropertyChanging("ColloFiglio");
                    mColloFiglio = value;
                    RaiseNotifyPropertyChanged("ColloFiglio");
                }
            }
        }


        private string mColloPadre;
        [DataMember]
        [Column(Name = "ColloP")]
        public string ColloPadre
        {
            get { return mColloPadre; }
            set
            {
                if (mColloPadre!=value)
                {
                    RaiseNotifyPropertyChanging("ColloPadre");
                    mColloPadre = value;
                    RaiseNotifyPropertyChanged("ColloPadre");
                }
            }
        }


        /// <summary>
        /// NumeroDocumentoPacking and DataRegistrazionePacking share their column names with the
        /// properties of the same names in RigaDocumentoOrigineOrdinePacking.
        /// </summary>
        private string mNumeroDocumentoPacking;
        [DataMember]
        [Column(Name = "NumeroDocumentoPacking")]
        public string NumeroDocumentoPacking
        {
            get { return mNumeroDocumentoPacking; }
            set
            {
                if (mNumeroDocumentoPacking!=value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoPacking");
                    mNumeroDocumentoPacking = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoPacking");
                }
            }
        }


        /// <summary>
        /// DateTime equality compares ticks only, so assigning an equal date that differs only in
        /// Kind raises no notification and leaves the old Kind stored.
        /// </summary>
        private DateTime mDataRegistrazionePacking;
        [DataMember]
        [Column(Name = "DataRegistrazionePacking")]
        public DateTime DataRegistrazionePacking
        {
            get { return mDataRegistrazionePacking; }
            set
            {
                if (mDataRegistrazionePacking!=value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazionePacking");
                    mDataRegistrazionePacking = value;
                    RaiseNotifyPropertyChanged("DataRegistrazionePacking");
                }
            }
        }

        /// <summary>
        /// Null and empty are distinct strings for this comparison, so switching CodClasse between
        /// them raises both notifications.
        /// </summary>
        private string mCodClasse;
        [DataMember]
        [Column(Name = "CodClasse")]
        public string CodClasse
        {
            get { return mCodClasse; }
            set
            {
                if (mCodClasse!=value)
                {
                    RaiseNotifyPropertyChanging("CodClasse");
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }

        #endregion
    }
}
