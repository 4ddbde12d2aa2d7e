/*
 * Extends a list row with ListinoValido, an integer mapped to the column of that name, whose
 * setter raises notifications only when the number changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaListinoDettaglio : RigaListino
    {
		private int mListinoValido;
		[DataMember]
		[Column(Name = "ListinoValido")]
		public int ListinoValido
		{
			get { return mListinoValido; }
			set
			{
				if (mListinoValido != value)
				{
					RaiseNotifyPropertyChanging("ListinoValido");
					mListinoValido = value;
					RaiseNotifyPropertyChanged("ListinoValido");
				}
			}
		}
	}
}
