/*
 * Stores one row of a security-class table: class and row ids, a group code and four boolean flags
 * named for insert, modify, delete and view. Each property is serialized under a short member
 * name, CS1 through CS7, instead of its own name, and mapped to a column. Every setter follows the
 * same sequence of compare, raise changing, assign, raise changed.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaClassiSicurezza : AbstractUpdatableEntity
    {
        #region Attributi

        /// <summary>
        /// These backing fields are written only by the setters below, so writing them directly
        /// would skip the change notifications.
        /// </summary>
        private int mIdClasse;
        private int mIdRiga;
        private string mGruppo;
        private bool mInserimento;
        private bool mModifica;
        private bool mCancellazione;
        private bool mVisualizzazione;

        #endregion

        #region Proprietà

        /// <summary>
        /// CS1, not IdClasse, is the serialized member name, so renaming the property leaves the
        /// serialized form unchanged while changing CS1 alters it.
        /// </summary>
        [DataMember(Name = "CS1")]
        [Column(Name = "IDClasse")]
        [NoTemplate]
        public int IdClasse
        {
            get
            {
                return mIdClasse;
            }
            set
            {
                // When the value differs, changing fires while mIdClasse still holds the old value
                // and changed fires once it holds the new one.
                if (mIdClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdClasse));
                    mIdClasse = value;
                    RaiseNotifyPropertyChanged(nameof(IdClasse));
                }
            }
        }

        [DataMember(Name = "CS2")]
        [Column(Name = "IDRiga")]
        [NoTemplate]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        /// <summary>
        /// The property is Gruppo but its column is CodGroup, so anything working by column name
        /// must use CodGroup.
        /// </summary>
        [DataMember(Name = "CS3")]
        [Column(Name = "CodGroup")]
        [NoTemplate]
        public string Gruppo
        {
            get
            {
                return mGruppo;
            }
            set
            {
                // String != compares contents, not references, so an equal string from another
                // instance raises no events, and null replacing null raises none either.
                if (mGruppo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Gruppo));
                    mGruppo = value;
                    RaiseNotifyPropertyChanged(nameof(Gruppo));
                }
            }
        }

        /// <summary>
        /// The column name comes from nameof here, so renaming Inserimento also renames the mapped
        /// column, unlike the literal names on the first three properties.
        /// </summary>
        [DataMember(Name = "CS4")]
        [Column(Name = nameof(Inserimento))]
        [NoTemplate]
        public bool Inserimento
        {
            get
            {
                return mInserimento;
            }
            set
            {
                if (mInserimento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Inserimento));
                    mInserimento = value;
                    RaiseNotifyPropertyChanged(nameof(Inserimento));
                }
            }
        }

        [DataMember(Name = "CS5")]
        [Column(Name = nameof(Modifica))]
        [NoTemplate]
        public bool Modifica
        {
            get
            {
                return mModifica;
            }
            set
            {
                if (mModifica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Modifica));
                    mModifica = value;
                    RaiseNotifyPropertyChanged(nameof(Modifica));
                }
            }
        }

        /// <summary>
        /// The bool fields start as false, so a newly created row has all four flags off until they
        /// are set.
        /// </summary>
        [DataMember(Name = "CS6")]
        [Column(Name = nameof(Cancellazione))]
        [NoTemplate]
        public bool Cancellazione
        {
            get
            {
                return mCancellazione;
            }
            set
            {
                if (mCancellazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Cancellazione));
                    mCancellazione = value;
                    RaiseNotifyPropertyChanged(nameof(Cancellazione));
                }
            }
        }

        [DataMember(Name = "CS7")]
        [Column(Name = nameof(Visualizzazione))]
        [NoTemplate]
        public bool Visualizzazione
        {
            get
            {
                return mVisualizzazione;
            }
            set
            {
                if (mVisualizzazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Visualizzazione));
                    mVisualizzazione = value;
                    RaiseNotifyPropertyChanged(nameof(Visualizzazione));
                }
            }
        }
        #endregion
    }
}
