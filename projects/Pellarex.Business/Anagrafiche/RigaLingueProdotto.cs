/*
 * Extends RigaLingueBase with an integer IdRiga and an article code exposed as Articolo but mapped
 * to column "CodArt". Both setters apply the same equality guard and raise the Changing/Changed
 * pair around the store.
 */
#region Using Directives
using System.Runtime.Serialization;
using Pellarex.EstroAF;
#endregion
namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaLingueProdotto : RigaLingueBase
	{
		int mIdRiga;
		string mArticolo;

		[DataMember()]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if ((mIdRiga != value))
				{
                    this.RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember()]
		[Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				if ((mArticolo != value))
				{
                    this.RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
	}
}
