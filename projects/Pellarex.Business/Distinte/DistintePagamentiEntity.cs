/*
 * Defines a payment batch entity that fixes its document type and adds two value dates on top of
 * its base class. Validation keeps at most one of the two dates filled.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DistintePagamentiEntity : DistinteIncassiPagamentiEntity
    {
        public DistintePagamentiEntity() { }

        /// <summary>
        /// Read-only: always returns DistintaPagamenti, whatever the stored data holds.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento {
            get { return TipologiaDocumento.DistintaPagamenti; }
        }

        [DataMember]
        [Column(Name = "DataValutaAzienda")]
        public DateTime DataValutaAzienda {
            get { return mDataValutaAzienda; }
            set {
                if (mDataValutaAzienda != value) {
                    RaiseNotifyPropertyChanging("DataValutaAzienda");
                    mDataValutaAzienda = value;
                    RaiseNotifyPropertyChanged("DataValutaAzienda");
                }
            }
        }
        [DataMember]
        [Column(Name = "DataValutaBeneficiario")]
        public DateTime DataValutaBeneficiario {
            get { return mDataValutaBeneficiario; }
            set {
                if (mDataValutaBeneficiario != value) {
                    RaiseNotifyPropertyChanging("DataValutaBeneficiario");
                    mDataValutaBeneficiario = value;
                    RaiseNotifyPropertyChanged("DataValutaBeneficiario");
                }
            }
        }
        /// <summary>
        /// Plain flag: serialized, but with no Column attribute and no change notifications.
        /// </summary>
        [DataMember]
        public bool DistintaGenerataDaBonificiLiberi {
            get;
            set;
        }

        /// <summary>
        /// Runs the base checks first, then adds one message, with no type and no field key, when
        /// DBHelper.IsNullDate reports both dates as set. One date or none adds nothing.
        /// </summary>
        override protected void OnIsValid(MessageList messageList) {
            base.OnIsValid(messageList);
            if (!DBHelper.IsNullDate(DataValutaAzienda) && !DBHelper.IsNullDate(DataValutaBeneficiario)) {
                messageList.Add(new MessageItem("Non è possibile compilare sia la data valuta beneficiario che la data esecuzione", -1));
            }
        }
        #region Private members

        DateTime mDataValutaAzienda;
        DateTime mDataValutaBeneficiario;

        #endregion
    }
}
