/*
 * Keeps three change-notifying data members for a widget entity: an IdAnagrafica id, a
 * TipoDocumento enum and a FidoGestito flag. Each setter compares first and raises the inherited
 * changing and changed notifications around the assignment only when the value differs.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class FidoInfoEntity : AbstractWidgetEntity
	{
		private int mIdAnagrafica;
		private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
		private bool mFidoGestito;


		[DataMember]
		public int IdAnagrafica
		{
			get { return mIdAnagrafica; }
			set
			{
				if (mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set
			{
				if (mTipoDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					this.RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}

		[DataMember]
		public bool FidoGestito
		{
			get { return mFidoGestito; }
			set
			{
				// Setting FidoGestito to its current value, including the default false on a new
				// entity, raises nothing.
				if (mFidoGestito != value)
				{
					this.RaiseNotifyPropertyChanging("FidoGestito");
					mFidoGestito = value;
					this.RaiseNotifyPropertyChanged("FidoGestito");
				}
			}
		}

	}

}
