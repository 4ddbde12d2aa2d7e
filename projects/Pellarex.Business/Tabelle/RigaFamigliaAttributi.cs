/*
 * Defines one attribute row of an attribute family: the parent family code, row identifiers,
 * category, description, data type, three flags and a view name. Each value sits in a private
 * field behind a column-mapped property. Its setter skips equal values and otherwise raises a
 * changing notification, assigns, then raises a changed notification. The class has no validation
 * of its own; FamigliaAttributiEntity checks these rows for duplicate categories and per-type
 * limits.
 */
using Pellarex.EstroAF;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaFamigliaAttributi : AbstractUpdatableEntity
    {
        #region Member

        /// <summary>
        /// Backing fields, changed only through the setters below so that every change is
        /// announced.
        /// </summary>
        string mFamigliaAttributo;
        int mIdRiga;
        int mNrRiga;
        string mCategoriaAttributo;
        string mDescrizione;
        Pellarex.Enum.TipoDatoAttributo mTipoDato;
        bool mTabellato;
        bool mObbligatorio;
        bool mNonCancellabile;
        string mViewName;

        #endregion

        #region Colonne del Database

        /// <summary>
        /// Maps to CodFamigliaAttributo, the same column the parent FamigliaAttributiEntity uses
        /// for its code, while notifications use the property name FamigliaAttributo.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFamigliaAttributo")]
        public String FamigliaAttributo
        {
            get
            {
                return this.mFamigliaAttributo;
            }
            set
            {
                // string != compares contents, so assigning an equal string raises no events.
                if (this.mFamigliaAttributo != value)
                {
                    RaiseNotifyPropertyChanging("FamigliaAttributo");
                    this.mFamigliaAttributo = value;
                    RaiseNotifyPropertyChanged("FamigliaAttributo");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are separate mapped integers; nothing here keeps them in step or
        /// unique.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (this.mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if (this.mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// Maps to CodCategoriaAttributo; the parent's validation requires this value to be unique
        /// across the family's rows.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoriaAttributo")]
        public String CategoriaAttributo
        {
            get
            {
                return this.mCategoriaAttributo;
            }
            set
            {
                if (this.mCategoriaAttributo != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaAttributo");
                    this.mCategoriaAttributo = value;
                    RaiseNotifyPropertyChanged("CategoriaAttributo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// The parent counts rows by this value to enforce its caps, for example at most 5 Date
        /// rows, and at most 5 Decimal and Percent rows combined.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDato")]
        public Pellarex.Enum.TipoDatoAttributo TipoDato
        {
            get
            {
                return this.mTipoDato;
            }
            set
            {
                if (this.mTipoDato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDato");
                    this.mTipoDato = value;
                    RaiseNotifyPropertyChanged("TipoDato");
                }
            }
        }

        /// <summary>
        /// Tabellato, Obbligatorio and NonCancellabile are plain stored flags; the family's
        /// validation reads none of them.
        /// </summary>
        [DataMember]
        [Column(Name = "Tabellato")]
        public bool Tabellato
        {
            get
            {
                return this.mTabellato;
            }
            set
            {
                if (this.mTabellato != value)
                {
                    RaiseNotifyPropertyChanging("Tabellato");
                    this.mTabellato = value;
                    RaiseNotifyPropertyChanged("Tabellato");
                }
            }
        }

        [DataMember]
        [Column(Name = "Obbligatorio")]
        public bool Obbligatorio
        {
            get
            {
                return this.mObbligatorio;
            }
            set
            {
                if (this.mObbligatorio != value)
                {
                    RaiseNotifyPropertyChanging("Obbligatorio");
                    this.mObbligatorio = value;
                    RaiseNotifyPropertyChanged("Obbligatorio");
                }
            }
        }

        /// <summary>
        /// Only a stored, serialized flag; this class does not act on it.
        /// </summary>
        [DataMember]
        [Column(Name = "NonCancellabile")]
        public bool NonCancellabile
        {
            get
            {
                return this.mNonCancellabile;
            }
            set
            {
                if (this.mNonCancellabile != value)
                {
                    RaiseNotifyPropertyChanging("NonCancellabile");
                    this.mNonCancellabile = value;
                    RaiseNotifyPropertyChanged("NonCancellabile");
                }
            }
        }

        /// <summary>
        /// Plain string column: null and the empty string count as different values, so switching
        /// between them raises both events.
        /// </summary>
        [DataMember]
        [Column(Name = "ViewName")]
        public string ViewName
        {
            get
            {
                return this.mViewName;
            }
            set
            {
                if (this.mViewName != value)
                {
                    RaiseNotifyPropertyChanging("ViewName");
                    this.mViewName = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }
        #endregion
    }
}
