/*
 * Carries the first and last fiscal year for the PregressoSpese report, both passed as
 * LocationParameters. The entity does no validation of its own.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Cespiti
{
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class PregressoSpeseReportEntity : InvioMailBaseReportEntity
	{
		#region Fields

		short mEsercizioDa;
		short mEsercizioA;
		#endregion

		#region pubic Property

		/// <summary>
		/// Primo esercizio da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public short EsercizioDa
		{
			get { return mEsercizioDa; }
			set
			{
				// Same-value assignments are ignored, so the changing/changed pair fires only on a
				// real change.
				if (mEsercizioDa != value)
				{
					RaiseNotifyPropertyChanging("EsercizioDa");
					mEsercizioDa = value;
					RaiseNotifyPropertyChanged("EsercizioDa");
				}
			}
		}

		/// <summary>
		/// Ultimo esercizio da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public short EsercizioA
		{
			get { return mEsercizioA; }
			set
			{
				if (mEsercizioA != value)
				{
					RaiseNotifyPropertyChanging("EsercizioA");
					mEsercizioA = value;
					RaiseNotifyPropertyChanged("EsercizioA");
				}
			}
		}

		#endregion
		/// <summary>
		/// Adds no messages and does not call the base check, so any pair of years, such as 2020
		/// and 2018, is accepted as set.
		/// </summary>
		protected override void OnIsValid(MessageList messageList) {}
		
	}
}
