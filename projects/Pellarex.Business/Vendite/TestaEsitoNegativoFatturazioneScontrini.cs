/*
 * Defines a temp-table row for a negative outcome with three columns: a related document id, a
 * RagioneSociale string of at most 80 characters, and a TipologiaDocumento value. It lacks the
 * document number, date and total carried by the positive counterpart. Each setter raises events
 * only when the value actually changes.
 */
namespace Pellarex.Vendite
{
    using System.Runtime.Serialization;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativoFatturazioneScontrini : AbstractTempTableItem
    {

        #region Variabili interne

        private int mIdDocRelationInfo;
        private string mRagioneSociale;
        private TipologiaDocumento mTipoDocumento;

        #endregion Variabili interne

        #region Proprietà

        #endregion Proprietà

        #region DataMember veri e propri (stato ed eventuali validazioni)

        [DataMember]
        [Column(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }

        /// <summary>
        /// Limited by StringLen to 80 characters, the same limit as on the positive outcome row.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Enum != compares underlying values, so only a switch to a different value raises events.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion DataMember veri e propri (stato ed eventuali validazioni)
    }
}
