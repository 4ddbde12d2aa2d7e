/*
 * Holds the per-document offer status record that OffertaDiVenditaEntity exposes as CodaOfferta: a
 * document id, a transformation date, an offer state id and a validity end date. Each value is
 * mapped to a table column through ColumnAttribute and serialized under a short data-member name.
 * Each setter raises the changing and changed notification pair only when the stored value
 * actually differs. The state id is written by OffertaDiVenditaEntity.SetProprieta and later
 * copied from here onto the offer rows.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CodaOffertaOfferteDiVendita : AbstractUpdatableEntity
    {
        private int mIdDocumento;
        private DateTime mDataTrasformazione;
        /// <summary>
        /// OffertaDiVenditaEntity treats zero as "no state": rows only inherit this id when it is
        /// non-zero.
        /// </summary>
        private int mIdStatoOfferta;
        private DateTime mDataFineValidita;
        [NoTemplate]
        [ColumnAttribute(Name = "IdDoc")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "C105")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                // Equal values return without notifying, so reassigning the current id raises no
                // events. The changing notice is sent before the field is written and the changed
                // notice after it.
                if ((this.mIdDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        [ColumnAttribute(Name = "DataTrasformazione")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "C108")]
        public DateTime DataTrasformazione
        {
            get
            {
                return this.mDataTrasformazione;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind
                // counts as equal and triggers no notification.
                if ((this.mDataTrasformazione != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataTrasformazione));
                    this.mDataTrasformazione = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataTrasformazione));
                }
            }
        }

        [NoTemplateAttribute]
        [ColumnAttribute(Name = "IdStatoOfferta")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "C112")]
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

        [ColumnAttribute(Name = "DataFineVal")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "C117")]
        public DateTime DataFineValidita
        {
            get
            {
                return this.mDataFineValidita;
            }
            set
            {
                if ((this.mDataFineValidita != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(DataFineValidita));
                    this.mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged(nameof(DataFineValidita));
                }
            }
        }
    }
}
