/*
 * Holds one row of the '#RigaContropartiteSchedaContabileVideo' temporary table, identified by
 * IdPrimaNota and NumeroRiga. Each row carries an account code, a description, two debit/credit
 * amount pairs, a currency code, a comment and a partita value. The ImportoDareVB/ImportoAvereVB
 * pair sits apart from the ImportoDare/ImportoAvere pair that accompanies Divisa. Setters store a
 * value only when it differs from the current one, wrapping the store between the inherited
 * changing and changed notifications. Conto and Divisa map to the columns "CodConto" and
 * "CodDivisa", while their notifications and serialized names use the property names.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity generata partendo dalla tabella TEMP '#RigaContropartiteSchedaContabileVideo'.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContropartiteSchedaContabileVideoEntity : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// All fields start at their language defaults: 0 for the id, row number and amounts, null
        /// for every string.
        /// </summary>
        private int mIdPrimaNota;
        private short mNumeroRiga;
        private string mConto;
        private string mDescrizione;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private string mDivisa;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private string mCommento;
        private string mPartita;

        #endregion

        /// <summary>
        /// IdPrimaNota and NumeroRiga together are the values that tie this row to a movement row
        /// with the same pair. Nothing here enforces that pairing or uniqueness.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroRiga")]
        public short NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        
        /// <summary>
        /// The column is named "CodConto", but the events and the DataMember name use "Conto". A
        /// listener must filter on "Conto", and code that matches columns to properties by name
        /// will not find this one.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get { return mConto; }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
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
        
        /// <summary>
        /// The VB amounts and the plain ImportoDare/ImportoAvere amounts are separate fields. This
        /// class does no conversion between them, so the value in each pair depends entirely on
        /// what was loaded.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }
        
        /// <summary>
        /// Divisa is mapped to the "CodDivisa" column. Its string comparison is ordinal, so a code
        /// differing only in letter case counts as a change.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores trailing zeros. Assigning 100.00m over 100m leaves the stored
        /// value and its scale unchanged and raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }
        
        /// <summary>
        /// Commento is free text. Replacing null with an empty string is a change and notifies,
        /// while reassigning null is not.
        /// </summary>
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // Partita follows the same guard as the other strings: notifications fire only on
                // a real content difference.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
    }
}
