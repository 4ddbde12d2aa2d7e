/*
 * Adds a check date to the supplier-order print entity. It is defaulted to the application date
 * and is required by validation.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Operativi;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StampeOrdiniFornitoreRitardoConsegneEntity : StampeOrdiniFornitoriEntity
	{
		#region Proprietà
		/// <summary>
		/// Passed as the Formulas parameter DataCheck, with IgnoreIfDefault set.
		/// </summary>
		private DateTime mDataControllo;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "DataCheck", IgnoreIfDefault = true)]
		public DateTime DataControllo { get { return mDataControllo; }
			set { if (mDataControllo != value) { RaiseNotifyPropertyChanging("DataControllo"); mDataControllo = value; RaiseNotifyPropertyChanged("DataControllo"); } } }
		#endregion

		#region Costruttori
		/// <summary>
		/// Costruttore di StampeOrdiniFornitoreRitardoConsegneEntity
		/// </summary>
		public StampeOrdiniFornitoreRitardoConsegneEntity()
			: base()
		{
			// Takes the date part of the application date, so any time of day is dropped.
			DataControllo = UserContext.Current.DataApplicazione.Date;
		}
		#endregion

		#region Overrides
		protected override void OnIsValid(MessageList messageList)
		{
			// Base checks run first, so their messages come before this one.
			base.OnIsValid(messageList);
			// A value that DBHelper treats as a null date raises an error attached to the
			// DataControllo field.
			if (DBHelper.IsNullDate(DataControllo))
				messageList.Add(new MessageItem("Inserire una data di controllo valida", -1, "DataControllo", MessageType.Error));
		}
		#endregion
	}
}
