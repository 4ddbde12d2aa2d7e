/*
 * Modal entity for a test send with explicit settings: a DBSourceMailConfig, a Receiver, a tenant
 * id and a DBSource limited by StringLen(50). Receiver, IDTenant and DBSource raise changing and
 * changed events around real changes. MailConfig is a plain auto-property and raises none.
 * Validation adds an error when Receiver fails the e-mail check.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region TestSendMailWithParamEntity
    [DataContract]
	public class TestSendMailWithParamEntity : AbstractModalEntity
	{
		#region Fields

		String mReceiver;

		[DataMember]
		public DBSourceMailConfig MailConfig { get; set; }

		[DataMember]
		public String Receiver
		{
			get
			{
				return mReceiver;
			}
			set
			{
				if (mReceiver != value)
				{
					this.RaiseNotifyPropertyChanging("Receiver");

					mReceiver = value;

					this.RaiseNotifyPropertyChanged("Receiver");
				}
			}
		}
		int mIDTenant;

		[DataMember, Column(Name = "IDTenant")]
		public Int32 IDTenant
		{
			get
			{
				return mIDTenant;
			}
			set
			{
				if (mIDTenant != value)
				{
					this.RaiseNotifyPropertyChanging("IDTenant");

					mIDTenant = value;

					this.RaiseNotifyPropertyChanged("IDTenant");
				}
			}
		}

		String mDBSource;



		[DataMember, Column(Name = "DBSource")]
		[StringLen(50)]
		public String DBSource
		{
			get
			{
				return mDBSource;
			}
			set
			{
				if (mDBSource != value)
				{
					this.RaiseNotifyPropertyChanging("DBSource");

					mDBSource = value;

					this.RaiseNotifyPropertyChanged("DBSource");
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Runs the base checks first. When EntityHelper.CheckEMail rejects Receiver, it then
		/// appends an error message built with -1, MessageType.Error and MailConfig.SenderEmail.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			if (!EntityHelper.CheckEMail(this.Receiver))
			{
				messageList.Add(new MessageItem("Inserire un indirizzo mail valido",
					-1,
					MessageType.Error,
					this.MailConfig.SenderEmail));
			}
		}
		#endregion
	}
	#endregion
}
