/*
 * Exports consolidated intercompany balances for a date range to a one-sheet Excel file. Read
 * takes DataInizio and DataFine from the parameters and AziendaInfragruppo from the company
 * accounting settings. The Ok action fills a temp table from
 * COGMotoreExportBilancioConsolidatoInfragruppo with those dates. GeneraFoglioExcel then reads
 * that table back and writes one sheet row per record under a header row.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioPeriodoEngine : ModalEngineBase
    {
        protected RiclassificazioneBilancioPeriodoEngine(string itemName)
            : base(itemName)
        {
        }

        public RiclassificazioneBilancioPeriodoEntity Entity => (RiclassificazioneBilancioPeriodoEntity)mEntity;

        /// <summary>
        /// Adds no checks of its own beyond those of the base.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // With a null param the dates are not set here.
            if (param != null)
            {
                var p = param as RiclassificazioneBilancioPeriodoParamEntity;
                Entity.DataInizio = p.DataInizio;
                Entity.DataFine = p.DataFine;
            }

            Entity.AziendaParametri = Common.AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).AziendaInfragruppo;

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Only "Ok" produces a result; any other action returns null.
            if (actionName == "Ok")
            {
                var par = new DataParameters();
                par.Add(new DataParameter("@DataCompetenzaDal", DataType.Date, Entity.DataInizio));
                par.Add(new DataParameter("@DataCompetenzaAl", DataType.Date, Entity.DataFine));
                var tempTable = CreateTempTableSP<RigaExportExcelConsolidati>("ExportBilanciConsolidati", "COGMotoreExportBilancioConsolidatoInfragruppo", par, null);
                return GeneraFoglioExcel(tempTable);
            }
            return null;
        }

        private BinaryResultEntity GeneraFoglioExcel(TempTable tabellaTemporanea)
        {
            BinaryResultEntity res = null;
            // Every column of every temp-table row is read into the export list.
            List<RigaExportExcelConsolidati> righe = DataDBFactory.DBCreate().ExecuteRead<List<RigaExportExcelConsolidati>>("SELECT * FROM " + tabellaTemporanea.TableName);
            string tempFileName = Pellarex.EstroAF.Core.TempFileHelper.GetTempFileName(".xlsx");
            ExcelPackage ep = new ExcelPackage(new FileInfo(tempFileName));
            // The sheet name includes Entity.Periodo, which is also written in column 1 of each
            // data row.
            ExcelWorksheet ws = ep.Workbook.Worksheets.Add("BilancioConsolidato Anno " + Entity.Periodo);

            try
            {
                // Row 1 holds the six headers, and data starts at row 2.
                int r = 1;
                //Riga di intestazione
                ws.Cells[r, 1].Value = "Periodo"; ws.Cells[r, 2].Value = "Azienda";
                ws.Cells[r, 3].Value = "Conto"; ws.Cells[r, 4].Value = "Saldo";
                ws.Cells[r, 5].Value = "Infragruppo"; ws.Cells[r, 6].Value = "AziendaControparte";
                r++;

                foreach (var Item in righe)
                {
                    ws.Cells[r, 1].Value = Entity.Periodo;
                    // The company comes from the entity, so every row repeats the same
                    // AziendaInfragruppo value.
                    ws.Cells[r, 2].Value = Entity.AziendaParametri;
                    ws.Cells[r, 3].Value = Item.Conto;
                    ws.Cells[r, 4].Value = Item.Saldo;
                    ws.Cells[r, 5].Value = Item.Infragruppo;
                    ws.Cells[r, 6].Value = Item.AziendaControparte;
                    r++;
                }
                // The header row keeps the sheet from being empty, so Dimension is set even when
                // no records come back.
                ws.Cells[ws.Dimension.Address].AutoFitColumns();
                ep.Save();
                res = new BinaryResultEntity(tempFileName);
            }
            catch(Exception e)
            {
                throw e;
            }
            finally
            {
                // The temp file is deleted on every path, success included, after the result has
                // been built from it.
                File.Delete(tempFileName);
            }
            return res;
        }
    }
}
