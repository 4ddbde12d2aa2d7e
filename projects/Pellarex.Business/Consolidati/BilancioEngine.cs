/*
 * Builds consolidated financial statement reports as Excel files. Read fills the entity's option
 * lists: companies, Excel models and, for some report types, periods. Action then turns the
 * checked entries into comma-separated code strings and runs a stored procedure, chosen from the
 * report type, into a temporary table. It writes that table onto a worksheet of a copy of the
 * selected model's template. EstraiCodici is the shared helper that turns a checkbox list into
 * codes, and Action relies on the lists that Read stored on the same entity.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using OfficeOpenXml;

namespace Pellarex.Consolidati
{
    public class BilancioEngine : ActionViewEngineBase
    {
        protected BilancioEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity; the as cast yields null when the base entity is not a
        /// BilancioEntity.
        /// </summary>
        public BilancioEntity Entity => mEntity as BilancioEntity;

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // base.Read must run first because it supplies mEntity, which Entity and every later
            // step read.
            mEntity = base.Read(param);
            var db = DataDBFactory.DBCreate();
            var sqlAziende = new StringBuilder();
            // Intercompany reconciliation lists every company in the perimeter, while the other
            // report types filter companies by user.
            if (Entity.TipoBilancioConsolidato == TipologiaBilancioConsolidato.QuadraturaIntercompany)
            {
                sqlAziende.Append("SELECT  CodiceStringa = CNSPerimetroConsolidamento.CodAzienda, CNSPerimetroConsolidamento.Descrizione FROM CNSPerimetroConsolidamento");
                sqlAziende.Append(" ORDER BY  Descrizione");
            }
            else
            {
                sqlAziende.Append("SELECT  CodiceStringa = CNSPerimetroConsolidamento.CodAzienda, CNSPerimetroConsolidamento.Descrizione FROM CNSPerimetroConsolidamento");
                sqlAziende.Append(" LEFT JOIN CNSUtentiTesta       ON CNSUtentiTesta.UtenteLogin = $USER");
                sqlAziende.Append(" LEFT JOIN CNSUtentiRighe       ON CNSUtentiTesta.IdUtente = CNSUtentiRighe.IdUtente   AND CNSUtentiRighe.Tipo = 1");
                // A login with no header row sees all companies; a login with a header sees only
                // companies whose code matches one of its rows of Tipo 1.
                sqlAziende.Append(" WHERE(CNSUtentiTesta.UtenteLogin IS NULL OR(CNSUtentiTesta.UtenteLogin IS NOT NULL AND CNSPerimetroConsolidamento.CodAzienda = CNSUtentiRighe.Valore))");
                sqlAziende.Append(" ORDER BY  Descrizione");
            }

            var aziende = db.ExecuteRead<List<RigaLista>>(sqlAziende.ToString());
            Entity.ListaAziende = new ObservableList<RigaLista>(aziende);
            // Models are the Excel schemas registered for this report type, keyed by IdSchema into
            // CodiceNumerico.
            var modello = db.ExecuteRead<List<RigaLista>>("SELECT CodiceNumerico = IdSchema, Descrizione FROM CNSSchemiExcel WHERE Tipo = @Tipo",
                new DataParameter("@Tipo", DataType.Int, Entity.TipoBilancioConsolidato));
            Entity.ListaModelli = new ObservableList<RigaLista>(modello);
            // Consolidated statements and notes get no period list, because Action reads their
            // single Periodo value instead.
            if (Entity.TipoBilancioConsolidato != TipologiaBilancioConsolidato.BilancioConsolidato && Entity.TipoBilancioConsolidato != TipologiaBilancioConsolidato.NotaIntegrativa)
            {
                var sql = @"SELECT CodiceStringa = CodPeriodo, Descrizione FROM CNSPeriodi";
                var periodi = db.ExecuteRead<List<RigaLista>>(sql);
                // Any type reaching this point other than BilancioVerifica is cast to the
                // intercompany entity.
                if (Entity.TipoBilancioConsolidato == TipologiaBilancioConsolidato.BilancioVerifica)
                    ((BilancioVerificaEntity)Entity).ListaPeriodi = new ObservableList<RigaLista>(periodi);
                else
                    ((BilancioQuadraturaIntercompanyEntity)Entity).ListaPeriodi = new ObservableList<RigaLista>(periodi);
            }

            return mEntity;
        }

        protected virtual string GetSPName()
        {
            switch (Entity.TipoBilancioConsolidato)
            {
                case TipologiaBilancioConsolidato.BilancioConsolidato:
                case TipologiaBilancioConsolidato.BilancioVerifica:
                    return "CNSElaboraBilanci";
                case TipologiaBilancioConsolidato.QuadraturaIntercompany:
                    return "CNSQuadraturaBilancio";
                case TipologiaBilancioConsolidato.NotaIntegrativa:
                    return "CNSNotaIntegrativa";
            }

            return "";
        }
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            // Execute is the only supported action; any other name throws NotSupportedException.
            if (actionName == "Execute")
            {
                var parametri = Entity.GetDataParameters(actionName);
                // Companies become a comma-separated code string: checked A01 and B02 give
                // "A01,B02", and with none checked every listed company is sent.
                var aziende = EstraiCodici(Entity.ListaAziende.ToList(), false);

                EstraiCodici(Entity.ListaModelli.ToList(), true);

                var periodi = String.Empty;
                // Periods come either from a single Periodo field or from the checked period list,
                // depending on the type; an unlisted type leaves them empty.
                switch (Entity.TipoBilancioConsolidato)
                {

                    case TipologiaBilancioConsolidato.BilancioConsolidato:
                        periodi = ((BilancioConsolidatoEntity)Entity).Periodo;
                        parametri.Add(new DataParameter("@Verifica",DataType.Boolean, false));
                        break;
                    case TipologiaBilancioConsolidato.QuadraturaIntercompany:
                        periodi = EstraiCodici((((BilancioQuadraturaIntercompanyEntity)Entity).ListaPeriodi).ToList(), true);
                        break;
                    case TipologiaBilancioConsolidato.BilancioVerifica:
                        periodi = EstraiCodici((((BilancioVerificaEntity)Entity).ListaPeriodi).ToList(), true);
                        parametri.Add(new DataParameter("@Verifica", DataType.Boolean, true));
                        break;
                    case TipologiaBilancioConsolidato.NotaIntegrativa:
                        periodi = ((BilancioNotaIntegrativaEntity)Entity).Periodo;
                        break;
                }
                parametri.Add(new DataParameter("@Aziende", DataType.String, aziende));
                parametri.Add(new DataParameter("@Periodi", DataType.String, periodi));
                string fogliXLS = null;
                var db = DataDBFactory.DBCreate();
                TempTable tempTable = null;

                // The first checked model is used, and without one the report cannot be built; its
                // template file name is looked up through AlbeTorConsolidati.
                var modelloSelezionato = Entity.ListaModelli.FirstOrDefault(a => a.IsChecked);
                if (modelloSelezionato == null)
                    throw new InvalidOperationException("Nessun modello selezionato");
                fogliXLS = AlbeTorConsolidati.GetModelloBilancio(AlbeTor, modelloSelezionato.CodiceNumerico).FoglioXLS;
                // Runs the procedure named by GetSPName with the collected parameters; its output
                // is read back below by table name.
                tempTable = CreateTempTableSP<BilanciConsolidati>("BilanciConsolidati", GetSPName(), parametri, "");
                var template = Path.Combine(ServerSettings.RptPath, "Consolidati", fogliXLS);
                var reportFileInfo = TempFileHelper.GetTempFileName(".xlsx");
                // The template is copied to a temporary .xlsx so the original stays unchanged.
                // Attributes are reset because File.Copy carries over the template's attributes,
                // and a read-only one would block saving.
                File.Copy(template, reportFileInfo);
                File.SetAttributes(reportFileInfo, FileAttributes.Normal);
                var fileInfo = new FileInfo(reportFileInfo);
                var excelPackage = new ExcelPackage(fileInfo);
                var workbook = excelPackage.Workbook;
                var worksheet = workbook.Worksheets[1];
                var datiBilancio = new System.Data.DataTable();
                var sql = $"SELECT * FROM {tempTable.TableName}";
                db.ExecuteRead(datiBilancio, sql);
                var table = worksheet.Tables["DatiConsolidato"];
                // Makes room for the data: with 5 rows, 4 rows are inserted at row 2, then the
                // header goes to row 1 and the data to rows 2 through 6. With 0 or 1 row nothing
                // is inserted.
                if (datiBilancio.Rows.Count > 1)
                    worksheet.InsertRow(2, datiBilancio.Rows.Count - 1);
                worksheet.Cells[@"A1"].LoadFromDataTable(datiBilancio, true);
                // Saving writes into the temporary copy, which is the file handed back in the
                // result.
                excelPackage.Save();
                excelPackage.Dispose();
                // Besides the file, the result carries the temp table name and the current
                // database name.
                result = new BilancioResult
                {
                    NomeTabella = tempTable.TableName,
                    File = new BinaryResultEntity(reportFileInfo),
                    NomeDataBase = UserContext.Current.DatabaseInfo.DatabaseName
                };
            }
            else
            {
                throw new NotSupportedException(actionName);
            }

            return result;
        }
        /// <summary>
        /// Joins the CodiceStringa values of the checked entries with commas, falling back to all
        /// entries when none is checked. An empty list gives an empty string.
        /// </summary>
        private string EstraiCodici(List<RigaLista> lista, bool soloSelezionati)
        {

            string[] codici = null;
            if (lista.Where(a => a.IsChecked).Count() > 0)
            {
                codici = lista.Where(a => a.IsChecked).Select(i => i.CodiceStringa).ToArray();
            }
            else
            {
                codici = lista.Select(i => i.CodiceStringa).ToArray();
            }

            return string.Join(",", codici);
        }
    }
}
