/*
 * Holds one row of table data as a data-contract entity: identifiers IdNIDati, IdRiga, NrRiga and
 * IdNITabellaRiga, ten independent decimal amounts Importo1 to Importo10, a description, and the
 * two amounts Totale and Differenza. Each property writes through a guard that compares the new
 * value with the stored one and, only on a difference, calls the base class's changing
 * notification, assigns, and calls the changed notification, passing the property name. Totale and
 * Differenza are stored as assigned; nothing in the class sums the ten amounts or subtracts
 * anything, so callers must keep them consistent.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Entity
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaNotaIntegrativaDatiEntity : AbstractUpdatableEntity
    {
        #region Costruttore
        /// <summary>
        /// The constructor body is empty, so every field holds its type default: 0 for ints and
        /// decimals, null for Descrizione. DataContractSerializer does not run constructors when it
        /// deserializes, so any setup added here would not run for deserialized rows.
        /// </summary>
        public RigaNotaIntegrativaDatiEntity()
        {

        }
        #endregion msc

        #region Pubbliche

        /// <summary>
        /// The column and the property share the name IdNIDati, and the notifications use that same
        /// string.
        /// </summary>
        private int mIdNIDati;
        [ColumnAttribute(Name = "IdNIDati")]
        [DataMemberAttribute()]
        public int IdNIDati
        {
            get { return this.mIdNIDati; }
            set
            {
                // Reassigning the stored value is a no-op, so re-setting 0 on a fresh row raises
                // neither notification.
                if ((mIdNIDati != value))
                {
                    // The this. qualifier changes nothing; the order is the one used by every
                    // setter here: changing before the write, changed after.
                    this.RaiseNotifyPropertyChanging("IdNIDati");
                    this.mIdNIDati = value;
                    this.RaiseNotifyPropertyChanged("IdNIDati");
                }
            }
        }

        private int mIdRiga;
        [ColumnAttribute(Name = "IdRiga")]
        [DataMemberAttribute()]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if ((mIdRiga != value))
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [ColumnAttribute(Name = "NrRiga")]
        [DataMemberAttribute()]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if ((mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// IdNITabellaRiga is stored as a plain int; nothing in this class checks that it refers to
        /// an existing row.
        /// </summary>
        private int mIdNITabellaRiga;
        [ColumnAttribute(Name = "IdNITabellaRiga")]
        [DataMemberAttribute()]
        public int IdNITabellaRiga
        {
            get { return mIdNITabellaRiga; }
            set
            {
                if ((mIdNITabellaRiga != value))
                {
                    RaiseNotifyPropertyChanging("IdNITabellaRiga");
                    mIdNITabellaRiga = value;
                    RaiseNotifyPropertyChanged("IdNITabellaRiga");
                }
            }
        }
        /// <summary>
        /// Importo1 to Importo10 are separate fields with no indexer or collection over them. Code
        /// that walks them by number must name each property, and each raises only its own
        /// notification.
        /// </summary>
        private decimal mImporto1;
        [ColumnAttribute(Name = "Importo1")]
        [DataMemberAttribute()]
        public decimal Importo1
        {
            get { return mImporto1; }
            set
            {
                // Decimal equality ignores scale: with 5.0 stored, assigning 5.00 raises nothing
                // and the field keeps 5.0.
                if ((mImporto1 != value))
                {
                    RaiseNotifyPropertyChanging("Importo1");
                    mImporto1 = value;
                    RaiseNotifyPropertyChanged("Importo1");
                }
            }
        }
        private decimal mImporto2;
        [ColumnAttribute(Name = "Importo2")]
        [DataMemberAttribute()]
        public decimal Importo2
        {
            get { return mImporto2; }
            set
            {
                if ((mImporto2 != value))
                {
                    RaiseNotifyPropertyChanging("Importo2");
                    mImporto2 = value;
                    RaiseNotifyPropertyChanged("Importo2");
                }
            }
        }
        private decimal mImporto3;
        [ColumnAttribute(Name = "Importo3")]
        [DataMemberAttribute()]
        public decimal Importo3
        {
            get { return mImporto3; }
            set
            {
                if ((mImporto3 != value))
                {
                    RaiseNotifyPropertyChanging("Importo3");
                    mImporto3 = value;
                    RaiseNotifyPropertyChanged("Importo3");
                }
            }
        }
        private decimal mImporto4;
        [ColumnAttribute(Name = "Importo4")]
        [DataMemberAttribute()]
        public decimal Importo4
        {
            get { return mImporto4; }
            set
            {
                if ((mImporto4 != value))
                {
                    RaiseNotifyPropertyChanging("Importo4");
                    mImporto4 = value;
                    RaiseNotifyPropertyChanged("Importo4");
                }
            }
        }

        private decimal mImporto5;
        [ColumnAttribute(Name = "Importo5")]
        [DataMemberAttribute()]
        public decimal Importo5
        {
            get { return mImporto5; }
            set
            {
                if ((mImporto5 != value))
                {
                    RaiseNotifyPropertyChanging("Importo5");
                    mImporto5 = value;
                    RaiseNotifyPropertyChanged("Importo5");
                }
            }
        }


        private decimal mImporto6;
        [ColumnAttribute(Name = "Importo6")]
        [DataMemberAttribute()]
        public decimal Importo6
        {
            get { return mImporto6; }
            set
            {
                if ((mImporto6 != value))
                {
                    RaiseNotifyPropertyChanging("Importo6");
                    mImporto6 = value;
                    RaiseNotifyPropertyChanged("Importo6");
                }
            }
        }

        private decimal mImporto7;
        [ColumnAttribute(Name = "Importo7")]
        [DataMemberAttribute()]
        public decimal Importo7
        {
            get { return mImporto7; }
            set
            {
                if ((mImporto7 != value))
                {
                    RaiseNotifyPropertyChanging("Importo7");
                    mImporto7 = value;
                    RaiseNotifyPropertyChanged("Importo7");
                }
            }
        }

        private decimal mImporto8;
        [ColumnAttribute(Name = "Importo8")]
        [DataMemberAttribute()]
        public decimal Importo8
        {
            get { return mImporto8; }
            set
            {
                if ((mImporto8 != value))
                {
                    RaiseNotifyPropertyChanging("Importo8");
                    mImporto8 = value;
                    RaiseNotifyPropertyChanged("Importo8");
                }
            }
        }

        private decimal mImporto9;
        [ColumnAttribute(Name = "Importo9")]
        [DataMemberAttribute()]
        public decimal Importo9
        {
            get { return mImporto9; }
            set
            {
                if ((mImporto9 != value))
                {
                    RaiseNotifyPropertyChanging("Importo9");
                    mImporto9 = value;
                    RaiseNotifyPropertyChanged("Importo9");
                }
            }
        }

        private decimal mImporto10;
        [ColumnAttribute(Name = "Importo10")]
        [DataMemberAttribute()]
        public decimal Importo10
        {
            get { return mImporto10; }
            set
            {
                if ((mImporto10 != value))
                {
                    RaiseNotifyPropertyChanging("Importo10");
                    mImporto10 = value;
                    RaiseNotifyPropertyChanged("Importo10");
                }
            }
        }


        /// <summary>
        /// String != compares contents, so an equal text raises nothing, but a change from null to
        /// "" raises both notifications.
        /// </summary>
        private string mDescrizione;
        [ColumnAttribute(Name = "Descrizione")]
        [DataMemberAttribute()]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if ((mDescrizione != value))
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Totale is not recomputed when an Importo changes. For example, setting Importo1 from 0
        /// to 10 raises only "Importo1" and leaves Totale as it was.
        /// </summary>
        private decimal mTotale;
        [ColumnAttribute(Name = "Totale")]
        [DataMemberAttribute()]
        public decimal Totale
        {
            get { return mTotale; }
            set
            {
                if ((mTotale != value))
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }


        /// <summary>
        /// Differenza is stored independently like Totale. Assigning it notifies only under
        /// "Differenza" and is the only way its value changes.
        /// </summary>
        private decimal mDifferenza;
        [ColumnAttribute(Name = "Differenza")]
        [DataMemberAttribute()]
        public decimal Differenza
        {
            get { return mDifferenza; }
            set
            {
                if ((mDifferenza != value))
                {
                    RaiseNotifyPropertyChanging("Differenza");
                    mDifferenza = value;
                    RaiseNotifyPropertyChanged("Differenza");
                }
            }
        }

        #endregion  Fine Pubbliche  //////////////////////
    }
}
