/*
 * Holds one record of article code, description, lot, serial number, quantity and year as an
 * updatable entity, with every property marked for data-contract serialization and tagged with a
 * column name. Setters backed by private fields raise a changing notification, store the value,
 * then raise a changed notification, and only when the new value differs; the remaining properties
 * are auto-properties that raise nothing.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    public class ArticoloInserito : AbstractUpdatableEntity
    {
        #region Constructors

        public ArticoloInserito()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// The column name here is CodArt, not the property name, while the notification strings
        /// repeat the property name and must be kept in step if it is renamed.
        /// </summary>
        [DataMember()]
        [Column("CodArt")]
        public String Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                // String != compares contents, so assigning an equal string from another instance,
                // or null over null, raises no notification.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember()]
        [Column("Descrizione")]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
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

        [DataMember()]
        [Column("Lotto")]
        public String Lotto
        {
            get
            {
                return mLotto;
            }
            set
            {
                if (mLotto != value)
                {
                    RaiseNotifyPropertyChanging("Lotto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("Lotto");
                }
            }
        }

        /// <summary>
        /// Auto-property: unlike Lotto, changing this id raises no notifications.
        /// </summary>
        [DataMember()]
        [Column("IdLotto")]
        public int IdLotto { get; set; }

        [DataMember()]
        [Column("Matricola")]
        public String Matricola
        {
            get
            {
                return mMatricola;
            }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }

        [DataMember()]
        [Column("IdMatricola")]
        public int IdMatricola { get; set; }

        [DataMember()]
        [Column("MatricolaEsterna")]
        public String MatricolaEsterna { get; set; }

        [DataMember()]
        [Column("Quantita")]
        public Decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                // Decimal != compares numeric value, so setting 1.00 when 1.0 is stored counts as
                // equal: nothing is raised and the stored 1.0 keeps its scale.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        [DataMember()]
        [Column("Anno")]
        public int Anno { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Backing fields for the notifying properties.
        /// </summary>
        private String mArticolo;
        private String mDescrizione;
        private String mLotto;
        private String mMatricola;
        private decimal mQuantita;

        #endregion
    }
}
