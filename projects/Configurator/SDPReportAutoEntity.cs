/*
 * Holds an automatic report: the report file name, folder and binary content, a template data
 * source and an SDP flag, on top of the shared report settings it inherits. Its OnIsValid runs the
 * inherited checks first, then adds its own rules for filters, Parent, Description and PanelType.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	[DataContract]
	public class SDPReportAutoEntity : SDPReportEntityBase
	{
		string mReportFileName;
		string mReportFileFolder;
		BinaryResultEntity mReportFileBuffer;
		string mTemplateDbSource;

		public SDPReportAutoEntity()
		{

		}

		protected override void OnIsValid(MessageList messageList)
		{
			// Runs first, so the inherited messages appear before the ones added here.
			base.OnIsValid(messageList);
			// The filter check applies only to entities that are Added or Modified. Unchanged ones
			// are not checked for filters.
			if (State == Pellarex.EstroAF.EntityState.Added || State == Pellarex.EstroAF.EntityState.Modified)
			{
				// Counts every filter not marked Deleted. If all three filters are Deleted, the
				// count is zero and the error is added.
				if(ReportFilters.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted).Count() ==0)
				{
					messageList.Add(new MessageItem("Si sta salvando senza aver impostato nessun filtro, la maschera risulterà vuota.", -1, MessageType.Error));
				}
			}
			// IsNullOrWhiteSpace treats a Parent of only spaces as missing.
			if (string.IsNullOrWhiteSpace(Parent))
			{
				messageList.Add(new MessageItem("Il valore Padre è richiesto", -1, MessageType.Error, new string[] { "Parent" }));
			}
			if (string.IsNullOrWhiteSpace(Description))
			{
				messageList.Add(new MessageItem("Il valore Descrizione è richiesto", -1, MessageType.Error, new string[] { "Description" }));
			}
			// PanelType.None is rejected, so a display mode must be chosen explicitly.
			if (PanelType == PanelType.None)
			{
				messageList.Add(new MessageItem("Impostare la modalità di visualizzazione", -1, MessageType.Error, new string[] { "PanelType" }));

			}
		}

		[DataMember]
		public string ReportFileName
		{
			get { return mReportFileName; }
			set
			{
				if (mReportFileName != value)
				{
					RaiseNotifyPropertyChanging("ReportFileName");
					mReportFileName = value;
					RaiseNotifyPropertyChanged("ReportFileName");
				}
			}
		}

		[DataMember]
		public string ReportFileFolder
		{
			get { return mReportFileFolder; }
			set
			{
				if (mReportFileFolder != value)
				{
					RaiseNotifyPropertyChanging("ReportFileFolder");
					mReportFileFolder = value;
					RaiseNotifyPropertyChanged("ReportFileFolder");
				}
			}
		}

		[DataMember]
		public BinaryResultEntity ReportFileBuffer
		{
			get
			{
				return mReportFileBuffer;
			}
			set
			{
				if (!ReferenceEquals(mReportFileBuffer, value))
				{
					RaiseNotifyPropertyChanging("ReportFileBuffer");
					mReportFileBuffer = value;
					RaiseNotifyPropertyChanged("ReportFileBuffer");
				}
			}
		}

		[DataMember]
		public string TemplateDbSource
		{
			get { return mTemplateDbSource; }
			set
			{
				if (mTemplateDbSource != value)
				{
					RaiseNotifyPropertyChanging("TemplateDbSource");
					mTemplateDbSource = value;
					RaiseNotifyPropertyChanged("TemplateDbSource");
				}
			}
		}
		/// <summary>
		/// Auto-property with no change notification, unlike the other members. Setting it raises
		/// no events, but it is still serialized.
		/// </summary>
		[DataMember]
		public bool SDP { get; set; }
	}
}
