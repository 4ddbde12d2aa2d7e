/*
 * Abstract report entity that adds a year and a GestioneAttivitaSeparate flag to
 * InvioMailBaseReportEntity. It requires each subclass to supply its TipoStampaIva through
 * TipoStampaIvaAnnuale. Validation runs the base checks first and then reports an error if Anno is
 * still zero.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Linq.Expressions;
using System.Xml.XPath;

using Pellarex.Common;

namespace Pellarex.Contabilita
{
	#region DichiarazioneIvaReportEntity
	#pragma warning disable 1591
	[DataContract(Name = "DichiarazioneIvaReportEntity",Namespace = "http://www.pellarex.it/entity")]
	public abstract class DichiarazioneIvaReportEntity : InvioMailBaseReportEntity
	{
		#region Private Fields
		private	short	mAnno;
		private	bool	mGestioneAttivitaSeparate;
		#endregion

		#region Constructors
		public DichiarazioneIvaReportEntity(){
		}
		#endregion
		
		#region Public Properties
		/// <summary>
		/// Anno is declared as an Equal filter on field Anno of COGIVALiquidazioni in the
		/// RecordSelections group. It is virtual, so a subclass may override how it is read and
		/// stored.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "Anno", TableName = "COGIVALiquidazioni", Operator = Operator.Equal, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName="Anno")]
		public virtual short	Anno
		{
			get{return mAnno;}
			set
			{
				if(mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}
		/// <summary>
		/// Unlike Anno, this flag carries no DataParameter or MapInputProperty attribute.
		/// </summary>
		[DataMember]
		public bool	GestioneAttivitaSeparate
		{
			get{return mGestioneAttivitaSeparate;}
			set
			{
				if(mGestioneAttivitaSeparate != value)
				{
					RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
					mGestioneAttivitaSeparate = value;
					RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
				}
			}
		}
		#endregion

		/// <summary>
		/// Abstract and read-only, so every concrete subclass must return its own value.
		/// </summary>
		public abstract TipoStampaIva TipoStampaIvaAnnuale { get; }
        protected override void OnIsValid(MessageList messageList)
		{
			// The base checks run first, so their messages come before the Anno error in the list.
			base.OnIsValid(messageList);

            // Zero is the default of a short, so a new entity fails validation until Anno is set.
            // The message is an Error bound to the "Anno" property.
            if ( Anno == 0 )
            {
                messageList.Add(new MessageItem("Indicare l'Anno in cui effettuare l'elaborazione", -1, "Anno",MessageType.Error));
            }
		}
	}
	#pragma warning restore 1591
	#endregion
}
