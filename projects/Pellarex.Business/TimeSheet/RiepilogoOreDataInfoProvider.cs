/*
 * Builds the hours summary for an operator over the DataInizio–DataFine period given in a
 * TimeSheetParamEntity. For a new document, it first checks whether a timesheet header already
 * exists for the same operator and exact dates. If one exists, it stops there and only flags
 * PeriodoPresente. Otherwise it attaches the operator's default rows. In every case that does not
 * stop early, it adds the read-only rows from the summary view.
 */
using Pellarex;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.TimeSheet
{
    public class RiepilogoOreDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string entityName)
        {
            return typeof(RiepilogoOre);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }        

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            var edb = DataDBFactory.DBCreate();

            // EDIParam must be a TimeSheetParamEntity, because param is dereferenced below without
            // a null check.
            var param = EDIParam as TimeSheetParamEntity;

            var dp = new DataParameters();

            dp.Add(new DataParameter("CodOperaio", DataType.String, param.Operaio));
            dp.Add(new DataParameter("DataInizio", DataType.Date, param.DataInizio));
            dp.Add(new DataParameter("DataFine", DataType.Date, param.DataFine));

            var ret = new RiepilogoOre();
            
            // IsValid is set before any query runs, so even the early return for an existing
            // period counts as valid.
            ret.IsValid = true;

            if (param.DocumentoNuovo)
            {
                var dt = new DataTable();

                // The match is on equal dates, not overlap, so a period that only partly overlaps
                // an existing one is not reported.
                var sqlPresente = "select * from TSHTimesheetTeste where CodOperaio = @CodOperaio and DataInizio = @DataInizio and DataFine = @DataFine";

                edb.ExecuteRead(dt, sqlPresente, dp);

                ret.PeriodoPresente = dt.Rows.Count > 0;

                if(ret.PeriodoPresente)
                {
                    // Returning here leaves both row lists unset, so the caller must check
                    // PeriodoPresente first.
                    return ret;
                }

                var personale = AlbeTorAnagrafica.GetPersonale(AlbeTor, param.Operaio);

                ret.RigheTimesheetDefault = personale.RigheDefaultTimeSheet;
            }

            ret.RigheTimesheetEsterne = edb.ExecuteRead<List<RigaTimeSheet>>(GetSqlRighe(), dp);

            return ret;
        }

        protected virtual string GetSqlRighe()
        {
            var sb = new StringBuilder();

            // CanEdit = 0 limits the result to rows that cannot be edited here, within the
            // inclusive date range.
            sb.Append("Select * from TSHViewRiepilogoRighe where CanEdit = 0 and CodOperaio = @CodOperaio and Data between @DataInizio and @DataFine");

            return sb.ToString();
        }
    }
}
