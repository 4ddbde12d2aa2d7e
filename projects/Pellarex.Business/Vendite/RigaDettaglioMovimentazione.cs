/*
 * Stores one bindable movement-detail row with two reference pairs (IdDocReso/IdRigaRitiro and
 * IdDoc/IdRiga), a lot id and a detail quantity. Each property is serialized through DataMember
 * and mapped to a column. Setters raise PropertyChanging and PropertyChanged only when the value
 * actually changes.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Common;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Stores values only and checks nothing, so no rule here ties the two document and row pairs
    /// together.
    /// </summary>
    public class RigaDettaglioMovimentazione : AbstractBindableEntity
    {
        /// <summary>
        /// Each backing field sits directly above its property; all start at 0 until assigned.
        /// </summary>
        private int mIdDocReso;
        [DataMember]
        [Column(Name = "IdDocReso")]
        public int IdDocReso
        {
            get { return mIdDocReso; }
            set
            {
                // Unchanged values skip both notifications; changing raises PropertyChanging
                // before the store and PropertyChanged after it.
                if (mIdDocReso != value)
                {
                    RaiseNotifyPropertyChanging("IdDocReso");
                    mIdDocReso = value;
                    RaiseNotifyPropertyChanged("IdDocReso");
                }
            }
        }

        private int mIdRigaRitiro;
        [DataMember]
        [Column(Name = "IdRigaRitiro")]
        public int IdRigaRitiro
        {
            get { return mIdRigaRitiro; }
            set
            {
                if (mIdRigaRitiro != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaRitiro");
                    mIdRigaRitiro = value;
                    RaiseNotifyPropertyChanged("IdRigaRitiro");
                }
            }
        }

        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Zero is the default, so a row whose lot was never set reads IdLotto 0.
        /// </summary>
        private int mIdLotto;
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto
        {
            get { return mIdLotto; }
            set
            {
                if (mIdLotto != value)
                {
                    RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        private decimal mQtaDettaglio;
        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                // Decimal equality ignores scale, so 5.0m over 5m raises no events.
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }
    }
}
