/*
 * One chart point for the cost-centre analysis. It holds argument, value and series as object, so
 * any type can be bound. Each setter raises only a changed notification, with no changing
 * notification, and only when the new value differs. Objects compare by reference, so assigning a
 * freshly boxed 5 while 5 is already stored still counts as a change and notifies.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoAnalisiRedditivitaCdc : AbstractBindableEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// All three parts start null until the chart data is filled in.
        /// </summary>
        private object mArgument = null;
        private object mValue = null;
        private object mSeries = null;

        #endregion

        #region Proprietà

        [DataMember()]
        public object Argument
        {
            get
            {
                return mArgument;
            }
            set
            {
                if (mArgument != value)
                {
                    mArgument = value;
                    RaiseNotifyPropertyChanged("Argument");
                }
            }
        }

        [DataMember()]
        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                if (mValue != value)
                {
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        [DataMember()]
        public object Series
        {
            get
            {
                return mSeries;
            }
            set
            {
                if (mSeries != value)
                {
                    mSeries = value;
                    RaiseNotifyPropertyChanged("Series");
                }
            }
        }

        #endregion
    }
}
