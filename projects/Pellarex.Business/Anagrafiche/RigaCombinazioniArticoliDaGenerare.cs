/*
 * Represents one row in a list of article combinations to generate as a sealed serializable
 * entity. Each row holds a selection flag, the article code, a row id, five integer variant ids
 * and five variant strings. Every setter leaves the object untouched when the value is equal.
 * Otherwise it raises the changing notification, stores the value and raises the changed
 * notification. No property reads or updates another.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaCombinazioniArticoliDaGenerare : AbstractUpdatableEntity
    {

        /// <summary>
        /// The selection flag is a DataMember with a Column name like the data fields, so it is
        /// serialized together with the row. It starts as false.
        /// </summary>
        private bool mIsSelected;
        [DataMember]
        [Column(Name = "IsSelected")]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Compared case-sensitively, so a code differing only in letter case is treated as a new
        /// value.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// Defaults to 0. The class does not enforce uniqueness across rows; any int, including a
        /// duplicate, is stored.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The five id properties are independent of the five VarianteN strings. Setting
        /// IdVariante1 to 7 leaves Variante1 unchanged, so matching an id with its string is up to
        /// the caller.
        /// </summary>
        private int mIdVariante1;
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get { return mIdVariante1; }
            set
            {
                // An int compares by value. Assigning 0 to a new row matches the default and
                // raises no notification.
                if (mIdVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        /// <summary>
        /// Same pattern as IdVariante1, with its own column and property name in the notifications.
        /// </summary>
        private int mIdVariante2;
        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get { return mIdVariante2; }
            set
            {
                if (mIdVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value;
                    RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        private int mIdVariante3;
        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get { return mIdVariante3; }
            set
            {
                if (mIdVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value;
                    RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        private int mIdVariante4;
        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get { return mIdVariante4; }
            set
            {
                if (mIdVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value;
                    RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        private int mIdVariante5;
        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get { return mIdVariante5; }
            set
            {
                if (mIdVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// A new row starts with null here. Assigning null again raises nothing, while assigning
        /// any string raises both notifications.
        /// </summary>
        private string mVariante1;
        [DataMember]
        [Column(Name = "Variante1")]
        public string Variante1
        {
            get { return mVariante1; }
            set
            {
                // Equality is ordinal and case-sensitive. "Rosso" and "rosso" count as different
                // values.
                if (mVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("Variante1");
                    mVariante1 = value;
                    RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        private string mVariante2;
        [DataMember]
        [Column(Name = "Variante2")]
        public string Variante2
        {
            get { return mVariante2; }
            set
            {
                if (mVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("Variante2");
                    mVariante2 = value;
                    RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        private string mVariante3;
        [DataMember]
        [Column(Name = "Variante3")]
        public string Variante3
        {
            get { return mVariante3; }
            set
            {
                if (mVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("Variante3");
                    mVariante3 = value;
                    RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        private string mVariante4;
        [DataMember]
        [Column(Name = "Variante4")]
        public string Variante4
        {
            get { return mVariante4; }
            set
            {
                if (mVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("Variante4");
                    mVariante4 = value;
                    RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        /// <summary>
        /// The last of the five variant slots. The row has no sixth slot and no collection view
        /// over the five.
        /// </summary>
        private string mVariante5;
        [DataMember]
        [Column(Name = "Variante5")]
        public string Variante5
        {
            get { return mVariante5; }
            set
            {
                if (mVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("Variante5");
                    mVariante5 = value;
                    RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }
    }
}
