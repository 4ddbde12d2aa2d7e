/*
 * Represents one due-date line on the counterparty dashboard. It extends
 * ScadenzeCruscottoControparte with a document date, document number and StatoEffetto, serialized
 * as RE01 to RE04. IdDocumento overrides the base member and reads column IdDistinta, so
 * base-typed code gets that id under the shared name. Setters change state and notify only for a
 * different value.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.CRM
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaScadenzeEffettiInsolutiPagamentiInCorsoCruscottoControparte : ScadenzeCruscottoControparte
	{
		private int mIdDocumento;
		private DateTime mDataDocumento;
		private string mNumeroDocumento;
		private int mStatoEffetto;

		[DataMember(Name = "RE01")]
		[Column(Name = "IdDistinta")]
		public override int IdDocumento // IdDistinta % Entity.RigaEffettiInsolutiPagamentiCruscottoControparte.IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");

					mIdDocumento = value;

					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		[DataMember(Name = "RE02")]
		[Column(Name = "DataDoc")]
		public DateTime DataDocumento // DataDoc % Entity.RigaEffettiInsolutiPagamentiCruscottoControparte.DataDocumento
		{
			get
			{
				return mDataDocumento;
			}
			set
			{
				// DateTime comparison ignores Kind, so the same ticks with another Kind count as
				// unchanged and keep the stored Kind.
				if (mDataDocumento != value)
				{
					RaiseNotifyPropertyChanging("DataDocumento");

					mDataDocumento = value;

					RaiseNotifyPropertyChanged("DataDocumento");
				}
			}
		}

		[DataMember(Name = "RE03")]
		[Column(Name = "NumeroDocumento")]
		public string NumeroDocumento // NumeroDoc % Entity.RigaEffettiInsolutiPagamentiCruscottoControparte.NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");

					mNumeroDocumento = value;

					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}


		[DataMember(Name = "RE04")]
		[Column(Name = "StatoEffetto")]
		public int StatoEffetto // StatoEffetto % Entity.RigaEffettiInsolutiPagamentiCruscottoControparte.StatoEffetto
		{
			get
			{
				return mStatoEffetto;
			}
			set
			{
				// StatoEffetto is a plain int with no enum or range check, so any value is stored
				// and notified.
				if (mStatoEffetto != value)
				{
					RaiseNotifyPropertyChanging("StatoEffetto");

					mStatoEffetto = value;

					RaiseNotifyPropertyChanged("StatoEffetto");
				}
			}
		}

	}
}
