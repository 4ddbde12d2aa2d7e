/*
 * Describes a rating record with a short code and a description as a card entity serialized
 * through data contract members. Both setters raise changing and changed notifications only when
 * the value really differs. The validation override reports a blank description.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
        [DataContract(Namespace = "http://www.pellarex.it/entity")]
        public class RatingEntity : AbstractCardEntity
        {
            #region Costruttore
            /// <summary>
            /// Empty constructor, so both strings start as null until assigned or deserialized.
            /// </summary>
            public RatingEntity()
            {
                
            }
            #endregion


            #region CodRating

            private string mCodRating;

            /// <summary>
            /// The code is marked StringLen(2) and Required with a title. OnIsValid below does not
            /// look at CodRating, so no length or presence check on it comes from this class's
            /// code.
            /// </summary>
            [DataMember, Required(Title="CodRating"), StringLen(2), Column(Name="CodRating")]
            public string CodRating
            {
                get { return mCodRating; }
                set
                {
                    // With value comparison, setting "AA" over "AA" raises no notification, while
                    // setting "AA" over null raises both.
                    if (mCodRating != value)
                    {
                        this.RaiseNotifyPropertyChanging("CodRating");
                        mCodRating = value;
                        this.RaiseNotifyPropertyChanged("CodRating");
                    }
                }
            }
            #endregion
            
            #region Descrizione

            private string mDescrizione;

            [DataMember, StringLen(40), Required, Column(Name="Descrizione")]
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

            #region Convalidazione dati

            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                // IsNullOrWhiteSpace treats null, "" and "   " alike. Any of them adds one
                // MessageItem carrying the text, -1 and the property name Descrizione to
                // messageList.
                if(string.IsNullOrWhiteSpace(Descrizione))
                    messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            #endregion
        }
}
