/*
 * Extends the due-date row ScadenzeCruscottoControparte with document-level fields. One object
 * carries both the inherited NumeroRata, DataScadenza, Partita and amounts and this class's
 * TipoDocumento, Provvisoria, TipoRegIva, Saldo and TipoRata. It overrides the base IdDocumento
 * with a separate field mapped to IdPrimaNota. Setters keep the shared pattern: skip equal values,
 * otherwise raise the inherited changing notification, write, then raise the changed notification.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaScadenzeCruscottoControparte : ScadenzeCruscottoControparte
    {
        /// <summary>
        /// The override writes this class's own field, so the base mIdDocumento stays at 0. Calls
        /// through a base-typed reference still reach this getter and setter, because the property
        /// is virtual.
        /// </summary>
        private int mIdDocumento;
        [DataMember(Name = "TSCO1")]
        [Column(Name = "IdPrimaNota")]
        public override int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        private int mTipoDocumento;
        [DataMember(Name = "TSCO2")]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumento));
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumento));
                }
            }
        }

        /// <summary>
        /// Only a flip between true and false notifies. A new instance starts at false.
        /// </summary>
        private bool mProvvisoria;
        [DataMember(Name = "TSCO3")]
        [Column(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get
            {
                return mProvvisoria;
            }
            set
            {
                if (mProvvisoria != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provvisoria));
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged(nameof(Provvisoria));
                }
            }
        }

        private int mTipoRegistroIva;
        [DataMember(Name = "TSCO4")]
        [Column(Name = "TipoRegIva")]
        public int TipoRegistroIva
        {
            get
            {
                return mTipoRegistroIva;
            }
            set
            {
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRegistroIva));
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRegistroIva));
                }
            }
        }

        /// <summary>
        /// Saldo is stored as assigned, not computed from the inherited ImportoDare and
        /// ImportoAvere. With 100 and 40 there, it still reads whatever was last set.
        /// </summary>
        private decimal mSaldo;
        [DataMember(Name = "TSCO5")]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                return mSaldo;
            }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Saldo));
                    mSaldo = value;
                    RaiseNotifyPropertyChanged(nameof(Saldo));
                }
            }
        }

        /// <summary>
        /// TipoRata, like TipoDocumento and TipoRegistroIva, is a plain int with no range check,
        /// and it starts at 0 on a new instance.
        /// </summary>
        private int mTipoRata;
        [DataMember(Name = "TSCO6")]
        [Column(Name = "TipoRata")]
        public int TipoRata
        {
            get
            {
                return mTipoRata;
            }
            set
            {
                if (mTipoRata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRata));
                    mTipoRata = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRata));
                }
            }
        }

    }
}
