/*
 * Holds one barcode row of an item: the item code, a row id, the barcode text and five slots that
 * each pair a numeric variant id with a variant text. It is a sealed, updatable data-contract
 * entity whose properties map to database columns through Column attributes. Every setter compares
 * the new value with the stored one and, only on a change, raises Changing, writes the field and
 * then raises Changed. The row has no logic of its own: it carries data between storage,
 * serialization and bound views.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaBarCodeVarianti : AbstractUpdatableEntity
    {
        #region Dichiarazioni Private

        /// <summary>
        /// Backing field for Articolo, which is stored in the CodArt column.
        /// </summary>
        private string mArticolo;
        /// <summary>
        /// Row id, kept in the IdRiga column under the same name.
        /// </summary>
        private int mIdRiga;
        /// <summary>
        /// The five numeric ids and the five texts below form parallel slots: IdVarianteN goes with
        /// VarianteN for N from 1 to 5.
        /// </summary>
        private int mIdVariante1;
        private int mIdVariante2;
        private int mIdVariante3;
        private int mIdVariante4;
        private int mIdVariante5;
        /// <summary>
        /// Backing field for BarCode, stored in the TextCode column.
        /// </summary>
        private string mBarCode;
        private string mVariante1;
        private string mVariante2;
        private string mVariante3;
        private string mVariante4;
        private string mVariante5;

        #endregion

        #region Proprietà

        /// <summary>
        /// The property name differs from its column, CodArt, so a query on the table must use the
        /// column name.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }
            set
            {
                // String comparison here is by value, so assigning an equal string raises no
                // notification.
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// An int defaults to 0, so a row not yet loaded or saved has IdRiga 0.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                // An unchanged id raises neither event, so listeners see only real edits.
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Slot 1 of the five numeric variant ids; it is read and written independently of
        /// Variante1.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get
            {
                return this.mIdVariante1;
            }
            set
            {
                if (this.mIdVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante1");
                    this.mIdVariante1 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        /// <summary>
        /// Slot 2: same pattern as slot 1, with its own field and column.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get
            {
                return this.mIdVariante2;
            }
            set
            {
                if (this.mIdVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante2");
                    this.mIdVariante2 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        /// <summary>
        /// Slot 3 of the numeric ids, mapped to column IdVariante3.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get
            {
                return this.mIdVariante3;
            }
            set
            {
                if (this.mIdVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante3");
                    this.mIdVariante3 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        /// <summary>
        /// Slot 4 of the numeric ids, mapped to column IdVariante4.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get
            {
                return this.mIdVariante4;
            }
            set
            {
                if (this.mIdVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante4");
                    this.mIdVariante4 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        /// <summary>
        /// Slot 5, the last numeric id; an unset slot stays 0.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get
            {
                return this.mIdVariante5;
            }
            set
            {
                if (this.mIdVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante5");
                    this.mIdVariante5 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// Exposed as BarCode but read from and written to the TextCode column.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "TextCode")]
        public string BarCode
        {
            get
            {
                return this.mBarCode;
            }
            set
            {
                // Changing fires before the write, so a handler still sees the old barcode;
                // Changed fires after it.
                if (this.mBarCode != value)
                {
                    this.RaiseNotifyPropertyChanging("BarCode");
                    this.mBarCode = value;
                    this.RaiseNotifyPropertyChanged("BarCode");
                }
            }
        }

        /// <summary>
        /// Text of variant slot 1, paired with IdVariante1; nothing here keeps the two consistent.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Variante1")]
        public string Variante1
        {
            get
            {
                return this.mVariante1;
            }
            set
            {
                if (this.mVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Variante1");
                    this.mVariante1 = value;
                    this.RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        /// <summary>
        /// Text of variant slot 2, paired with IdVariante2.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Variante2")]
        public string Variante2
        {
            get
            {
                return this.mVariante2;
            }
            set
            {
                if (this.mVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Variante2");
                    this.mVariante2 = value;
                    this.RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        /// <summary>
        /// Text of variant slot 3, paired with IdVariante3.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Variante3")]
        public string Variante3
        {
            get
            {
                return this.mVariante3;
            }
            set
            {
                if (this.mVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Variante3");
                    this.mVariante3 = value;
                    this.RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        /// <summary>
        /// Text of variant slot 4, paired with IdVariante4.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Variante4")]
        public string Variante4
        {
            get
            {
                return this.mVariante4;
            }
            set
            {
                if (this.mVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("Variante4");
                    this.mVariante4 = value;
                    this.RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        /// <summary>
        /// Text of variant slot 5, paired with IdVariante5; an unset text stays null.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "Variante5")]
        public string Variante5
        {
            get
            {
                return this.mVariante5;
            }
            set
            {
                if (this.mVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("Variante5");
                    this.mVariante5 = value;
                    this.RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }

        #endregion
    }
}
