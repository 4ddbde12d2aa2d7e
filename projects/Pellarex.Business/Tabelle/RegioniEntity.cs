/*
 * Holds one region record as two string properties, a code and a description. Each setter compares
 * the new value with its field and, only on a difference, raises a changing notification, stores
 * the value and raises a changed notification. OnIsValid reports a blank Descrizione.
 */
using System.Runtime.Serialization;

using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
        /// <summary>
        /// Region lookup record. The code property Regione maps to column CodRegione.
        /// </summary>
        [DataContract(Namespace = "http://www.pellarex.it/entity")]
        public class RegioniEntity : AbstractCardEntity
        {
            #region Proprietá di RegioniEntity

            #region Regione
            /// <summary>
            /// Null on a new record until a code is assigned.
            /// </summary>
            private string mRegione;
            [DataMember, Column(Name = "CodRegione")]
            public string Regione
            {
                get { return mRegione; }
                set
                {
                    // Strings compare by value, so assigning an equal string fires no events,
                    // while null and an empty string count as different.
                    if (mRegione != value)
                    {
                        // Raised before the store, so a handler reading Regione here still gets
                        // the old value.
                        this.RaiseNotifyPropertyChanging("Regione");
                        mRegione = value;
                        this.RaiseNotifyPropertyChanged("Regione");
                    }
                }
            }
            #endregion


            #region Descrizione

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

            #endregion

            #region Convalidazione dati

            /// <summary>
            /// No check touches Regione, so a record with a blank code passes this method.
            /// </summary>
            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                // Null, empty and whitespace-only text such as "   " all fail. The message names
                // the Descrizione property, so that string must follow a rename.
                if (string.IsNullOrWhiteSpace(Descrizione))
                    messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            #endregion
        }
}
