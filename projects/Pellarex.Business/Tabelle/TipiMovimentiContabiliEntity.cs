/*
 * Describes a record with an Int16 identifier, a description and two flags as a card entity
 * serialized through DataMember properties. Every setter compares the incoming value with its
 * backing field. Only on a difference does it raise changing, write, then raise changed, so
 * handlers see the old value first and the new value after. The validation override adds one
 * message when the description is blank.
 */
using System;
using System.Runtime.Serialization;

using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
        [DataContract(Namespace = "http://www.pellarex.it/entity")]
        public class TipiMovimentiContabiliEntity:AbstractCardEntity
        {
            #region Proprietá di TipiMovimentiContabiliEntity

            #region TipoMovimento
            /// <summary>
            /// Int16 column named IdTipoMovimento. A fresh instance holds 0, so assigning 0 raises
            /// no notification, while assigning 3 raises both.
            /// </summary>
            private Int16 mTipoMovimento;
            [DataMember, Column(Name = "IdTipoMovimento")]
            public Int16 TipoMovimento
            {
                get { return mTipoMovimento; }
                set
                {
                    if (mTipoMovimento != value)
                    {
                        this.RaiseNotifyPropertyChanging("TipoMovimento");
                        mTipoMovimento = value;
                        this.RaiseNotifyPropertyChanged("TipoMovimento");
                    }
                }
            }
            #endregion

            #region Descrizione
            private string mDescrizione;

            /// <summary>
            /// Required carries the title Descrizione, and OnIsValid below performs its own blank
            /// check on the same property.
            /// </summary>
            [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
            public string Descrizione
            {
                get { return mDescrizione; }
                set
                {
                    // Content comparison: "Cassa" over "Cassa" raises nothing, and null over
                    // "Cassa" raises both notifications.
                    if (mDescrizione != value)
                    {
                        this.RaiseNotifyPropertyChanging("Descrizione");
                        mDescrizione = value;
                        this.RaiseNotifyPropertyChanged("Descrizione");
                    }
                }
            }
            #endregion

            #region Predefinito
            /// <summary>
            /// Predefinito and NoCanc default to false. This class sets no rule between them, such
            /// as allowing only one record with Predefinito set.
            /// </summary>
            private bool mPredefinito;
            [DataMember, Column(Name = "Predefinito")]
            public bool Predefinito
            {
                get { return mPredefinito; }
                set
                {
                    if (mPredefinito != value)
                    {
                        this.RaiseNotifyPropertyChanging("Predefinito");
                        mPredefinito = value;
                        this.RaiseNotifyPropertyChanged("Predefinito");
                    }
                }
            }
            #endregion

            #region NoCanc
            private bool mNoCanc;
            [DataMember, Column(Name = "NoCanc")]
            public bool NoCanc
            {
                get { return mNoCanc; }
                set
                {
                    if (mNoCanc != value)
                    {
                        this.RaiseNotifyPropertyChanging("NoCanc");
                        mNoCanc = value;
                        this.RaiseNotifyPropertyChanged("NoCanc");
                    }
                }
            }
            #endregion

            #endregion


            #region Convalidazione dati

            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                // IsNullOrWhiteSpace covers null, "" and whitespace. A blank description adds one
                // MessageItem with the text, -1 and the property name Descrizione.
                if (string.IsNullOrWhiteSpace(Descrizione))
                    messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            #endregion
        }
}
