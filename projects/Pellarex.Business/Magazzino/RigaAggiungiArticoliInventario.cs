/*
 * Defines one row of the article list edited by AggiungiArticoliInventarioEntity: article code,
 * description and a numeric column id. Each setter raises changing and changed notifications
 * around the assignment, and only when the new value differs from the stored one.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAggiungiArticoliInventario : AbstractUpdatableEntity
    {
        #region ctor

        public RigaAggiungiArticoliInventario()
            : base()
        {
        }


        #endregion
        #region Articolo

        private System.String mArticolo = default(System.String);

        /// <summary>
        /// The parent's duplicate check reads the field named Articolo and prints this value in
        /// each error. Two rows with equal codes are both reported.
        /// </summary>
        [DataMember]
        [Column(Name = "Articolo")]
        public System.String Articolo
        {
            get { return mArticolo; }
            set
            {
                // String != compares by value, so assigning an equal string from another instance
                // raises no notification.
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        #endregion
        #region Descrizione

        private System.String mDescrizione = default(System.String);

        [DataMember]
        [Column(Name = "Descrizione")]
        public System.String Descrizione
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

        #endregion

        #region IdColumn

        private System.Int32 mIdColumn = default(System.Int32);

        [DataMember]
        [Column(Name="IdColumn")]
        public System.Int32 IdColumn
        {
            get { return mIdColumn; }
            set
            {
                if (mIdColumn != value)
                {
                    RaiseNotifyPropertyChanging("IdColumn");
                    mIdColumn = value;
                    RaiseNotifyPropertyChanged("IdColumn");
                }
            }
        }
        #endregion

    }
}
