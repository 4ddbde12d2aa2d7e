/*
 * Holds one order state record: a description, a numeric state id, an order type and a flag. Every
 * setter compares the incoming value with its field and, only when they differ, raises a changing
 * notification, stores the value and raises a changed notification, so handlers of the first see
 * the old value and handlers of the second the new one. The DataContract namespace is shared with
 * the other lookup records and must match on both sides of a service exchange.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
    /// <summary>
    /// Order state lookup record. The state id and order type are both Int16.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoOrdineEntity:AbstractCardEntity
        {
            #region Proprietá di StatoOrdineEntity

            #region Descrizione
            /// <summary>
            /// Null on a new record; nothing in this class checks it for blank text.
            /// </summary>
            private string mDescrizione;

            [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
            public string Descrizione
            {
                get { return mDescrizione; }
                set
                {
                    if (mDescrizione != value)
                    {
                        this.RaiseNotifyPropertyChanging("Descrizione");
                        mDescrizione = value;
                        this.RaiseNotifyPropertyChanged("Descrizione");
                    }
                }
            }
            #endregion

            #region StatoOrdine
            /// <summary>
            /// Int16 field, so only -32768 to 32767 fit, and a new record holds 0.
            /// </summary>
            private Int16 mStatoOrdine;
            /// <summary>
            /// Property and column names differ: StatoOrdine is stored in IdStato.
            /// </summary>
            [DataMember, Column(Name = "IdStato")]
            public Int16 StatoOrdine
            {
                get { return mStatoOrdine; }
                set
                {
                    // Compared numerically, so setting 5 when 5 is stored raises no notification.
                    if (mStatoOrdine != value)
                    {
                        this.RaiseNotifyPropertyChanging("StatoOrdine");
                        mStatoOrdine = value;
                        // This string must match the property name, or listeners keyed on
                        // StatoOrdine miss the change.
                        this.RaiseNotifyPropertyChanged("StatoOrdine");
                    }
                }
            }
            #endregion

            #region TipoOrdine
            /// <summary>
            /// Also Int16 and 0 on a new record; here property and column share the name
            /// TipoOrdine.
            /// </summary>
            private Int16 mTipoOrdine;
            [DataMember, Column(Name = "TipoOrdine")]
            public Int16 TipoOrdine
            {
                get { return mTipoOrdine; }
                set
                {
                    if (mTipoOrdine != value)
                    {
                        this.RaiseNotifyPropertyChanging("TipoOrdine");
                        mTipoOrdine = value;
                        this.RaiseNotifyPropertyChanged("TipoOrdine");
                    }
                }
            }
            #endregion

            #region GestitoSOL
            private bool mGestitoSOL;
            /// <summary>
            /// Also marked NoTemplate. It starts false on new records.
            /// </summary>
            [DataMember, Column(Name="GestitoSOL"),NoTemplate]
            public bool GestitoSOL
            {
                get { return mGestitoSOL; }
                set
                {
                    // Only a flip between false and true raises the two notifications.
                    if (mGestitoSOL != value)
                    {
                        this.RaiseNotifyPropertyChanging("GestitoSOL");
                        mGestitoSOL = value;
                        this.RaiseNotifyPropertyChanged("GestitoSOL");
                    }
                }
            }
            #endregion

            #endregion


            #region Convalidazione dati

            /// <summary>
            /// Empty override: this record adds no messages of its own during validation, whatever
            /// Descrizione holds.
            /// </summary>
            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                
            }
            #endregion
        }
}
