/*
 * Row type for OrdineAFornitoreEntity that adds three persisted fields to RigaDocumentoAcquisto:
 * ValoreEvaso, PercentualeAliquota and GestisciMultipli. Each setter raises changing and changed
 * notifications only when the new value differs from the stored one. GestisciMultipli is filled by
 * OrdineAFornitoreEntity.SetRigaDocumento from a RigaDocumentoAcquistoResult.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public sealed class RigaDocumentoOrdineAFornitore : RigaDocumentoAcquisto
    {

        /// <summary>
        /// Backing field of ValoreEvaso, stored in the ValoreEvaso column; it starts at 0 for a new
        /// row.
        /// </summary>
        private decimal mValoreEvaso;

        [DataMember]
        [Column(Name = "ValoreEvaso")]
        public decimal ValoreEvaso
        {
            get
            {
                return mValoreEvaso;
            }
            set
            {
                // An assignment equal to the stored decimal is ignored, so no notification is
                // raised and the row is not marked as changed.
                if (mValoreEvaso != value)
                {
                    base.RaiseNotifyPropertyChanging("ValoreEvaso");
                    mValoreEvaso = value;
                    base.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }

        /// <summary>
        /// Backing field of PercentualeAliquota; this class does no range checking on it.
        /// </summary>
        private decimal mPercentualeAliquota;

        [DataMember]
        [Column(Name = "PercentualeAliquota")]
        public decimal PercentualeAliquota
        {
            get
            {
                return mPercentualeAliquota;
            }
            set
            {
                if (mPercentualeAliquota != value)
                {
                    base.RaiseNotifyPropertyChanging("PercentualeAliquota");
                    mPercentualeAliquota = value;
                    base.RaiseNotifyPropertyChanged("PercentualeAliquota");
                }
            }
        }
        
        /// <summary>
        /// Indica se la riga deve in automatico essere costituita da più righe nel momento in cui un saldo materiale raggiunge quantità superiori allo standard imboscato.
        /// </summary>
        private bool mGestisciMultipli;
        /// <summary>
        /// Persisted in the GestisciMultipli column and serialized, like the other two fields.
        /// </summary>
        [Column(Name="GestisciMultipli")]
        [DataMember]
        public bool GestisciMultipli
        {
            get
            {
                return mGestisciMultipli;
            }
            set
            {
                if (mGestisciMultipli != value)
                {
                    base.RaiseNotifyPropertyChanging("GestisciMultipli");
                    mGestisciMultipli = value;
                    base.RaiseNotifyPropertyChanged("GestisciMultipli");
                }
            }
        }
    }
}
