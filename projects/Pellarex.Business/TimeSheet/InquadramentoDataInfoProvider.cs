/*
 * Loads an Inquadramento header and its rows for an operator. When the caller passes
 * IdInquadramento, that id is used directly. Otherwise a query finds the inquadramento in force at
 * @DataFinePeriodo for @CodOperaio and uses its id. Both paths end in SetInquadramento, which
 * reads the header and, only if it is valid, the rows. When nothing matches, an empty
 * Inquadramento is returned.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Pellarex.EstroAF.Factories;
using System.Linq;

namespace Pellarex.TimeSheet
{
    public class InquadramentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string entityName)
        {
            return typeof(Inquadramento);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            // Stays an empty Inquadramento when the query finds no matching period, so the caller
            // always gets a non-null object.
            var ret = new Inquadramento();
            var edb = DataDBFactory.DBCreate();
            var sb = new StringBuilder();

            var dt = new DataTable();

            // An explicit id skips the date lookup entirely, so @CodOperaio and @DataFinePeriodo
            // are only needed on the else path.
            if (Parameters.Contains("IdInquadramento"))
            {
                SetInquadramento(ref ret, (int)Parameters.FindByName("IdInquadramento").Value);
            }
            else
            {
                // Each column takes the operator's own inquadramento row and falls back to the
                // role's row when the operator has none. InizioValidita is the previous row's
                // FineValidita, ordered with a null end sorted last through the fixed date. For
                // ends A < B plus one open row, the starts are the fixed start date, A and B. The
                // outer filter keeps the row whose range contains @DataFinePeriodo, and a null
                // FineValidita counts as the fixed end date.
                sb.Append(@";with cte as
                            (Select 
PRDOperai.CodOperaio,
IdRiga = isnull(PRDOperaiInquadramento.IdRiga,ANARuoliAttivitaInquadramento.IdRiga), 
NrRiga = isnull(PRDOperaiInquadramento.NrRiga,ANARuoliAttivitaInquadramento.NrRiga),
IdInquadramento = isnull(PRDOperaiInquadramento.IdInquadramento,ANARuoliAttivitaInquadramento.IdInquadramento),
FineValidita = isnull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita),
InizioValidita = Isnull(LAG(isnull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita)) over(order by isnull(isnull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita),Convert(datetime,'20501231',112))), convert(datetime, '20000101', 112))
                            from PRDOperai
							left join PRDOperaiInquadramento on PRDOperai.CodOperaio = PRDOperaiInquadramento.CodOperaio
							left join ANARuoliAttivita on ANARuoliAttivita.CodRuolo = PRDOperai.CodRuolo
							left join ANARuoliAttivitaInquadramento on ANARuoliAttivita.CodRuolo = ANARuoliAttivitaInquadramento.CodRuolo
                            where PRDOperai.CodOperaio = @CodOperaio )
                            Select * from cte where @DataFinePeriodo between InizioValidita and isnull(FineValidita,Convert(datetime,'20501231',112))");

                edb.ExecuteRead(dt, sb.ToString(), Parameters);

                if (dt.Rows.Count > 0)
                {
                    // If overlapping ranges return more than one row, only the first row's id is
                    // used.
                    var idInquadramento = DataTableHelper.GetField<int>(dt.Rows[0], "IdInquadramento");

                    SetInquadramento(ref ret, idInquadramento);
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces the caller's variable through ref with the object returned by ExecuteRead, so
        /// the instance created in CreateEDI is discarded.
        /// </summary>
        private void SetInquadramento(ref Inquadramento inquadramento, int idInquadramento)
        {
            var sb = new StringBuilder();

            var edb = DataDBFactory.DBCreate();
            sb.Append("Select * from TSHInquadramentoTeste where IdInquadramento = @IdInquadramento");

            var dp = new DataParameter("IdInquadramento", DataType.Int, idInquadramento);

            // The same parameter dp is reused for the row query below, which filters on the same
            // IdInquadramento.
            inquadramento = edb.ExecuteRead<Inquadramento>(sb.ToString(), dp);

            // Rows are loaded only for a header that was found, so an unknown id leaves
            // RigheInquadramento as ExecuteRead's default.
            if (inquadramento.IsValid)
            {
                sb.Clear();

                // The left join keeps rows whose CodRegimeOrario has no TSHRegimeOrario match, and
                // those rows get a null DescrizioneRegimeOrario.
                sb.Append(@"Select TSHInquadramentoRighe.*, DescrizioneRegimeOrario = TSHRegimeOrario.Descrizione from 
                            TSHInquadramentoRighe
                            left join TSHRegimeOrario on TSHInquadramentoRighe.CodRegimeOrario = TSHRegimeOrario.CodRegimeOrario
                            where IdInquadramento = @IdInquadramento");

                inquadramento.RigheInquadramento = edb.ExecuteRead<List<RigaInquadramentoEDI>>(sb.ToString(), dp);
            }
        }

    }
}
