/*
 * Holds one record with a code, a description and two flags as a card entity derived from
 * AbstractCardEntity, serialized through its DataMember properties. Each property keeps a private
 * backing field. Its setter calls the inherited notification methods in a fixed order: changing,
 * then the field write, then changed. The validation override adds no messages of its own.
 */
using System.Runtime.Serialization;

using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
        [DataContract(Namespace = "http://www.pellarex.it/entity")]
        public class PortiEntity : AbstractCardEntity
        {

            #region Proprietá di PortiEntity

            #region Porto

            private string mPorto;
            /// <summary>
            /// The column name given here is CodPorto, while the property and the notification
            /// names use Porto.
            /// </summary>
            [DataMember, Column(Name = "CodPorto")]
            public string Porto
            {
                get { return mPorto; }
                set
                {
                    // String != compares content, so assigning equal text raises nothing.
                    // Switching between null and an empty string does count as a change and raises
                    // both notifications.
                    if (mPorto != value)
                    {
                        // Changing is raised before the write, so a handler that reads Porto at
                        // that point still gets the old value. The changed notification after the
                        // write exposes the new one.
                        this.RaiseNotifyPropertyChanging("Porto");
                        mPorto = value;
                        this.RaiseNotifyPropertyChanged("Porto");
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

            #region Predefinito
            /// <summary>
            /// Plain flag that reads false until set. Nothing in this class links it to NoCanc or
            /// to other records.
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

            /// <summary>
            /// Leaves messageList untouched, so this override reports nothing. The Required mark on
            /// Descrizione is the only rule declared in this class.
            /// </summary>
            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
               
            }
        }
}
