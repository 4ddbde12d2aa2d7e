/*
 * Sales-offer row that extends RigaDocumentoVendita with a state id and description, a priority
 * and a multiples flag, each mapped to a column and serialized under an RVOF name.
 * OffertaDiVenditaEntity fills them: SetRigaDocumento copies the header state, priority and
 * row-result values, and SetStatoOffertaRighe gives the header state to rows still at zero. Each
 * setter raises the changing and changed notifications only when the value differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoOfferteDiVendita : RigaDocumentoVendita
    {
        /// <summary>
        /// Zero marks a row without a state, which SetStatoOffertaRighe then fills from the header.
        /// </summary>
        private int mIdStatoOfferta;
        /// <summary>
        /// Descriptive text kept beside the id. SetStatoOffertaRighe sets both together, while
        /// SetRigaDocumento changes only the id.
        /// </summary>
        private string mStatoOfferta;
        private short mPriorita;
        private bool mGestisciMultipli;
        [NoTemplate]
        [ColumnAttribute(Name = "IdStatoOfferta")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RVOF1")]
        public int IdStatoOfferta
        {
            get
            {
                return this.mIdStatoOfferta;
            }
            set
            {
                if ((this.mIdStatoOfferta != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdStatoOfferta));
                    this.mIdStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdStatoOfferta));
                }
            }
        }

        [NoTemplate]
        [ColumnAttribute(Name = "StatoOfferta")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RVOF2")]
        public string StatoOfferta
        {
            get
            {
                return this.mStatoOfferta;
            }
            set
            {
                // Strings are compared by value, so assigning equal text raises no notifications,
                // while null and empty count as different.
                if ((this.mStatoOfferta != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(StatoOfferta));
                    this.mStatoOfferta = value;
                    this.RaiseNotifyPropertyChanged(nameof(StatoOfferta));
                }
            }
        }

        [ColumnAttribute(Name = "Priorita")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RVOF3")]
        public short Priorita
        {
            get
            {
                return this.mPriorita;
            }
            set
            {
                if ((this.mPriorita != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(Priorita));
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged(nameof(Priorita));
                }
            }
        }

        [ColumnAttribute(Name = "GestisciMultipli")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "RVOF4")]
        public bool GestisciMultipli
        {
            get
            {
                return this.mGestisciMultipli;
            }
            set
            {
                if ((this.mGestisciMultipli != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(GestisciMultipli));
                    this.mGestisciMultipli = value;
                    this.RaiseNotifyPropertyChanged(nameof(GestisciMultipli));
                }
            }
        }
    }
}
