/*
 * One chart point for the quote analysis, with argument, value and series typed as object. A
 * setter raises a changed notification only when the new value differs, and it never raises a
 * changing notification. The != check on object compares references, so an equal boxed number or
 * an equal string instance built elsewhere may still notify.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiGraficoAnalisiRedditivitaPreventivo : AbstractBindableEntity
    {
        #region Dichiarazioni

        /// <summary>
        /// Argument, value and series start null.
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
