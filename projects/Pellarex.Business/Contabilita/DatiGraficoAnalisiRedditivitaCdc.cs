/*
 * Holds one chart point as untyped Argument, Value and Series members, each serialized, and each
 * raising only a changed notification after the write, with no changing notification before it.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class DatiGraficoAnalisiRedditivitaCdc : AbstractBindableEntity
    {
		private object mArgument;
		private object mValue;
		private object mSeries;

		[DataMember()]
		public object Argument
		{

			get
			{
				return mArgument;
			}
			set
			{
				// The fields are typed object, so != compares references; an equal value boxed
				// again counts as different and raises the notification.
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

	}
}
