/*
 * Describes one metadata entry linked to a document class: tag text, class id, metadata id, row id
 * and description. Each setter raises changing and changed notifications only when the value
 * differs. Every property has a DataMember attribute and a Column attribute named like the
 * property, except Description, which maps to Descrizione.
 */
using System.ComponentModel;
using System.Runtime.Serialization;


namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rappresenta un metadato associato ad una classe
    /// </summary>
    public class DMSMetadataEntity : AbstractParamEntity
    {
        /// <summary>
        /// Tag is text while mIDTag is a number; each is set on its own and nothing here keeps them
        /// consistent.
        /// </summary>
        private string mTag;
        private int mIDClasse;
        private int mIDTag;
        private int mIDRiga;
        private string mDescription;

        /// <summary>
        /// TAG del metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "Tag")]
        public string Tag
        {
            get => mTag;
            set
            {
                if (mTag != value)
                {
                    RaiseNotifyPropertyChanging("Tag");
                    mTag = value;
                    RaiseNotifyPropertyChanged("Tag");
                }
            }
        }

        /// <summary>
        /// ID della classe a cui è associato il metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "IDClasse")]
        public int IDClasse
        {
            get => mIDClasse;
            set
            {
                if (mIDClasse != value)
                {
                    RaiseNotifyPropertyChanging("IDClasse");
                    mIDClasse = value;
                    RaiseNotifyPropertyChanged("IDClasse");
                }
            }
        }

        /// <summary>
        /// ID Metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "IDTag")]
        public int IDTag
        {
            // Here the column is named IDTag, whereas DMSDocInfoMetadata maps its IDTag property
            // to an IDMetadato column.
            get => mIDTag;
            set
            {
                if (mIDTag != value)
                {
                    RaiseNotifyPropertyChanging("IDTag");
                    mIDTag = value;
                    RaiseNotifyPropertyChanged("IDTag");
                }
            }
        }

        /// <summary>
        /// ID Riga metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "IDRiga")]
        public int IDRiga
        {
            get => mIDRiga;
            set
            {
                if (mIDRiga != value)
                {
                    RaiseNotifyPropertyChanging("IDRiga");
                    mIDRiga = value;
                    RaiseNotifyPropertyChanged("IDRiga");
                }
            }
        }

        /// <summary>
        /// Descrizione del metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Description
        {
            // The one property whose column name, Descrizione, differs from its own name.
            get => mDescription;
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }
    }
}
