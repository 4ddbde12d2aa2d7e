/*
 * Describes a record with a reference code and a description as a card entity serialized through
 * DataMember properties. Both setters raise changing, write the backing field, then raise changed,
 * only when the value differs. The validation override checks only the description.
 */
using System.Runtime.Serialization;

using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipiRiferimentiEntity:AbstractCardEntity
        {
            #region Proprietá di TipiRiferimentiEntity

            #region TipoRiferimento
            private string mTipoRiferimento;
            /// <summary>
            /// TipoRiferimento has no Required mark, and OnIsValid does not check it, so a null
            /// code passes this class's validation.
            /// </summary>
            [DataMember, Column(Name = "TipoRiferimento")]
            public string TipoRiferimento
            {
                get { return mTipoRiferimento; }
                set
                {
                    if (mTipoRiferimento != value)
                    {
                        // Raised before the write so changing handlers still see the previous
                        // TipoRiferimento.
                        this.RaiseNotifyPropertyChanging("TipoRiferimento");
                        mTipoRiferimento = value;
                        this.RaiseNotifyPropertyChanged("TipoRiferimento");
                    }
                }
            }
            #endregion

            #region Descrizione
            private string mDescrizione;

            [DataMember, Column(Name = "Descrizione"),Required(Title="Descrizione")]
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

            protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
            {
                // Any description that is null, empty or only whitespace adds one MessageItem with
                // the text, -1 and the property name Descrizione.
                if (string.IsNullOrWhiteSpace(Descrizione))
                    messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
            #endregion
        }
}
