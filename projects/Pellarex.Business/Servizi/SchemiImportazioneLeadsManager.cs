/*
 * Builds the field rows of a lead import schema from the header row of an Excel workbook the user
 * picks. The import action is allowed only while the schema is new or changed, and it asks for
 * confirmation when rows already exist. It then opens the first worksheet and passes the header
 * texts to MatchCampiImportazione. That method clears the grid and adds one row per non-blank
 * header, linking each row to a catalogue field when the name matches. OnInit must run first
 * because it creates the command used to load the catalogue.
 */
namespace Pellarex.Servizi
{
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class SchemiImportazioneLeadsManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. MatchCampiImportazione reads its AlbeTor to load the field catalogue,
        /// so this stays null until OnInit has run.
        /// </summary>
        protected CardCommand mServerCommand;

        public SchemiImportazioneLeadsManager()
        {
        }

        /// <summary>
        /// Hides the base Entity with the typed schema. The as cast yields null if mEntity holds
        /// another entity type.
        /// </summary>
        public new SchemiImportazioneLeadsEntity Entity
        {
            get
            {
                return this.mEntity as SchemiImportazioneLeadsEntity;
            }
        }

        #region Tab1
        public GridControlDescriptor Righe { get; protected set; }
        public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // With adding disabled, rows in this grid come only from InserisciRiga during an
            // import.
            this.Righe.AllowAddNew = false;
            this.Righe.BeforeDelete = this.Righe_BeforeDelete;
            this.Righe_CodiceCampo.BrowserFilter = this.Righe_CodiceCampo_BrowserFilter;
            this.Righe_CodiceCampo.ViewName = "CampiSchemiImportazioneFile";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            // Import is offered only while EntityState is Added or Modified.
            if (action == "ImportaStrutturaXls")
            {
                return (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified);
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ret = new MessageList();

            // The prompt appears only when rows exist, because the import removes them all.
            // Answering No puts an error item in the returned list, which is how the refusal is
            // reported back.
            if (action == "ImportaStrutturaXls" && this.Entity.Righe.Count() > 0)
            {
                if (this.ClientCommand.ShowUserMessage(new TextItem("Eseguendo l'importazione della struttura, i campi precedentemente inseriti verranno eliminati.\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    ret.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                }
            }
            return ret;
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.Property == "CodiceCampo")
            {
                // Runs when a row's field code changes. The description is copied from the last
                // lookup result, not from the catalogue.
                RigaSchemaImportazioneLeads r = e.CurrentItem as RigaSchemaImportazioneLeads;

                if (!string.IsNullOrWhiteSpace(r.CodiceCampo))
                {
                    r.Descrizione = this.Righe_CodiceCampo.LastBrowserResult.Description;

                    // Same rule as in InserisciRiga, so a RagioneSociale row is mandatory whether
                    // imported or picked by hand. Obbligatorio is only ever set to true here.
                    if (r.CodiceCampo == "RagioneSociale")
                    {
                        r.Obbligatorio = true;
                    }
                }
                else
                {
                    r.Descrizione = string.Empty;
                }
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "ImportaStrutturaXls")
            {
                this.ImportaStrutturaXls();
            }
        }

        private void Righe_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaSchemaImportazione riga = arg.CurrentItem as RigaSchemaImportazione;

            // Setting CancelMessage is how the delete is refused. Any other row gets no message.
            if(riga.CodiceCampo == "RagioneSociale")
            {
                arg.CancelMessage = new TextItem("Riga non Cancellabile");
            }
        }

        protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the lookup to fields whose TipoFamiglia equals the schema's own.
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, Pellarex.EstroAF.DataType.Int, Operator.Equal, Entity.TipoFamiglia));
        }
        #endregion

        private void ImportaStrutturaXls()
        {
            // Both a null and a blank path end the import with no change.
            string filePath = this.ClientCommand.ShowModal<string>("SelezioneFileSchemaImportazioneLeads", null);

            if(filePath != null)
            {
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    FileInfo nfi = new FileInfo(filePath);

                    try
                    {
                        OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage(nfi);

                        var wBook = package.Workbook;

                        if (wBook != null)
                        {
                            var wSheet = wBook.Worksheets.First();

                            List<string> headerXls = this.GetHeaderColumns(wSheet);

                            this.MatchCampiImportazione(headerXls);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exact-type test turns only a plain IOException into a user message,
                        // with the path filled into {0}. Subclasses and all other exceptions,
                        // including First failing on a workbook with no sheets, propagate.
                        if (ex.GetType() == typeof(IOException))
                        {
                            MessageList messages = new MessageList();

                            messages.Add(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, MessageType.Error, filePath));
                            this.ClientCommand.ShowUserMessage(new TextItem("Errore"), messages);
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }
            }
        }

        private void MatchCampiImportazione(List<string> headerXls)
        {
            // An empty header list leaves existing rows untouched. Otherwise every row is removed
            // before the catalogue is read, so an empty catalogue leaves the grid empty.
            if (headerXls.Count > 0)
            {
                this.RimuoviRigheSchema();

                List<Pellarex.Common.CampoImportazioneLeads> campi = Common.AlbeTorCommon.GetCampoImportazioneLeadsArray(this.mServerCommand.AlbeTor, Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.AnagraficaLead);

                if (campi.Count > 0)
                {
                    foreach (string campoHeader in headerXls)
                    {
                        if (!string.IsNullOrWhiteSpace(campoHeader))
                        {
                            // Matching is case-insensitive on Codice or Descrizione, and the first
                            // hit wins: a header RAGIONESOCIALE matches Codice RagioneSociale.
                            // Unmatched headers still get a row, blank headers get none, and
                            // duplicated headers give duplicated rows.
                            var campo = campi.Where(a => a.Codice.ToLower() == campoHeader.ToLower() || a.Descrizione.ToLower() == campoHeader.ToLower()).FirstOrDefault();

                            this.InserisciRiga(campoHeader, campo);
                        }
                    }
                }
            }
        }

        private void InserisciRiga(string campoHeader, Pellarex.Common.CampoImportazioneLeads campo)
        {
            RigaSchemaImportazioneLeads nr = null;

            // CodiceSchema ties the new row to the schema being edited, and DescrizioneXls keeps
            // the header text exactly as it was read.
            nr = this.Entity.Righe.CreateRow();

            this.Entity.Righe.Add(nr);

            nr.CodiceSchema = this.Entity.CodiceSchema;
            nr.DescrizioneXls = campoHeader;

            // Without a match, CodiceCampo and Descrizione stay unset, so the user picks the field
            // in the grid.
            if(campo != null)
            {
                nr.CodiceCampo = campo.Codice;
                nr.Descrizione = campo.Descrizione;

                if (campo.Codice == "RagioneSociale")
                {
                    nr.Obbligatorio = true;
                }
            }
        }

        private void RimuoviRigheSchema()
        {
            // ToList takes a snapshot, so removing rows does not alter the collection being
            // enumerated.
            foreach (var r in this.Entity.Righe.ToList())
            {
                this.Entity.Righe.Remove(r);
            }
        }

        private List<string> GetHeaderColumns(OfficeOpenXml.ExcelWorksheet sheet)
        {
            List<string> cols = new List<string>();

            // Spans from the used range's first cell to row 1 across to its last column. For a
            // used range A1:D20 this is A1:D1, giving four texts in column order when all four
            // cells are filled.
            OfficeOpenXml.ExcelRange range = sheet.Cells[sheet.Dimension.Start.Row, sheet.Dimension.Start.Column, 1, sheet.Dimension.End.Column];

            foreach (var cell in range)
            {
                cols.Add(cell.Text);
            }

            return cols;
        }
    }
}
