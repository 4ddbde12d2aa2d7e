/*
 * Computes a timesheet result row: unit and total cost, role, internal processing, job, cost
 * centre, transfer and analytic accounts. The inputs are the operator's master data, the chosen
 * time regime and the company timesheet parameters. CreateEDI fills one row from EDIParam.
 * CreateEDIArray builds one row per default row, each converted through GetParameterFromDefault.
 * FillResult resolves values with a fixed precedence. SetCommessa and SetCentroDiCosto only fill
 * empty fields, so whichever source reaches them first wins, and the order of the steps in
 * FillResult decides that precedence.
 */
using Pellarex;
using Pellarex.Anagrafiche;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.TimeSheet
{
    public class RigaTimeSheetResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Used only to scale the cost when hours are given. For example, CostoUnitario 20 with Ore
        /// 7200 gives 20 * 7200 / 3600 = 40.
        /// </summary>
        protected readonly static decimal DIVISORE = 3600;

        protected override Type GetEDIType(string entityName)
        {
            return typeof(RigaTimesheetResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            // Starts from whatever the base provider built, so fields already set there survive
            // the fill-only-if-empty steps below.
            var ret = base.CreateEDI(ediName) as RigaTimesheetResult ?? new RigaTimesheetResult();

            var timeSheetRigheParam = EDIParam as TimeSheetRigheParamEntity;

            FillResult(ret, timeSheetRigheParam);

            return ret;
        }

        /// <summary>
        /// Produces one result per default row of the parameter and an empty array when
        /// RigheDefault is empty. EDIParam must be a TimeSheetRigheParamEntity.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            var results = new List<RigaTimesheetResult>();

            var timeSheetRigheParam = EDIParam as TimeSheetRigheParamEntity;

            foreach (var rigaDefaultEdi in timeSheetRigheParam.RigheDefault)
            {
                var rigaTimesheetResult = new RigaTimesheetResult();

                var rigaDefaultParameter = GetParameterFromDefault(rigaDefaultEdi);
                // GetParameterFromDefault leaves DataFine unset, and the cost lookup in FillResult
                // depends on this date.
                rigaDefaultParameter.DataFine = timeSheetRigheParam.DataFine;

                FillResult(rigaTimesheetResult, rigaDefaultParameter);

                results.Add(rigaTimesheetResult);

            }

            return results.ToArray();
        }

        /// <summary>
        /// Everything is looked up first, then the result is filled section by section. The order
        /// of the job, cost-centre, transfer and service sections sets which source supplies job,
        /// cost centre and client.
        /// </summary>
        protected virtual void FillResult(RigaTimesheetResult rigaTimesheetResult, TimeSheetRigheParamEntity timeSheetRigheParamEntity)
        {
            var personale = AlbeTorAnagrafica.GetPersonale(AlbeTor, timeSheetRigheParamEntity.Operaio);
            var ruolo = AlbeTorTabelle.GetRuoloPersonaleResult(AlbeTor, personale.Ruolo);
            var centroLavoro = AlbeTorTabelle.GetCentroLavoro(AlbeTor, personale.CentroLavoro);

            var servizio = AlbeTorCommon.GetProdottiServizi(AlbeTor, timeSheetRigheParamEntity.Servizio);

            var regimeOrario = AlbeTorTimeSheet.GetRegimeOrario(AlbeTor, timeSheetRigheParamEntity.RegimeOrario);

            var parametriAzienda = AlbeTorCommon.GetParametriAziendaTimesheet(AlbeTor);

            // Stays zero when the regime is not found, so the unit cost is then just the hourly
            // cost.
            decimal incremento = default;

            if (regimeOrario.IsValid)
            {
                rigaTimesheetResult.DescrizioneRegimeOrario = regimeOrario.Descrizione;
                rigaTimesheetResult.RegimeOrario = regimeOrario.CodRegimeOrario;
                incremento = regimeOrario.Moltiplicatore;
            }

            // Falls back in three steps. It uses the cost for the row's regime at DataFine, then
            // the cost for the company's default regime, looked up without a date, then the
            // person's CostoManodopera. A zero result at each step moves on to the next.
            var costoOrario = personale.GetRegimeCostoOrario(regimeOrario.CodRegimeOrario, timeSheetRigheParamEntity.DataFine).CostoOrario;

            if (costoOrario == decimal.Zero)
            {
                costoOrario = personale.GetRegimeCostoOrario(parametriAzienda.RegimeOrarioDefault).CostoOrario;
            }

            if (costoOrario == decimal.Zero)
            {
                costoOrario = personale.CostoManodopera;
            }

            // Moltiplicatore is used as a percentage increase. For example, cost 20 with
            // Moltiplicatore 25 gives 20 + 20 / 100 * 25 = 25.
            rigaTimesheetResult.CostoUnitario = costoOrario + costoOrario / 100 * incremento;

            // The service's own description is used only when the row gives none. Otherwise the
            // row's description is kept, even if empty and the service is invalid.
            if (servizio.IsValid && String.IsNullOrEmpty(timeSheetRigheParamEntity.DescrizioneServizio))
            {
                rigaTimesheetResult.DescrizioneServizio = servizio.Descrizione;
            }
            else
            {
                rigaTimesheetResult.DescrizioneServizio = timeSheetRigheParamEntity.DescrizioneServizio;
            }

            // Three cases in order. Positive hours scale the unit cost. Otherwise, a valid service
            // with no amount takes the active purchase list price for quantity 1. Otherwise, the
            // given ImportoVB is copied, including zero.
            if (timeSheetRigheParamEntity.Ore > 0)
            {
                rigaTimesheetResult.CostoVB = rigaTimesheetResult.CostoUnitario * timeSheetRigheParamEntity.Ore / DIVISORE;
            }
            else if (servizio.IsValid && timeSheetRigheParamEntity.ImportoVB == decimal.Zero)
            {
                // Converts the service's purchase unit so the price lookup below is asked for one
                // unit in that measure.
                var fattoreConversione = AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, servizio.CodiceProdotto, servizio.UnitaMisuraAcquisto);

                var prezziScontiProdotto = AlbeTorCommon.GetPrezziScontiProdotto(AlbeTor,
                                                                                      String.Empty,
                                                                                      timeSheetRigheParamEntity.DataRegistrazione,
                                                                                      servizio.CodiceProdotto,
                                                                                      1,
                                                                                      servizio.UnitaMisuraAcquisto,
                                                                                      fattoreConversione.FattoreConversione,
                                                                                      Enum.TipologiaDocumento.TimeSheet,
                                                                                      Enum.TipoArticolo.Articolo,
                                                                                      Enum.TipoPrezzoProdotto.PrezzoAcquistiListinoAttivo,
                                                                                      Enum.TipoPrezzoLavorazione.Nessuno,
                                                                                      0,
                                                                                      AlbeTorCommon.GetCambio(AlbeTor));

                rigaTimesheetResult.CostoVB = prezziScontiProdotto.ValoreUnitario;

            }
            else
            {
                rigaTimesheetResult.CostoVB = timeSheetRigheParamEntity.ImportoVB;
            }

            if (String.IsNullOrEmpty(timeSheetRigheParamEntity.Ruolo))
            {
                rigaTimesheetResult.Ruolo = personale.Ruolo;
            }
            else
            {
                rigaTimesheetResult.Ruolo = timeSheetRigheParamEntity.Ruolo;
            }

            // Both default accounts are computed from the operator's centre, role and the row's
            // internal processing, and are assigned only at the end of the method.
            var defaultContoCommessa = AlbeTorCommon.GetDefaultContoAnaliticoCOM(AlbeTor, personale.CentroLavoro, timeSheetRigheParamEntity.LavorazioneInterna,
                Enum.TipoMovimentoAnalitico.Manodopera, null, null, personale.CodicePersonale, personale.Ruolo, Enum.TipoRipartoAnalitico.Costo);
            var defaultContoCdc = AlbeTorCommon.GetDefaultContoAnaliticoCDC(AlbeTor, personale.CentroLavoro, timeSheetRigheParamEntity.LavorazioneInterna,
                Enum.TipoMovimentoAnalitico.Manodopera, null, null, personale.CodicePersonale, personale.Ruolo, Enum.TipoRipartoAnalitico.Costo);

            var lavorazione = AlbeTorAnalitica.GetLavorazioniAnalitiche(AlbeTor, timeSheetRigheParamEntity.LavorazioneInterna, Enum.TipoArticolo.LavorazioneInterna);

            // This must run before LavorazioneInterna is overwritten below. When the codes already
            // match, the description given on the row is kept, or the looked-up one if none is given.
            if (rigaTimesheetResult.LavorazioneInterna != timeSheetRigheParamEntity.LavorazioneInterna)
            {
                rigaTimesheetResult.DescrizioneLavorazione = lavorazione.Descrizione;
            }
            else
            {
                rigaTimesheetResult.DescrizioneLavorazione = String.IsNullOrEmpty(timeSheetRigheParamEntity.DescrizioneLavorazioneInterna)
                    ? lavorazione.Descrizione
                    : timeSheetRigheParamEntity.DescrizioneLavorazioneInterna;
            }

            rigaTimesheetResult.LavorazioneInterna = timeSheetRigheParamEntity.LavorazioneInterna;

            rigaTimesheetResult.CentroLavoro = personale.CentroLavoro;

            Trasferta trasferta = null;

            Commessa commessa = null;

            CentroDiCosto centroDiCosto = null;

            // A row job that is not found sets nothing and does not clear the description, whereas
            // an empty row job clears it.
            if(!String.IsNullOrEmpty(timeSheetRigheParamEntity.Commessa))
            {
                commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, timeSheetRigheParamEntity.Commessa);

                if(commessa.IsValid)
                {
                    // Set before SetCommessa so the job's default sub-job is used only when the
                    // row gives none.
                    rigaTimesheetResult.SottoCommessa = timeSheetRigheParamEntity.SottoCommessa;
                    SetCommessa(commessa, rigaTimesheetResult);
                }
            }
            else
            {
                rigaTimesheetResult.DescrizioneCommessa = String.Empty;
            }

            if (!String.IsNullOrEmpty(timeSheetRigheParamEntity.CentroDiCosto))
            {
                centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, timeSheetRigheParamEntity.CentroDiCosto);

                if (centroDiCosto.IsValid)
                {                    
                    rigaTimesheetResult.SottoCentroDiCosto = timeSheetRigheParamEntity.SottoCentroDiCosto;
                    SetCentroDiCosto(centroDiCosto, rigaTimesheetResult);
                }
            }
            else
            {
                rigaTimesheetResult.DescrizioneCentroDiCosto = String.Empty;
            }

            // The transfer fills client, id, description, product line and business unit only
            // where they are still empty. The client it supplies therefore loses to one already
            // taken from the row's job.
            if (timeSheetRigheParamEntity.IdTrasferta > 0)
            {
                trasferta = AlbeTorTimeSheet.GetTrasferta(AlbeTor, timeSheetRigheParamEntity.IdTrasferta);

                if(timeSheetRigheParamEntity.IdTrasferta > 0 && trasferta.IsValid)
                {
                    if (rigaTimesheetResult.IdCliente == 0 && trasferta.IdCommittente > 0)
                    {
                        rigaTimesheetResult.IdCliente = trasferta.IdCommittente;
                        rigaTimesheetResult.RagioneSociale = trasferta.RagioneSocialeCommnittente;
                    }

                    if (rigaTimesheetResult.IdTrasferta == 0)
                    {
                        rigaTimesheetResult.IdTrasferta = trasferta.IdTrasferta;
                    }

                    if (String.IsNullOrEmpty(rigaTimesheetResult.DescrizioneTrasferta))
                    {
                        rigaTimesheetResult.DescrizioneTrasferta = trasferta.Descrizione;
                    }

                    if (String.IsNullOrEmpty(rigaTimesheetResult.LineaProdotto))
                    {
                        rigaTimesheetResult.LineaProdotto = trasferta.LineaProdotto;
                    }

                    if (String.IsNullOrEmpty(rigaTimesheetResult.UnitaBusiness))
                    {
                        rigaTimesheetResult.UnitaBusiness = trasferta.UnitaBusiness;
                    }

                }


                // The transfer's job applies only when the row itself named no job. Its sub-job,
                // if any, overwrites the default just set by SetCommessa.
                if(trasferta.IsValid && !String.IsNullOrEmpty(trasferta.Commessa) && String.IsNullOrEmpty(timeSheetRigheParamEntity.Commessa))
                {
                    commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, trasferta.Commessa);
                    if(commessa.IsValid)
                    {
                        SetCommessa(commessa, rigaTimesheetResult);
                    }

                    if(!String.IsNullOrEmpty(trasferta.SottoCommessa))
                    {
                        rigaTimesheetResult.SottoCommessa = trasferta.SottoCommessa;
                    }
                }

                // Unlike the job check above, this tests the result's cost centre, so a cost
                // centre already set by the row or by the base provider blocks the transfer's.
                if (trasferta.IsValid && !String.IsNullOrEmpty(trasferta.CentroDiCosto) && String.IsNullOrEmpty(rigaTimesheetResult.CentroDiCosto))
                {
                    centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, trasferta.CentroDiCosto);

                    if (centroDiCosto.IsValid)
                    {
                        SetCentroDiCosto(centroDiCosto, rigaTimesheetResult);
                    }

                    if (!String.IsNullOrEmpty(trasferta.SottoCentroDiCosto))
                    {
                        rigaTimesheetResult.SottoCentroDiCosto = trasferta.SottoCentroDiCosto;
                    }
                }
            }

            // The service's purchase cost centre is the last fallback and applies only if neither
            // the row nor the transfer supplied one.
            if (servizio.IsValid && !String.IsNullOrEmpty(servizio.CentroDiCostoAcq) && String.IsNullOrEmpty(rigaTimesheetResult.CentroDiCosto))
            {
                centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, servizio.CentroDiCostoAcq);

                if (centroDiCosto.IsValid)
                {
                    SetCentroDiCosto(centroDiCosto, rigaTimesheetResult);
                }
            }

            rigaTimesheetResult.ContoAnaliticoCommessa = defaultContoCommessa.Conto;
            rigaTimesheetResult.ContoAnaliticoCdc = defaultContoCdc.Conto;
        }

        /// <summary>
        /// Fills only empty job fields. The client is taken from the job only while IdCliente is
        /// still zero, so the first job applied keeps its values.
        /// </summary>
        protected virtual void SetCommessa(Commessa commessa, RigaTimesheetResult rigaTimesheetResult)
        {
            if(String.IsNullOrEmpty(rigaTimesheetResult.Commessa))
            {
                rigaTimesheetResult.Commessa = commessa.CodCommessa;
                rigaTimesheetResult.DescrizioneCommessa = commessa.Descrizione;
            }            

            if (String.IsNullOrEmpty(rigaTimesheetResult.SottoCommessa))
            {
                rigaTimesheetResult.SottoCommessa = commessa.SottoCommessaDefault;
                rigaTimesheetResult.DescrizioneSottoCommessa = commessa.DescrizioneSottoCommessaDefault;
            }

            if (rigaTimesheetResult.IdCliente == 0)
            {
                rigaTimesheetResult.IdCliente = commessa.IdCliente;
            }
        }

        /// <summary>
        /// Like SetCommessa, fills only empty fields, so a cost centre already present is never
        /// replaced here.
        /// </summary>
        protected virtual void SetCentroDiCosto(CentroDiCosto centroDiCosto, RigaTimesheetResult rigaTimesheetResult)
        {
            if(String.IsNullOrEmpty(rigaTimesheetResult.CentroDiCosto))
            {
                rigaTimesheetResult.CentroDiCosto = centroDiCosto.CdC;
                rigaTimesheetResult.DescrizioneCentroDiCosto = centroDiCosto.Descrizione;
            }

            if (String.IsNullOrEmpty(rigaTimesheetResult.SottoCentroDiCosto))
            {
                rigaTimesheetResult.SottoCentroDiCosto = centroDiCosto.SottoCentroDefault;
                rigaTimesheetResult.DescrizioneSottoCentroDiCosto = centroDiCosto.DescrizioneSottoCentroDefault;
            }
        }

        /// <summary>
        /// Copies only the job, cost-centre, processing, regime and operator fields. Hours, amount,
        /// service, role and transfer stay at their defaults, so FillResult takes the role from the
        /// operator and computes the cost from the service price or ImportoVB.
        /// </summary>
        protected virtual TimeSheetRigheParamEntity GetParameterFromDefault(RigaDefaultTimeSheetEdi rigaDefaultEdi)
        {
            var ret = new TimeSheetRigheParamEntity
            {
                Operaio = rigaDefaultEdi.CodOperaio,
                Commessa = rigaDefaultEdi.Commessa,
                SottoCommessa = rigaDefaultEdi.SottoCommessa,
                CentroDiCosto = rigaDefaultEdi.CentroDiCosto,
                SottoCentroDiCosto = rigaDefaultEdi.SottoCentroDiCosto,
                LavorazioneInterna = rigaDefaultEdi.LavorazioneInterna,
                DescrizioneLavorazioneInterna = rigaDefaultEdi.DescrizioneLavorazione,
                RegimeOrario = rigaDefaultEdi.RegimeOrario
            };

            return ret;
        }
    }
}
