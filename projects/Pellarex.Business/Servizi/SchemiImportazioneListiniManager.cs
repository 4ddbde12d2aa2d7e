/*
 * Builds the field rows of a price-list import schema from the header row of an Excel workbook the
 * user picks. The import action opens the first worksheet and reads its header texts.
 * MatchCampiImportazione then replaces every existing row with one row per non-blank header,
 * linked to a catalogue field when the name matches. OnAllowAction and OnBeforeAction are not
 * overridden here, so there is no confirmation step before rows are replaced. CodArt and
 * ValoreUnitario rows become mandatory both on import and on manual choice, while only the CodArt
 * row cannot be deleted.
 */
namespace Pellarex.Servizi
{
    using Pellarex.EstroAF;
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;
    using Pellarex.Enum;

    public class SchemiImportazioneListiniManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used for its AlbeTor when the field catalogue is loaded, so OnInit
        /// must run before any import.
        /// </summary>
        protected CardCommand mServerCommand;

        public SchemiImportazioneListiniManager()
        {
        }

        public new SchemiImportazioneListiniEntity Entity
        {
            get
            {
                return this.mEntity as SchemiImportazioneListiniEntity;
            }
        }


        #region Tab1
        public GridControlDescriptor Righe { get; protected set; }
        public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }
        public ComboControlDescriptor TipoDecodifica { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // Rows are never added through the grid. InserisciRiga creates them during an import.
            this.Righe.AllowAddNew = false;
            this.Righe.BeforeDelete = this.Righe_BeforeDelete;
            this.Righe_CodiceCampo.BrowserFilter = this.Righe_CodiceCampo_BrowserFilter;
            this.Righe_CodiceCampo.ViewName = "CampiSchemiImportazioneFile";

            // The list is cleared first so that 3 is the only hidden value, whatever was there
            // before.
            this.TipoDecodifica.HiddenValues.Clear();
            this.TipoDecodifica.HiddenValues.Add(3);
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.Property == "CodiceCampo")
            {
                // The description comes from the last lookup result. Clearing the code blanks it
                // instead.
                RigaSchemaImportazione r = e.CurrentItem as RigaSchemaImportazione;

                if (!string.IsNullOrWhiteSpace(r.CodiceCampo))
                {
                    r.Descrizione = this.Righe_CodiceCampo.LastBrowserResult.Description;

                    // Same two codes that InserisciRiga marks, so imported and hand-picked rows
                    // follow one rule. Obbligatorio is never reset to false here.
                    if(r.CodiceCampo == "CodArt" || r.CodiceCampo == "ValoreUnitario")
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

            // Only a CodArt row gets a CancelMessage, which refuses the delete. A ValoreUnitario
            // row, though mandatory, can still be deleted.
            if (riga.CodiceCampo == "CodArt")
            {
                arg.CancelMessage = new TextItem("Riga non Cancellabile");
            }
        }

        protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, Pellarex.EstroAF.DataType.Int, Operator.Equal, Entity.TipoFamiglia));
            // Within the schema's family, this also drops the field whose Codice is
            // UtilizzaScalaQta from the lookup.
            arg.Filters.Add(new DataParameter("IgnoraScalaQta", "Codice", null, Pellarex.EstroAF.DataType.String, Operator.NotEqual, "UtilizzaScalaQta"));
        }
        #endregion

        private void ImportaStrutturaXls()
        {
            // A null or blank path from the modal ends the import with nothing changed.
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
                        // Only an exception of exactly type IOException is shown to the user, with
                        // the file path in {0}. Every other type, subclasses included, is
                        // rethrown.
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
            // No headers means no change. Otherwise all rows go first, and an empty catalogue
            // leaves none.
            if (headerXls.Count > 0)
            {
                this.RimuoviRigheSchema();

                List<Pellarex.Common.CampoImportazioneListini> campi = Common.AlbeTorCommon.GetCampoImportazioneListiniArray(this.mServerCommand.AlbeTor);

                if (campi.Count > 0)
                {
                    foreach (string campoHeader in headerXls)
                    {
                        if (!string.IsNullOrWhiteSpace(campoHeader))
                        {
                            // Case-insensitive match on Codice or Descrizione, with the first hit
                            // winning: a header CODART matches Codice CodArt. Blank headers are
                            // skipped, while unmatched ones still get a row carrying only
                            // DescrizioneXls.
                            var campo = campi.Where(a => a.Codice.ToLower() == campoHeader.ToLower() || a.Descrizione.ToLower() == campoHeader.ToLower()).FirstOrDefault();

                            this.InserisciRiga(campoHeader, campo);
                        }
                    }
                }
            }
        }

        private void InserisciRiga(string campoHeader, Pellarex.Common.CampoImportazioneListini campo)
        {
            RigaSchemaImportazione nr = null;

            // The row joins the collection before its values are set. CodiceSchema is copied from
            // the schema so the row belongs to it.
            nr = this.Entity.Righe.CreateRow();

            this.Entity.Righe.Add(nr);

            nr.CodiceSchema = this.Entity.CodiceSchema;
            nr.DescrizioneXls = campoHeader;

            if (campo != null)
            {
                nr.CodiceCampo = campo.Codice;
                nr.Descrizione = campo.Descrizione;

                if(campo.Codice == "CodArt" || campo.Codice == "ValoreUnitario")
                {
                    nr.Obbligatorio = true;
                }
            }
        }

        private void RimuoviRigheSchema()
        {
            // Iterating a ToList snapshot keeps Remove from changing the sequence being walked.
            foreach (var r in this.Entity.Righe.ToList())
            {
                this.Entity.Righe.Remove(r);
            }
        }

        private List<string> GetHeaderColumns(OfficeOpenXml.ExcelWorksheet sheet)
        {
            List<string> cols = new List<string>();

            // The range runs from the used range's start to row 1 across to its last column. With
            // data in A1:F50 that is A1:F1, and Text yields each header as displayed.
            OfficeOpenXml.ExcelRange range = sheet.Cells[sheet.Dimension.Start.Row, sheet.Dimension.Start.Column, 1, sheet.Dimension.End.Column];

            foreach (var cell in range)
            {
                cols.Add(cell.Text);
            }

            return cols;
        }
    }
}
