/*
 * Language-table row for a phase that adds one string to RigaLingueBase, serialized as L1 and
 * mapped to column CodArt, and raises notifications around each real change.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Riga delle Fasi presenti nell'Anagrafica delle Lingue.
	/// </summary>
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public sealed class RigaLingueFase : RigaLingueBase
	{
		#region Fields
		private string mFase;
		#endregion

		public RigaLingueFase()
			: base()
		{
		}

		/// <summary>
		/// Fase.
		/// </summary>
		[DataMember(Name="L1")]
		[Column(Name="CodArt")]
		public string Fase
		{
			get { return mFase; }
			set
			{
				// Equal strings raise nothing; null versus empty counts as a change.
				if(mFase != value)
				{
					RaiseNotifyPropertyChanging("Fase");
					mFase = value;
					RaiseNotifyPropertyChanged("Fase");
				}
			}
		}
	}
}
