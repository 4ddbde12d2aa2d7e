/*
 * Describes a record with a description, an int identifier, an Int16 type value and a GestitoSOL
 * flag as a card entity serialized through DataMember properties. Each setter raises changing,
 * writes the backing field, then raises changed, only when the value actually differs. The
 * validation override reports a blank description and checks nothing else.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoOffertaEntity:AbstractCardEntity
        {
            #region Proprietá di StatoOffertaEntity

            #region Descrizione
            private string mDescrizione;

            /// <summary>
            /// Marked Required without a title, unlike the titled Required marks in the sibling
            /// entities. OnIsValid below also checks it.
            /// </summary>
            [DataMember, Column(Name = "Descrizione"), Required]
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

            #region StatoOfferta
            /// <summary>
            /// The property is named StatoOfferta, but its column name is IdStatoOfferta. It starts
            /// at 0, so assigning 0 to a fresh instance raises no notification.
            /// </summary>
            private int mStatoOfferta;
            [DataMember, Column(Name = "IdStatoOfferta")]
            public int StatoOfferta
            {
                get { return mStatoOfferta; }
                set
                {
                    if (mStatoOfferta != value)
                    {
                        this.RaiseNotifyPropertyChanging("StatoOfferta");
                        mStatoOfferta = value;
                        this.RaiseNotifyPropertyChanged("StatoOfferta");
                    }
                }
            }
            #endregion
            
            #region TipoOfferta
            /// <summary>
            /// Int16 limits TipoOfferta to -32768 to 32767, while StatoOfferta above is a full int.
            /// </summary>
            private Int16 mTipoOfferta;

            [DataMember, Column(Name = "TipoOfferta")]
            public Int16 TipoOfferta
            {
                get { return mTipoOfferta; }
                set
                {
                    if (mTipoOfferta != value)
                    {
                        // Called without this., which reaches the same inherited notification
                        // methods as the other setters.
                        RaiseNotifyPropertyChanging("TipoOfferta");
                        mTipoOfferta = value;
                        RaiseNotifyPropertyChanged("TipoOfferta");
                    }
                }
            }
            #endregion

            #region GestitoSOL
            private bool mGestitoSOL;

            /// <summary>
            /// GestitoSOL is the only property in these entities marked NoTemplate. Like the
            /// others, it is still a DataMember with a column name.
            /// </summary>
            [DataMember, Column(Name="GestitoSOL"), NoTemplate]
            public bool GestitoSOL
            {
                get { return mGestitoSOL; }
                set
                {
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

            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                // Null, empty or whitespace-only descriptions add one MessageItem with the text,
                // -1 and the property name Descrizione. Other properties are not checked here.
                if (string.IsNullOrWhiteSpace(Descrizione))
                    messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            #endregion
        }
}
