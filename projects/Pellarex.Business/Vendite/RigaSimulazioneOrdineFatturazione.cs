/*
 * Extends RigaOrdineFatturazioneChiusa with two integer keys, IdDocRelationInfo and
 * IdRigaElaborazione, so a simulated row keeps every inherited column and setter behaviour and
 * adds these links.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaSimulazioneOrdineFatturazione : RigaOrdineFatturazioneChiusa
	{
		#region Private Members
		/// <summary>
		/// This field shares its name and column with IdDocRelationInfo in the simulation and
		/// outcome header classes.
		/// </summary>
		private int mIdDocRelationInfo;
		private int mIdRigaElaborazione;
		#endregion

		#region Public Properties
		
		[DataMember]
		[Column(Name = "IdDocRelationInfo")]
		public int IdDocRelationInfo
		{
			get { return mIdDocRelationInfo; }
			set 
			{
				if (mIdDocRelationInfo != value)
				{
					RaiseNotifyPropertyChanging("IdDocRelationInfo");
					mIdDocRelationInfo = value;
					RaiseNotifyPropertyChanged("IdDocRelationInfo");
				}
			}
		}
		
		[DataMember]
		[Column(Name = "IdRigaElaborazione")]
		public int IdRigaElaborazione
		{
			get { return mIdRigaElaborazione; }
			set 
			{
				if (mIdRigaElaborazione != value)
				{
					RaiseNotifyPropertyChanging("IdRigaElaborazione");
					mIdRigaElaborazione = value;
					RaiseNotifyPropertyChanged("IdRigaElaborazione");
				}
			}
		}
		#endregion
	}
}
