/*
 * Holds the data for an early-unload details modal: the owning RapportoCollaudoEntity, lot and
 * serial-number flags and an observable list of report rows that each add an unload row number and
 * a selection flag. Callers read the rows marked Selezionato to pick which details to process.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Qualita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ScaricoAnticipatoDettagliEntity : AbstractModalEntity
	{
		#region campi
		private ObservableList<RigaRapportoCollaudoScaricoAnticipato> mRigheDettagli;
		#endregion campi

		public ScaricoAnticipatoDettagliEntity()
		{
			// Set through the property so the list is never null after construction, and the
			// change notifications fire during construction.
			RigheDettagli = new ObservableList<RigaRapportoCollaudoScaricoAnticipato>();
		}

		[DataMember]
		public RapportoCollaudoEntity RapportoCollaudoEntity { get; set; }

		[DataMember]
		public bool GestitoLotti { get; set; }

		[DataMember]
		public bool GestitoMatricole { get; set; }

		#region properties
		[DataMember]
		public ObservableList<RigaRapportoCollaudoScaricoAnticipato> RigheDettagli
		{
			get { return mRigheDettagli; }
			set
			{
				// Compares references, so assigning the same list instance raises nothing, while a
				// different list with the same content is a change.
				if (mRigheDettagli != value)
				{
					RaiseNotifyPropertyChanging("RigheDettagli");
					mRigheDettagli = value;
					RaiseNotifyPropertyChanged("RigheDettagli");
				}
			}
		}
		#endregion properties
	}

	/// <summary>
	/// Extends the report row with the unload row number and a selection flag, both with the same
	/// guarded change notifications.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaRapportoCollaudoScaricoAnticipato : RigaRapportoCollaudo
	{
		#region campi

		private int mNrRigaScarico;
		private bool mSelezionato;

		#endregion campi

		#region properties

		[DataMember]
		public int NrRigaScarico
		{
			get { return mNrRigaScarico; }
			set
			{
				if (mNrRigaScarico != value)
				{
					RaiseNotifyPropertyChanging("NrRigaScarico");
					mNrRigaScarico = value;
					RaiseNotifyPropertyChanged("NrRigaScarico");
				}
			}
		}

		[DataMember]
		public bool Selezionato
		{
			get { return mSelezionato; }
			set
			{
				if (mSelezionato != value)
				{
					RaiseNotifyPropertyChanging("Selezionato");
					mSelezionato = value;
					RaiseNotifyPropertyChanged("Selezionato");
				}
			}
		}

		#endregion properties
	}
}
