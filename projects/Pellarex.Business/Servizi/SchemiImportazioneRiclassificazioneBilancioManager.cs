/*
 * Builds the field rows of a balance-sheet reclassification import schema from the header row of
 * an Excel workbook the user picks. The import is allowed only while the schema is new or changed,
 * and it asks for confirmation when rows exist. It then reads the first worksheet's header texts
 * and hands them to MatchCampiImportazione, which replaces all rows with one per non-blank header,
 * linked to a catalogue field when the name matches. CodConto and Descrizione rows are always
 * mandatory, while the GestisciTotaliSuTitolo flag decides whether TipoConto or Formato is too.
 * The same rule is applied on import and when a field is picked by hand.
 */
namespace Pellarex.Servizi
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public class SchemiImportazioneRiclassificazioneBilancioManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is what MatchCampiImportazione loads the catalogue with,
        /// so an import needs OnInit to have run.
        /// </summary>
        protected CardCommand mServerCommand;

        public SchemiImportazioneRiclassificazioneBilancioManager()
        {
        }

        public new SchemiImportazioneRiclassificazioneBilancioEntity Entity
        {
            get
            {
                return this.mEntity as SchemiImportazioneRiclassificazioneBilancioEntity;
            }
        }

        #region Tab1
        public GridControlDescriptor Righe { get; protected set; }
        public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // Adding is off, so every row comes from InserisciRiga during an import.
            this.Righe.AllowAddNew = false;
            this.Righe.BeforeDelete = this.Righe_BeforeDelete;
            this.Righe_CodiceCampo.BrowserFilter = this.Righe_CodiceCampo_BrowserFilter;
            this.Righe_CodiceCampo.ViewName = "CampiSchemiImportazioneFile";
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "ImportaStrutturaXls")
            {
                // The action is enabled only for a schema whose EntityState is Added or Modified.
                return (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified);
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ret = new MessageList();

            // A schema with no rows imports without asking. With rows, a No answer returns an
            // error item, which carries the refusal back to the caller.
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
                // On a change of CodiceCampo, the row's description is taken from the last lookup
                // result, or blanked when the code is cleared.
                RigaSchemaImportazione r = e.CurrentItem as RigaSchemaImportazione;

                if (!string.IsNullOrWhiteSpace(r.CodiceCampo))
                {
                    r.Descrizione = this.Righe_CodiceCampo.LastBrowserResult.Description;

                    // These codes are mandatory regardless of the flag below.
                    if (r.CodiceCampo == "CodConto" || r.CodiceCampo == "Descrizione")
                    {
                        r.Obbligatorio = true;
                    }

                    // The flag is read when the code is set. With GestisciTotaliSuTitolo true,
                    // picking TipoConto marks the row mandatory and Formato does not; with it
                    // false, the reverse. Obbligatorio is never cleared here.
                    if (this.Entity.GestisciTotaliSuTitolo)
                    {
                        if (r.CodiceCampo == "TipoConto")
                        {
                            r.Obbligatorio = true;
                        }
                    }
                    else
                    {
                        if (r.CodiceCampo == "Formato")
                        {
                            r.Obbligatorio = true;
                        }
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

            // A CodConto row receives a CancelMessage, which refuses the delete. Descrizione,
            // TipoConto and Formato rows can still be deleted even when mandatory.
            if (riga.CodiceCampo == "CodConto")
            {
                arg.CancelMessage = new TextItem("Riga non Cancellabile");
            }
        }

        protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
        {
            // Lookups show only catalogue fields whose TipoFamiglia matches the schema's.
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, Pellarex.EstroAF.DataType.Int, Operator.Equal, Entity.TipoFamiglia));
        }
        #endregion

        private void ImportaStrutturaXls()
        {
            // Uses the file dialog named SelezioneFileXlsListini. A null or blank result leaves
            // the schema as it was.
            string filePath = this.ClientCommand.ShowModal<string>("SelezioneFileXlsListini", null);

            if (filePath != null)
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
                        // Only an exception of exactly type IOException, such as a locked file, is
                        // reported to the user with the path in {0}. Subclasses, a workbook with
                        // no worksheets, and any other failure propagate.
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
            // An empty header list changes nothing. Otherwise all rows are removed up front, so an
            // empty catalogue leaves the grid with no rows.
            if (headerXls.Count > 0)
            {
                this.RimuoviRigheSchema();

                List<Pellarex.Common.CampoImportazioneRiclassificazioneBilancio> campi = Common.AlbeTorCommon.GetCampoImportazioneRiclassificazioneBilancioArray(this.mServerCommand.AlbeTor);

                if (campi.Count > 0)
                {
                    foreach (string campoHeader in headerXls)
                    {
                        if (!string.IsNullOrWhiteSpace(campoHeader))
                        {
                            // Headers match case-insensitively on Codice or Descrizione, and the
                            // first hit wins: CODCONTO matches Codice CodConto. Blank headers are
                            // skipped, unmatched headers still produce a row, and repeated headers
                            // produce repeated rows.
                            var campo = campi.Where(a => a.Codice.ToLower() == campoHeader.ToLower() || a.Descrizione.ToLower() == campoHeader.ToLower()).FirstOrDefault();

                            this.InserisciRiga(campoHeader, campo);
                        }
                    }
                }
            }
        }

        private void InserisciRiga(string campoHeader, Pellarex.Common.CampoImportazioneRiclassificazioneBilancio campo)
        {
            RigaSchemaImportazioneRiclassificazioneBilancio nr = null;

            // The row is added before it is filled. CodiceSchema ties it to this schema, and
            // DescrizioneXls keeps the header as read.
            nr = this.Entity.Righe.CreateRow();

            this.Entity.Righe.Add(nr);

            nr.CodiceSchema = this.Entity.CodiceSchema;
            nr.DescrizioneXls = campoHeader;

            if (campo != null)
            {
                nr.CodiceCampo = campo.Codice;
                nr.Descrizione = campo.Descrizione;

                // Same rule as OnDataSlaveChanged. For example, with GestisciTotaliSuTitolo false
                // and headers CodConto, TipoConto and Formato, the CodConto and Formato rows
                // become mandatory and TipoConto stays optional. Codes outside these four leave
                // Obbligatorio unset.
                switch (campo.Codice)
                {
                    case "CodConto":
                    case "Descrizione":
                        nr.Obbligatorio = true;
                        break;
                    case "TipoConto":
                        if (this.Entity.GestisciTotaliSuTitolo)
                        {
                            nr.Obbligatorio = true;
                        }
                        break;
                    case "Formato":
                        if (!this.Entity.GestisciTotaliSuTitolo)
                        {
                            nr.Obbligatorio = true;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void RimuoviRigheSchema()
        {
            // Removing from a ToList snapshot avoids changing the collection during its own
            // enumeration.
            foreach (var r in this.Entity.Righe.ToList())
            {
                this.Entity.Righe.Remove(r);
            }
        }

        private List<string> GetHeaderColumns(OfficeOpenXml.ExcelWorksheet sheet)
        {
            List<string> cols = new List<string>();

            // Spans from the used range's first cell to row 1 across to its last column, which is
            // the header row when data starts on row 1. For a used range B1:E30 that is B1:E1,
            // read in column order.
            OfficeOpenXml.ExcelRange range = sheet.Cells[sheet.Dimension.Start.Row, sheet.Dimension.Start.Column, 1, sheet.Dimension.End.Column];

            foreach (var cell in range)
            {
                cols.Add(cell.Text);
            }

            return cols;
        }
    }
}
