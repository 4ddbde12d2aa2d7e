/*
 * Holds one packing-list collo row as a data-contract entity deriving from AbstractTempTableItem,
 * with one private backing field per value and a public property that exposes it. Every property
 * is tagged DataMember and Column, so each value has both a serialization member and a column
 * name; for several properties the column name differs from the property name. Each setter follows
 * one pattern: it compares the incoming value with the stored one through
 * EqualityComparer<T>.Default. Only when they differ does it raise the changing notification,
 * store the value, then raise the changed notification. Assigning an equal value therefore leaves
 * the field untouched and raises nothing.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    //PackingListCollo
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PackingListCollo : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields; in this class each is assigned only inside its property setter, so every
        /// change made through the class passes through the notification pair.
        /// </summary>
        private int mIdDoc;
        private int mIdRiga;
        private Pellarex.Enum.TipoRigaDocumento mTipoRiga;
        private int mNrRiga;
        private string mArticolo;
        private string mDescrizione;
        private string mDeposito;
        private string mCausale;
        private string mCodUnMis;
        private decimal mQta;
        private bool mAddebitaArticolo;
        private string mColloFiglio;
        private string mColloPadre;
        private string mNumeroDocumentoPacking;
        private DateTime mDataRegistrazionePacking;
        private string mCodClasse;

        /// <summary>
        /// Column name and property name match here. The notification string is a literal, so it
        /// must be kept equal to the property name by hand; renaming the property would not update
        /// it.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDoc
        {
            get => mIdDoc; set
            {
                // Equal values return early with no notification; for example, setting IdDoc to 5
                // when it already holds 5 raises neither event.
                if (!EqualityComparer<int>.Default.Equals(mIdDoc, value))
                {
                    // Changing is raised while the field still holds the old value, and Changed
                    // only after the assignment, so a listener to the first sees the previous
                    // IdDoc and a listener to the second sees the new one; swapping these lines
                    // would break that.
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }


        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get => mIdRiga; set
            {
                if (!EqualityComparer<int>.Default.Equals(mIdRiga, value))
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }


        [DataMember, Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga
        {
            get => mTipoRiga; set
            {
                // Enum values compare by their underlying value, so assigning the same
                // TipoRigaDocumento member again raises nothing.
                if (!EqualityComparer<Pellarex.Enum.TipoRigaDocumento>.Default.Equals(mTipoRiga, value))
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }


        [DataMember, Column(Name = "NrRiga")]
        public int NrRiga
        {
            get => mNrRiga; set
            {
                if (!EqualityComparer<int>.Default.Equals(mNrRiga, value))
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }


        /// <summary>
        /// The column is CodArt while the property and its notifications use Articolo, so code
        /// working by column name and code listening for property changes name this value
        /// differently.
        /// </summary>
        [DataMember, Column(Name = "CodArt")]
        public string Articolo
        {
            get => mArticolo; set
            {
                // The default string comparer is ordinal and case-sensitive: changing "abc" to
                // "ABC" raises both events, null to null raises nothing, and null to an empty
                // string counts as a change.
                if (!EqualityComparer<string>.Default.Equals(mArticolo, value))
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }


        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get => mDescrizione; set
            {
                if (!EqualityComparer<string>.Default.Equals(mDescrizione, value))
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }



        /// <summary>
        /// Mapped to CodDep1, and Causale below to CodCausale1; the property names carry no suffix.
        /// </summary>
        [DataMember, Column(Name = "CodDep1")]
        public string Deposito
        {
            get => mDeposito; set
            {
                if (!EqualityComparer<string>.Default.Equals(mDeposito, value))
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }


        [DataMember, Column(Name = "CodCausale1")]
        public string Causale
        {
            get => mCausale; set
            {
                if (!EqualityComparer<string>.Default.Equals(mCausale, value))
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }


        [DataMember, Column(Name = "CodUnMis")]
        public string CodUnMis
        {
            get => mCodUnMis; set
            {
                if (!EqualityComparer<string>.Default.Equals(mCodUnMis, value))
                {
                    RaiseNotifyPropertyChanging("CodUnMis");
                    mCodUnMis = value;
                    RaiseNotifyPropertyChanged("CodUnMis");
                }
            }
        }


        [DataMember, Column(Name = "Qta")]
        public decimal Qta
        {
            get => mQta; set
            {
                // Decimal equality ignores scale, so with Qta holding 1.0, an assignment of 1.00
                // is treated as equal: no event fires and the stored value keeps its scale of one
                // digit.
                if (!EqualityComparer<decimal>.Default.Equals(mQta, value))
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }


        [DataMember, Column(Name = "AddebitaArticolo")]
        public bool AddebitaArticolo
        {
            get => mAddebitaArticolo; set
            {
                if (!EqualityComparer<bool>.Default.Equals(mAddebitaArticolo, value))
                {
                    RaiseNotifyPropertyChanging("AddebitaArticolo");
                    mAddebitaArticolo = value;
                    RaiseNotifyPropertyChanged("AddebitaArticolo");
                }
            }
        }


        /// <summary>
        /// ColloFiglio and ColloPadre map to the short columns ColloF and ColloP; both are plain
        /// strings and nothing here checks that they refer to each other.
        /// </summary>
        [DataMember, Column(Name = "ColloF")]
        public string ColloFiglio
        {
            get => mColloFiglio; set
            {
                if (!EqualityComparer<string>.Default.Equals(mColloFiglio, value))
                {
                    RaiseNotifyPropertyChanging("ColloFiglio");
                    mColloFiglio = value;
                    RaiseNotifyPropertyChanged("ColloFiglio");
                }
            }
        }


        [DataMember, Column(Name = "ColloP")]
        public string ColloPadre
        {
            get => mColloPadre; set
            {
                if (!EqualityComparer<string>.Default.Equals(mColloPadre, value))
                {
                    RaiseNotifyPropertyChanging("ColloPadre");
                    mColloPadre = value;
                    RaiseNotifyPropertyChanged("ColloPadre");
                }
            }
        }

        [DataMember, Column(Name = "NumeroDocumentoPacking")]
        public string NumeroDocumentoPacking
        {
            get => mNumeroDocumentoPacking; set
            {
                if (!EqualityComparer<string>.Default.Equals(mNumeroDocumentoPacking, value))
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoPacking");
                    mNumeroDocumentoPacking = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoPacking");
                }
            }
        }


        [DataMember, Column(Name = "DataRegistrazionePacking")]
        public DateTime DataRegistrazionePacking
        {
            get => mDataRegistrazionePacking; set
            {
                // DateTime equality compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal, raises nothing and leaves the old Kind in place.
                if (!EqualityComparer<DateTime>.Default.Equals(mDataRegistrazionePacking, value))
                {
                    RaiseNotifyPropertyChanging("DataRegistrazionePacking");
                    mDataRegistrazionePacking = value;
                    RaiseNotifyPropertyChanged("DataRegistrazionePacking");
                }
            }
        }


        [DataMember, Column(Name = "CodClasse")]
        public string CodClasse
        {
            get => mCodClasse; set
            {
                if (!EqualityComparer<string>.Default.Equals(mCodClasse, value))
                {
                    RaiseNotifyPropertyChanging("CodClasse");
                    mCodClasse = value;
                    RaiseNotifyPropertyChanged("CodClasse");
                }
            }
        }
        
    }
}
