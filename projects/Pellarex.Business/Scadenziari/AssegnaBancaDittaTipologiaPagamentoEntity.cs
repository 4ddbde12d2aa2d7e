/*
 * Holds a payment type id, a company bank id, a BancaAssente flag and a TempTable1N of due items
 * as serializable properties. Every setter compares the new value with its backing field and, only
 * when they differ, calls RaiseNotifyPropertyChanging while the old value is still stored, writes
 * the field, then calls RaiseNotifyPropertyChanged. Because the properties carry DataMember,
 * serialization reads and writes them through these accessors rather than through the private
 * fields.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Scadenziari
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AssegnaBancaDittaTipologiaPagamentoEntity : AbstractModalEntity
    {
        /// <summary>
        /// Both ids start at 0 and the flag at false, so assigning those values to a new instance
        /// raises no notifications.
        /// </summary>
        private int mIdTipologiaPagamentoAssegnata;
        private int mIdBancaDittaAssegnato;
        private bool mBancaAssente;
        private TempTable1N mScadenze;

        [DataMember]
        public int IdTipologiaPagamentoAssegnata
        {
            get { return mIdTipologiaPagamentoAssegnata; }
            set
            {
                if (mIdTipologiaPagamentoAssegnata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdTipologiaPagamentoAssegnata));
                    mIdTipologiaPagamentoAssegnata = value;
                    RaiseNotifyPropertyChanged(nameof(IdTipologiaPagamentoAssegnata));
                }
            }
        }

        [DataMember]
        public int IdBancaDittaAssegnato
        {
            get { return mIdBancaDittaAssegnato; }
            set
            {
                if (mIdBancaDittaAssegnato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdBancaDittaAssegnato));
                    mIdBancaDittaAssegnato = value;
                    RaiseNotifyPropertyChanged(nameof(IdBancaDittaAssegnato));
                }
            }
        }

        [DataMember]
        public bool BancaAssente
        {
            get { return mBancaAssente; }
            set
            {
                if (mBancaAssente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(BancaAssente));
                    mBancaAssente = value;
                    RaiseNotifyPropertyChanged(nameof(BancaAssente));
                }
            }
        }

        [DataMember]
        public TempTable1N Scadenze
        {
            get { return mScadenze; }
            set
            {
                // Re-assigning the instance already held is skipped; changes made inside that
                // TempTable1N pass through no setter here, so this property raises nothing for
                // them.
                if (mScadenze != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Scadenze));
                    mScadenze = value;
                    RaiseNotifyPropertyChanged(nameof(Scadenze));
                }
            }
        }
    }
}
