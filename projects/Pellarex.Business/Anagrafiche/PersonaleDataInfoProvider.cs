/*
 * Builds a full worker record from PRDOperai in steps. The main row is read with derived costs.
 * Only if it is valid are the default timesheet rows, the inquadramento rows and their schedule
 * details attached, and the hourly cost and revenue may then be replaced. Every query runs on the
 * same DataDB with the same Parameters, so @CodOperaio and @CostiOrari must be supplied, and
 * @DataInquadramento is optional. One StringBuilder is cleared and refilled for each query.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class PersonaleDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Personale);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            
            // A nonzero @CostiOrari scales CostoMan and RicavoManodopera by TempoMan / 3600; for
            // example, CostoMan 30 with TempoMan 1800 gives 30 * 1800 / 3600 = 15. Otherwise the
            // stored values pass unchanged. UltimaDataInquadramento takes the worker's end date,
            // falls back to the role's, and counts a missing one as a fixed far-future date, then
            // keeps the maximum. GROUP BY collapses the join duplicates into one row per worker.
            // The inner join to STDParametriAziendaExt needs the IdParametri = 1 row; without it,
            // no row is returned.
            query.Append(@"SELECT PRDOperai.CodOperaio, PRDOperai.Descrizione, CodCentro, TempoMan, 
                        CostoMan = CASE WHEN   @CostiOrari <> 0 THEN CostoMan * TempoMan / 3600 ELSE CostoMan END,
                        RicavoManodopera = CASE WHEN   @CostiOrari <> 0 THEN RicavoManodopera * TempoMan / 3600 ELSE RicavoManodopera END,
                        Interno, PRDOperai.CodRuolo, PRDOperai.CodContoANAManodoperaDefault, PRDOperai.CodContoANAManodoperaDefaultCdc,
                        UltimaDataInquadramento = max(isnull(PRDOperaiInquadramento.FineValidita,isnull(ANARuoliAttivitaInquadramento.FineValidita, convert(datetime, '20501231', 112)))),
						RegimeOrarioDefault = STDParametriAziendaExt.CodRegimeOrarioDefault, DescrizioneRegimeOrarioDefault = TSHRegimeOrario.Descrizione,
                        CodReparto, ImportoAutorizzazione, PRDOperai.ImportoAutorizzazioneSingolaRata, PRDOperai.CodContoANAManodoperaDefaultRicavo, PRDOperai.CodContoANAManodoperaDefaultCdcRicavo, PRDOperai.IdFluida
                        FROM PRDOperai
                        left join PRDOperaiInquadramento on PRDOperai.CodOperaio = PRDOperaiInquadramento.CodOperaio
						left join ANARuoliAttivita on ANARuoliAttivita.CodRuolo = PRDOperai.CodRuolo
						left join ANARuoliAttivitaInquadramento on ANARuoliAttivita.CodRuolo = ANARuoliAttivitaInquadramento.CodRuolo
						join STDParametriAziendaExt on STDParametriAziendaExt.IdParametri = 1
						left join TSHRegimeOrario on TSHRegimeOrario.CodRegimeOrario = STDParametriAziendaExt.CodRegimeOrarioDefault
                        WHERE PRDOperai.CodOperaio = @CodOperaio
                        group by PRDOperai.CodOperaio, PRDOperai.Descrizione, CodCentro, TempoMan,CostoMan,
                        CASE WHEN 1 <> 0 THEN CostoMan * TempoMan / 3600 ELSE CostoMan END, RicavoManodopera,
                        CASE WHEN 1 <> 0 THEN RicavoManodopera * TempoMan / 3600 ELSE RicavoManodopera END,
                        Interno, PRDOperai.CodRuolo, PRDOperai.CodContoANAManodoperaDefault, PRDOperai.CodContoANAManodoperaDefaultCdc,
						STDParametriAziendaExt.CodRegimeOrarioDefault,TSHRegimeOrario.Descrizione, CodReparto, ImportoAutorizzazione, PRDOperai.ImportoAutorizzazioneSingolaRata,
                        PRDOperai.CodContoANAManodoperaDefaultRicavo, PRDOperai.CodContoANAManodoperaDefaultCdcRicavo, PRDOperai.IdFluida");

            // The follow-up queries run only when the main read reports a valid entity.
            Personale ritorno = db.ExecuteRead<Personale>(query.ToString(), p);
            if(ritorno.IsValid)
            {
                query.Clear();
                // Default timesheet rows for the worker, each with the description of its article
                // taken from MAGAnagraficaArticoli.
                query.Append(@"select PRDOperaiDefaultTimeSheet.*, DescrizioneLavorazione = MAGAnagraficaArticoli.Descrizione 
from PRDOperaiDefaultTimeSheet
left join MAGAnagraficaArticoli on PRDOperaiDefaultTimeSheet.CodArt = MAGAnagraficaArticoli.CodArt
                            where CodOperaio = @CodOperaio");
                ritorno.RigheDefaultTimeSheet = db.ExecuteRead<List<RigaDefaultTimeSheetEdi>>(query.ToString(), p);
                // Each timesheet row inherits the default schedule code and description read with
                // the main row.
                foreach (var item in ritorno.RigheDefaultTimeSheet)
                {
                    item.RegimeOrario = ritorno.RegimeOrarioDefault;
                    item.DescrizioneRegimeOrario = ritorno.DescrizioneRegimeOrarioDefault;
                }
                query.Clear();
                // For each inquadramento field, isnull takes the worker-specific value and falls
                // back to the value defined on the worker's role.
                query.Append(@"Select 
PRDOperai.CodOperaio,
IdRiga = isnull(PRDOperaiInquadramento.IdRiga,ANARuoliAttivitaInquadramento.IdRiga), 
NrRiga = isnull(PRDOperaiInquadramento.NrRiga,ANARuoliAttivitaInquadramento.NrRiga),
IdInquadramento = isnull(PRDOperaiInquadramento.IdInquadramento,ANARuoliAttivitaInquadramento.IdInquadramento),
FineValidita = isnull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita)
                            from PRDOperai
							left join PRDOperaiInquadramento on PRDOperai.CodOperaio = PRDOperaiInquadramento.CodOperaio
							left join ANARuoliAttivita on ANARuoliAttivita.CodRuolo = PRDOperai.CodRuolo
							left join ANARuoliAttivitaInquadramento on ANARuoliAttivita.CodRuolo = ANARuoliAttivitaInquadramento.CodRuolo
                            where PRDOperai.CodOperaio = @CodOperaio");
                // When supplied, @DataInquadramento keeps only rows whose end date, with a missing
                // one counted as the far-future date, is on or after it.
                if (p.Contains("DataInquadramento"))
                {
                    query.Append(" and isnull(IsNull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita),convert(datetime,'20501231',112)) >= @DataInquadramento");
                }
                // Rows are sorted by that same end date, latest first, so open-ended rows lead the
                // list.
                query.Append(" order by isnull(IsNull(PRDOperaiInquadramento.FineValidita,ANARuoliAttivitaInquadramento.FineValidita),convert(datetime,'20501231',112)) desc");
                ritorno.RigheInquadramento = db.ExecuteRead<List<RigaInquadramentoEdi>>(query.ToString(), p);

                var righeInquadramentoDettaglio = new List<RigaRegimeInquadramento>();
                query.Clear();
                // Schedule rows follow the same worker-then-role fallback. The inner joins drop
                // any row that has no matching TSHInquadramentoRighe or TSHRegimeOrario row.
                query.Append(@"select PRDOperaiRegimeOrario.*,TSHInquadramentoRighe.CodRegimeOrario,TSHRegimeOrario.Descrizione ,TSHRegimeOrario.Moltiplicatore,
						IdRiga = IsNull(PRDOperaiRegimeOrario.IdRiga,ANARuoliAttivitaRegimeOrario.IdRiga), IdInquadramento = TSHInquadramentoRighe.IdInquadramento, IdRIgaInquadramento = TSHInquadramentoRighe.IdRiga
						from PRDOperai
						left join PRDOperaiRegimeOrario on PRDOperaiRegimeOrario.CodOperaio = PRDOperai.CodOperaio
						left join ANARuoliAttivita on ANARuoliAttivita.CodRuolo = PRDOperai.CodRuolo
						left join ANARuoliAttivitaRegimeOrario on PRDOperai.CodRuolo = ANARuoliAttivitaRegimeOrario.CodRuolo
						inner join TSHInquadramentoRighe on IsNull(PRDOperaiRegimeOrario.IdInquadramento,ANARuoliAttivitaRegimeOrario.IdInquadramento) = TSHInquadramentoRighe.IdInquadramento and IsNull(PRDOperaiRegimeOrario.IdRIgaInquadramento,ANARuoliAttivitaRegimeOrario.IdRIgaInquadramento) = TSHInquadramentoRighe.IdRiga
						inner join TSHRegimeOrario on TSHRegimeOrario.CodRegimeOrario = TSHInquadramentoRighe.CodRegimeOrario
						where PRDOperai.CodOperaio = @CodOperaio");
                righeInquadramentoDettaglio = db.ExecuteRead<List<RigaRegimeInquadramento>>(query.ToString(), p);
                // Each inquadramento row gets the schedule rows with the same IdInquadramento and
                // IdRiga, matched in memory; a row with no match gets an empty list.
                foreach(var rigaInquadramento  in ritorno.RigheInquadramento)
                {
                    rigaInquadramento.RigheRegimeInquadramento = righeInquadramentoDettaglio.Where(r=>r.IdInquadramento == rigaInquadramento.IdInquadramento && r.IdRiga == rigaInquadramento.IdRiga).ToList();
                }
                // Only when the TimeSheet module is licensed, and GetRegimeCostoOrario returns a
                // schedule for the default regime, are CostoOrario and RicavoOrario overwritten.
                // Otherwise they keep their values.
                if (LicenseHelper.IsEnabled(ModuliGestionali.TimeSheet ) )
                {
                    var regimeOrario = ritorno.GetRegimeCostoOrario(ritorno.RegimeOrarioDefault);
                    if (regimeOrario != null)
                    {
                        ritorno.CostoOrario = regimeOrario.CostoOrario;
                        ritorno.RicavoOrario = regimeOrario.RicavoOrario;
                    }
                }

            }

            // An invalid entity is returned as well, filled only by the main read.
            return ritorno;
        }
    }
}
