/*
 * Supplies the purchasing-side entity for deferred document operations. It tags each instance with
 * the passive document cycle and adds a serialized AggiornaValoriMagazzino flag.
 * SetOperazioniDocumenti fills the entity from an OperazioniDocumenti record: the base copy runs
 * first, and then this flag is copied.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.Common;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class OperazioniDifferiteAcquistiEntity : Operativi.OperazioniDifferiteOperativiEntity
	{
		#region Constants
		#endregion //Constants
		#region Nested Classes
		#endregion //Nested Classes
		#region	Delegate and Events
		#endregion //Delegate and Events		

		public OperazioniDifferiteAcquistiEntity()
		{
			TipoFamiglia = Enum.TipoFamigliaDocumento.CicloPassivo;
		}
		#region properties
		private bool mAggiornaValoriMagazzino;
		[DataMember()]
		public bool AggiornaValoriMagazzino
		{
			get { return mAggiornaValoriMagazzino; }
			// Change notifications are raised only when the value really changes. Assigning the
			// current value is silent.
			set
			{
				if (mAggiornaValoriMagazzino != value)
				{
					RaiseNotifyPropertyChanging("AggiornaValoriMagazzino");
					this.mAggiornaValoriMagazzino = value;
					RaiseNotifyPropertyChanged("AggiornaValoriMagazzino");

				}
			}
		}
		#endregion //Properties

		#region Methods
		public override void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
		{
			// The base copy runs before the flag is read. A null argument therefore fails at the
			// latest when the next line dereferences it.
			base.SetOperazioniDocumenti(operazioniDocumento);
			this.AggiornaValoriMagazzino = operazioniDocumento.AggiornaValoriMagazzino;
		}

		#endregion //Methods
	}
}
