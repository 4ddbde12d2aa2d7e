/*
 * A supplier request-for-offer row that holds its own offer state, as an id and a description,
 * plus a GestisciMultipli flag. Each setter raises notifications only when the value actually
 * changes. RichiestaDiOffertaFornitoreEntity writes all three values: SetRigaDocumento copies a
 * nonzero header state and the flag, and SetStatoOffertaRighe sets the id and description on rows
 * whose id is 0.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaDocumentoRichiestaDiOffertaFornitore : RigaDocumentoAcquisto
    {
        /// <summary>
        /// A value of 0 marks a row without a state. SetStatoOffertaRighe fills only such rows and
        /// skips full-page comment rows.
        /// </summary>
        private int mIdStatoOfferta;

        private string mStatoOfferta;

        private bool mGestisciMultipli;

        public RigaDocumentoRichiestaDiOffertaFornitore()
        {
        }

        #region Properties

        [NoTemplate]
        [DataMember(Name = "RAO1")]
        [Pellarex.EstroAF.Column("IdStatoOfferta")]
        public int IdStatoOfferta
        {
            get { return this.mIdStatoOfferta; }
            set
            {
                if (this.mIdStatoOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdStatoOfferta");
                    this.mIdStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged("IdStatoOfferta");
                }
            }
        }

        [NoTemplate]
        [Pellarex.EstroAF.Column("StatoOfferta")]
        [DataMember(Name = "RAO2")]
        public string StatoOfferta
        {
            get { return this.mStatoOfferta; }
            set
            {
                if (this.mStatoOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoOfferta");
                    this.mStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged("StatoOfferta");
                }
            }
        }

        [Pellarex.EstroAF.Column("GestisciMultipli")]
        [DataMember(Name = "RAO3")]
        public bool GestisciMultipli
        {
            get { return this.mGestisciMultipli; }
            set
            {
                if (this.mGestisciMultipli != value)
                {
                    this.RaiseNotifyPropertyChanging("GestisciMultipli");
                    this.mGestisciMultipli = value;
                    this.RaiseNotifyPropertyChanged("GestisciMultipli");
                }
            }
        }

        #endregion
    }
}
