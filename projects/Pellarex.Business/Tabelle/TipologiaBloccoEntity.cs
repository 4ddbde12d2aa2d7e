/*
 * Holds a block type: a numeric block number, a required description and a Bloccante flag, each
 * raising changing and changed notifications only when its value actually differs. Validation adds
 * a message when the description is blank.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologiaBloccoEntity : AbstractCardEntity
    {
        #region Properties

        /// <summary>
        /// A short, so the block number ranges from -32768 to 32767.
        /// </summary>
        private short mNumeroBlocco;
        [DataMember]
        [Column(Name = "NumeroBlocco")]
        public short NumeroBlocco  
        {
            get { return this.mNumeroBlocco; }
            set { if (this.mNumeroBlocco != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroBlocco");
                    this.mNumeroBlocco = value;
                    this.RaiseNotifyPropertyChanged("NumeroBlocco");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string  Descrizione  
        {
            get { return this.mDescrizione; }
            set { if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        private bool mBloccante;
        [DataMember]
        [Column(Name = "Bloccante")]
        public bool Bloccante  
        {
            get { return this.mBloccante; }
            set { if (this.mBloccante != value)
                {
                    this.RaiseNotifyPropertyChanging("Bloccante");
                    this.mBloccante = value;
                    this.RaiseNotifyPropertyChanged("Bloccante");
                }
            }
        }

        #endregion

        protected override void OnIsValid(MessageList messageList)
        {
            // IsNullOrWhiteSpace rejects null, empty and whitespace-only text alike. A description
            // of blanks only, such as "   ", therefore fails this check.
            if (string.IsNullOrWhiteSpace(this.Descrizione))
            {
                // The message is tied to the Descrizione property by name, with -1 passed as
                // given.
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
            }
        }
    }
}
