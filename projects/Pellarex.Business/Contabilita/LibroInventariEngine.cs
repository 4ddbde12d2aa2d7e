/*
 * Produces the Libro Inventari report. Read sets the filters to the previous fiscal year and
 * derives the depth of the chart of accounts from the account mask. GetFormulas passes fixed print
 * flags and, for the stamped book, the company heading. GetLocations fills the _RPTTMPBilVerifica
 * table through COGBilancioVerifica, using filters prepared by SchedaContabileDataLayer.
 * GetSubReportInfos adds the customer, supplier, fixed-asset and Contrapposto subreports. The date
 * range set in Read drives IncludiAperture, EsercizioTemporaneo and the header, and
 * UploadConservation sends the finished file together with its fiscal-year code.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;

namespace Pellarex.Contabilita
{
    public class LibroInventariEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Set in GetLocations, where each call replaces any earlier instance.
        /// </summary>
        private SchedaContabileDataLayer mEngineComune;

        protected LibroInventariEngine(string itemName) : base(itemName) { }
        protected LibroInventariEntity Entity { get { return mEntity as LibroInventariEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.Comparato = false;

            // The fiscal year that contains the application date; if it is not valid or has no
            // previous year, Esercizio and the dates keep the values left by base.Read.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            
            if (esercizio.IsValid && esercizio.EsercizioPrecedenteDefinito)
            {
                Entity.Esercizio = esercizio.EsercizioPrecedente.CodiceEsercizio;
                Entity.DataDal = esercizio.EsercizioPrecedente.DataInizio;
                Entity.DataAl = esercizio.EsercizioPrecedente.DataFine;
            }

            Entity.LivelloDettaglio = 3;
            Entity.MaskConto = CurrentUserContext.MaskConto(UserContext.Current);

            string maskConto = CurrentUserContext.MaskConto(UserContext.Current);
            // The level count is the number of dots in the mask plus one: "999.999.9999" is 12
            // characters, or 10 without dots, so 12 - 10 + 1 = 3 levels. Counts above 5 are capped
            // at 5, and MaxLivello is one more, so 3 gives 4 and a seven-level mask gives 5 and
            // then 6.
            short numeroLivelliMascheraConto = (short)(maskConto.Length - maskConto.Replace(".", "").Length + 1);
            Entity.NumeroLivelliPianoConti = numeroLivelliMascheraConto <= 5 ? numeroLivelliMascheraConto : (short)5;
            Entity.MaxLivello = (short)(Entity.NumeroLivelliPianoConti + 1);

            Entity.SettaParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));

            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selection = new List<TextItem>();
            var data = CurrentUserContext.Data(UserContext.Current);
            if (!DBHelper.IsNullDate(Entity.DataDal) && !DBHelper.IsNullDate(Entity.DataAl))
                selection.Add(new TextItem("Competenza Dal: {0} Al: {1}", -1, Entity.DataDal.ToString(data), Entity.DataAl.ToString(data)));

            return selection;
        }

        protected override DataParameters GetFormulas()
        {
            var parameters = base.GetFormulas();

            // These five flags are added on every run, whatever the entity holds.
            parameters.Add(new DataParameter("SoloMovimentati", DataType.Boolean, true));
            parameters.Add(new DataParameter("SoloEconomici", DataType.Boolean, false));
            parameters.Add(new DataParameter("SoloPatrimoniali", DataType.Boolean, false));
            parameters.Add(new DataParameter("DettaglioCliFor", DataType.Boolean, false));
            parameters.Add(new DataParameter("StDataOraUtente", DataType.Boolean, false));

            // The stamped-book heading parameters are added only in this branch; otherwise
            // StampaIntestazione alone is passed, set to false.
            if (Entity.IntestaBollato)
            {
                parameters.Add(new DataParameter("Descrizione", DataType.String, new TextItem("Libro Inventari", -1)));
                parameters.Add(new DataParameter("NumeroPaginaIniziale", DataType.String, Entity.NumeroPaginaIniziale.ToString()));
                parameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, true));
                // The year of DataDal followed by a slash and a double quote.
                parameters.Add(new DataParameter("Anno", DataType.String, Entity.DataDal.Year.ToString() + "/\""));
                // StampaCodFisc is always passed in this branch, but CodFisc only when the tax
                // code is non-blank; StampaPIva and PIva below follow the same rule.
                if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleBollato))
                {
                    parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, true));
                    parameters.Add(new DataParameter("CodFisc", DataType.String, Entity.CodiceFiscaleBollato));
                }
                else
                {
                    parameters.Add(new DataParameter("StampaCodFisc", DataType.Boolean, false));
                }
                if (!string.IsNullOrWhiteSpace(Entity.PartitaIvaBollato))
                {
                    parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, true));
                    parameters.Add(new DataParameter("PIva", DataType.String, Entity.PartitaIvaBollato));
                }
                else
                {
                    parameters.Add(new DataParameter("StampaPIva", DataType.Boolean, false));
                }
                parameters.Add(new DataParameter("RagSociale", DataType.String, Entity.RagioneSocialeBollato));
            }
            else
                parameters.Add(new DataParameter("StampaIntestazione", DataType.Boolean, false));

            return parameters;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);
            // InizializzaFiltri must run before GetParametri, whose parameters are appended to the
            // same collection that the stored procedure later receives.
            mEngineComune = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");
            mEngineComune.InizializzaFiltri(Entity, IncludiAperture());
            foreach (DataParameter parameter in mEngineComune.GetParametri(true, Entity.Comparato))
                parameters.Add(parameter);
            
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPBilVerifica",
                FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGBilancioVerifica", parameters)
            });
            
            // This location has no fill delegate, so nothing fills the table here; it is listed
            // only when Contrapposto or SoloSaldiConti is set.
            if(Entity.Contrapposto || Entity.SoloSaldiConti)
                locations.Add(new Location{ ReportTable = "_RPTTMPSezioniBil" });

            return locations;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            var subreports = base.GetSubReportInfos();

            // Looked up by the code in Entity.Esercizio rather than by date, so the subreports use
            // the bounds of the year held in the entity.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio);
            var formulas = new DataParameters();
            formulas.Add(new DataParameter("DataFineEsercizio", DataType.Date, esercizio.DataFine));

            // Both subreports share one formulas collection, which holds only the end date of that
            // fiscal year.
            subreports.Add(new SubReportInfo { Name = "ElencoClienti", Formulas = formulas });
            subreports.Add(new SubReportInfo { Name = "ElencoFornitori", Formulas = formulas });

            if (Entity.DatiCespiti)
            {
                var formulasDatiCespiti = new DataParameters();
                formulasDatiCespiti.Add(new DataParameter("DataInizioEsercizio", DataType.Date, esercizio.DataInizio));
                formulasDatiCespiti.Add(new DataParameter("DataFineEsercizio", DataType.Date, esercizio.DataFine));
                subreports.Add(new SubReportInfo { Name = "DatiCespiti", Formulas = formulasDatiCespiti });
            }

            // Both sections of the subreport read the same two tables and share one list of
            // locations.
            if (Entity.Contrapposto)
            {
                var locations = new List<Location>();
                locations.Add(new Location { ReportTable = "_RPTTMPSezioniBil" });
                locations.Add(new Location { ReportTable = "_RPTTMPBilVerifica" });

                subreports.Add(new SubReportInfo { Name = "SubBilancioVerifica.rpt", Locations = locations });
                subreports.Add(new SubReportInfo { Name = "SubBilancioVerifica.rpt - 01", Locations = locations });
            }
            return subreports;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base upload runs first; the value returned to the caller is the one from
            // InviaReportContabileADMS.
            base.UploadConservation(itemName, file, entity);
            object[] param = null;

            // Throws InvalidCastException if the entity is not a LibroInventariEntity.
            var tempEntity = (LibroInventariEntity)entity;

            param = new object[] { tempEntity.Esercizio };

            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, param);
        }

        /// <summary>
        /// Returns true when the selected range does not contain the first day of the fiscal year
        /// of the application date, that is when it starts after that day or ends before it, or
        /// when EsercizioTemporaneo is true.
        /// </summary>
        private bool IncludiAperture()
        {
            bool includi = false;

            DateTime iniziaEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione).DataInizio;
            if (Entity.DataDal > iniziaEsercizio || Entity.DataAl < iniziaEsercizio)
                includi = true;

            if (EsercizioTemporaneo()) includi = true;

            return includi;
        }

        /// <summary>
        /// True only when the fiscal year of DataDal has a previous year, is itself temporary, and
        /// that previous year's accounts are not closed; every other case gives false.
        /// </summary>
        private bool EsercizioTemporaneo()
        {
            bool esercizioTemporaneo = false;
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDal);

            if (esercizio.EsercizioPrecedenteDefinito)
            {
                if (esercizio.EsercizioTemporaneo && !esercizio.EsercizioPrecedente.ContabilitaChiusa)
                    esercizioTemporaneo = true;
                else
                    esercizioTemporaneo = false;
            }

            return esercizioTemporaneo;
        }
    }

}
