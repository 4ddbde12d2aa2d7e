/*
 * Runs a query whose result is exported to Excel. After loading, it takes the export path from the
 * client and prechecks a template. Before "Execute" it validates the template choice, the
 * mandatory filters and the target file, then asks the server for a binary result that it hands to
 * a client custom command together with the path. OnDataSlaveChanged unchecks the other templates
 * whenever one is checked, using EnterTemplateCheck to keep its own changes from starting another
 * pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Gestisce una interrogazione dati con esportazione in excel
	/// </summary>
	public class ExcelDataQueryManager : UIManagerBase
	{
        /// <summary>
        /// Created in OnInit; required by Execute.
        /// </summary>
        private ExcelDataQueryServerCommand mServerCommand;
        string mTemplateNameCheck { get; set; } = string.Empty;
        /// <summary>
        /// Guard flag: cleared while OnDataSlaveChanged unchecks the other templates, so those
        /// nested IsChecked changes do not start another pass, then set again.
        /// </summary>
        public bool EnterTemplateCheck { get; set; } = true;
        public ExcelDataQueryManager()
		{
		}

		public ExcelDataQueryEntity Entity
		{
            get { return (mEntity as ExcelDataQueryEntity); }
        }

        public ModalControlDescriptor MultipleSeletionControlDescriptor { get; protected set; }


		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<ExcelDataQueryServerCommand>();
		}

        /// <summary>
        /// The export path comes from the client. The mandatory template is checked first,
        /// otherwise the one named "Standard", so at most one starts checked.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.ExportTo = ClientCommand.CustomCommand<string>("GetExportToPath");

            // If several templates are mandatory, only the first one found is checked.
            ExcelDataQueryTempleteEntity mandatoryTemplate = Entity.ExcelDataQueryTempleteEntities.FirstOrDefault(x => x.IsMandatory);
            if (mandatoryTemplate != null)
            {
                mandatoryTemplate.IsChecked = true;
            }
            else
            {
                ExcelDataQueryTempleteEntity standardTemplate = Entity.ExcelDataQueryTempleteEntities.FirstOrDefault(x => x.TemplateName == "Standard");
                if (standardTemplate != null)
                {
                    standardTemplate.IsChecked = true;
                }
            }
        }

		protected override MessageList OnBeforeAction(string action)
		{
			MessageList messages = base.OnBeforeAction(action);
			// A null base result is replaced so errors can always be added.
			if (messages == null) messages = new MessageList();

			if (action=="Execute")
			{
                if (!Entity.ExcelDataQueryTempleteEntities.Any(x => x.IsChecked))
                {
                    messages.Add(new MessageItem("Selezionare un template per l'esportazione dati", -1, MessageType.Error));
                }
                

                foreach (ExcelDataQueryFilterEntity entity in Entity.Filters)
                {
                    // Boolean filters are exempt even when mandatory, so a default value on them
                    // is never reported.
                    if (entity.IsMandatory && DBHelper.IsDefaultValues(entity.Value) && entity.FilterType != ExcelDataQueryFilterType.Boolean)
                    {
                        messages.Add(new MessageItem("Inserire il valore per " + entity.FieldName, -1, MessageType.Error));
                    }
                }

                if (string.IsNullOrEmpty(Entity.ExportTo))
                {
                    messages.Add(new MessageItem("Attenzione inserire il nome del file da salvare", -1, MessageType.Error));
                }
                else
                {
                    // The target is probed by opening it for writing; FileInfo.OpenWrite creates
                    // the file if it does not exist. An IOException or denied access becomes an
                    // error message carrying the system text, while any other exception gets the
                    // path attached and is rethrown.
                    FileInfo file = new FileInfo(Entity.ExportTo);
                    FileStream stream = null;
                    try
                    {
                        stream = file.OpenWrite();
                        if (!stream.CanWrite)
                        {
                            messages.Add(new MessageItem("Attenzione il file non può essere sovrascritto selezionarne un altro", -1, MessageType.Error));
                        }
                    }                   
                    catch (IOException ex)
                    {
                        messages.Add(new MessageItem("Attenzione il file non può essere sovrascritto selezionarne un altro: {0}", -1, MessageType.Error, ex.Message));
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        messages.Add(new MessageItem("Attenzione il file non può essere sovrascritto selezionarne un altro: {0}", -1, MessageType.Error, ex.Message));
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("ExportTo", Entity.ExportTo);
                        throw;
                    }
                    finally 
                    {
                        // Closed in finally so the probe leaves no open handle on the file the
                        // client will later write.
                        if (stream != null)
                        {
                            stream.Close(); 
                        }
                    }
                }
			}

			return messages;
		}

        protected override void OnAction(string action)
        {
            
            if (action == "Execute")
            {
                // A null result, or one that is not a BinaryResultEntity, is reported to the user
                // as an empty result.
                BinaryResultEntity res = mServerCommand.ExecuteAction("Execute", Entity) as BinaryResultEntity;
                if (res != null)
                {
                    if (!res.MessageList.HasErrors)
                    {
                        // The server marks an empty query with the "ResultEmpty" data key; only
                        // when it is false is the binary result handed to the client with the
                        // path.
                        if (res.Data.Get<bool>("ResultEmpty"))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("L'elaborazione non ha restituito dati", -1));
                        }
                        else 
                        {
                            ClientCommand.CustomCommand("SalvaELanciaExcel", Entity.ExportTo, res);
                        }
                    } 
                }
                else
                {
                    ClientCommand.ShowUserMessage(new TextItem("L'elaborazione non ha restituito dati", -1));
                }
            }
            else base.OnAction(action);
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Base handling runs first, then the single-check rule below.
            base.OnDataSlaveChanged(e);

            if (e.DataSlave=="ExcelDataQueryTempleteEntities")
            {
                if (e.Property == "IsChecked")
                {
                    ExcelDataQueryTempleteEntity template = e.CurrentItem as ExcelDataQueryTempleteEntity;

                    // Only checking a template starts the pass; unchecking one leaves the others
                    // alone, so none may end up checked. Example: checking B while A is checked
                    // clears A's IsChecked and IsSelected and marks B as selected.
                    if (this.EnterTemplateCheck && template.IsChecked)
                    {
                        // Lazily filtered and walked once by the loop below.
                        IEnumerable<ExcelDataQueryTempleteEntity> others = Entity.ExcelDataQueryTempleteEntities.Where(x => x != template);
                        this.EnterTemplateCheck = false;
                        foreach (ExcelDataQueryTempleteEntity other in others)
                        {
                            other.IsChecked = false;
                            other.IsSelected = false;
                        }
                        template.IsSelected = true;
                        this.EnterTemplateCheck = true;
                    }
                }
            }
        }
    }
}
