/*
 * Carries the input of a modal that adds articles to an inventory: a notifying list of new rows,
 * the deposit, calculation date and valuation type, and a TempTable1N with its master and slave
 * table names. Validation runs a duplicate check over the rows. The check reports each row whose
 * Articolo value is shared with another row.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiungiArticoliInventarioEntity : AbstractModalEntity
    {
        #region RigheArticoliNuovi

        /// <summary>
        /// Starts null and is read directly by the duplicate check, so a list must be assigned
        /// before validation. Enumerable.Cast on a null source throws.
        /// </summary>
        private ObservableList<RigaAggiungiArticoliInventario> mRigheArticoliNuovi = default(ObservableList<RigaAggiungiArticoliInventario>);

        [DataMember]
        public ObservableList<RigaAggiungiArticoliInventario> RigheArticoliNuovi
        {
            get { return mRigheArticoliNuovi; }
            set
            {
                // Notifications fire only when a different value is assigned. Changes inside the
                // same list raise nothing through this setter.
                if (mRigheArticoliNuovi != value)
                {
                    RaiseNotifyPropertyChanging("RigheArticoliNuovi");
                    mRigheArticoliNuovi = value;
                    RaiseNotifyPropertyChanged("RigheArticoliNuovi");
                }
            }
        }
        #endregion

        #region Deposito

        [DataMember]
        public System.String Deposito
        {
            get;
            set;
        }

        #endregion
        #region DataCalcolo

        [DataMember]
        public System.DateTime DataCalcolo
        {
            get;
            set;
        }

        #endregion
        #region TipoValorizzazione

        [DataMember]
        public System.Int32 TipoValorizzazione
        {
            get;
            set;
        }

        #endregion

        #region RigheArticoliTabella

        [DataMember]
        public TempTable1N RigheArticoliTabella
        {
            get;
            set;
        }

        [DataMember]
        public System.String RigheArticoliTabella_Master_TableName
        {
            get;
            set;
        }

        [DataMember]
        public System.String RigheArticoliTabella_Slave_TableName
        {
            get;
            set;
        }
        #endregion
        #region Property

        protected override void OnIsValid(MessageList messageList)
        {
            // The filter accepts every row, so all rows are compared on the Articolo field.
            CheckDuplicatedValueRule<IFieldAccessor>(
                "Articolo",
                (a) => true,
                messageList);
        }


        #endregion
        #region CheckDuplicatedValueRule

        /// <summary>
        /// Groups the rows by the named field, read through IFieldAccessor.Properties, and keeps
        /// the keys seen more than once. It then joins the rows back to those keys, so every member
        /// of a duplicated group yields its own error. Example: rows A, B, A, A give three errors
        /// for A and none for B. The message always shows Articolo, whatever property is grouped.
        /// </summary>
        private void CheckDuplicatedValueRule<T>(string property, Predicate<T> filter, MessageList messageList) where T : IFieldAccessor
        {
            var righe = mRigheArticoliNuovi.Cast<RigaAggiungiArticoliInventario>();
            var duplicatedList = righe.Join((from r in righe.Cast<IFieldAccessor>()
                                                         .Where(b => filter((T)b))
                                                         .GroupBy(t => t.Properties[property])
                                             where r.Count() > 1
                                             select new { Property = r.Key }),
                                            r => ((IFieldAccessor)r).Properties[property],
                                            o => o.Property,
                                            (r, o) => r);

            if (duplicatedList.ToList().Count > 0)
            {
                foreach (var item in duplicatedList.ToList())
                {
                    messageList.Add(new MessageItem("L'articolo {0} è duplicato", -1, MessageType.Error, item.Articolo));
                }
            }
        }


        #endregion

    }
}
