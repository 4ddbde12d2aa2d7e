/*
 * Prepares the comparative cost-centre analytic balance, setting a current period (EC dates)
 * against a previous one (EP dates). Read and ReadFromTemplate attach a fiscal year to the entity.
 * CheckEntity checks that each date pair lies inside one fiscal year and stores the fiscal year of
 * each pair's start date. GetFormulas builds column titles through ImpostaTitoli, which reads the
 * stored previous-year value, so CheckEntity has to run before GetFormulas. GetLocations fills
 * _RPTTMPBilancioCdc through the same procedure as the simple engine, with @Comparato true.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoCdcComparatoEngine : BilancioAnaliticoCdcEngine
    {
        // --------------------------------- membri interni -------------------------.
        private Esercizio mEsercizioCorrenteEDI; //Per impostazione Titoli.
        /// <summary>
        /// Fiscal year of the previous-period start date, assigned by
        /// CheckCongruenzaDate(messageList, false). ImpostaTitoli builds a second title only when
        /// it is valid. The field above is assigned the same way for the current period.
        /// </summary>
        private Esercizio mEsercizioPrecedenteEDI; //Per impostazione Titoli.
        // ------------------------------ Costruttori e Distruttore -----------------.
        protected BilancioAnaliticoCdcComparatoEngine(string itemName) : base(itemName) { }
        #region implementazione Engine
        // --------------------------------------------------------------------------.
        protected BilancioAnaliticoCdcComparatoEntity Entity { get { return mEntity as BilancioAnaliticoCdcComparatoEntity; } }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Unlike the simple engines, the default is the whole fiscal year containing the
            // application date: EC runs from its DataInizio to its DataFine.
            var rEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            Entity.SetEsercizio(rEsercizio);
            Entity.DataCompetenzaECDal = rEsercizio.DataInizio;
            Entity.DataCompetenzaECAl = rEsercizio.DataFine;
            // Called only after the EC dates have been set.
            Entity.ImpostaDate();
            return Entity;
        }
        // -------------------------------------------------------------------------.
        protected override AbstractReportEntity ReadFromTemplate(String templateName)
        {
            // mEntity is replaced by the loaded entity so that Entity, which casts mEntity, reads
            // the template's values.
            mEntity = base.ReadFromTemplate(templateName);
            // The fiscal year comes from the template's saved EC start date rather than the
            // application date. The year set on the entity therefore matches the template's
            // period.
            var rEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor,Entity.DataCompetenzaECDal);
            Entity.SetEsercizio(rEsercizio);
            return mEntity;
        }
        // -------------------------------------------------------------------------.
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);
            // Current pair first, then previous. Both calls always run, so both fiscal-year fields
            // are refreshed.
            CheckCongruenzaDate(messageList, true);
            CheckCongruenzaDate(messageList, false);
        }
        // -------------------------------------------------------------------------.
        protected override List<TextItem> GetHeaderSelection()
        {
            var rResult = base.GetHeaderSelection();
            var rFormatInfo = CurrentUserContext.Data(UserContext.Current);
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECDal))
            {
                rResult.Add(new TextItem("Periodo Competenza Corrente Dal {0} ", -1, Entity.DataCompetenzaECDal.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECAl))
            {
                rResult.Add(new TextItem("Periodo Competenza Corrente Al {0} ", -1, Entity.DataCompetenzaECAl.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPDal))
            {
                rResult.Add(new TextItem("Periodo Competenza Precedente Dal {0} ", -1, Entity.DataCompetenzaEPDal.ToString(rFormatInfo)));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPAl))
            {
                rResult.Add(new TextItem("Periodo Competenza Precedente Al {0} ", -1, Entity.DataCompetenzaEPAl.ToString(rFormatInfo)));
            }
            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override DataParameters GetFormulas()
        {
            var rResult = base.GetFormulas();
            var titoli = ImpostaTitoli();
            // ImpostaTitoli returns two titles when the previous fiscal year is valid and one
            // otherwise; with one, only Titolo1 is passed.
            if (titoli.Count > 1)
            {
                rResult.Add(new DataParameter("Titolo1", DataType.String, titoli[0]));
                rResult.Add(new DataParameter("Titolo2", DataType.String, titoli[1]));
            }
            else
            {
                rResult.Add(new DataParameter("Titolo1", DataType.String, titoli[0]));
            }
            rResult.Add(new DataParameter("TipoDettaglio", DataType.Int, TipoDettaglio.Analitico));

            return rResult;
        }
        // -------------------------------------------------------------------------.
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var rResult = base.GetLocations(parameters);
            var rDb = DataDBFactory.DBCreate();
            rResult.Add(new Location
            {
                ReportTable = "_RPTTMPBilancioCdc",
                FillReportTable = () =>
                {
                    // Added to the caller's collection at fill time; the simple cost-centre engine
                    // passes false here.
                    parameters.Add(new DataParameter("@Comparato", DataType.Boolean, true));
                    rDb.ExecuteStoredProc("ANAVRiempiBilCentriCosto", parameters);
                }
            });
            return rResult;
        }
        #endregion

        #region metodi di utility privati
        // -------------------------------------------------------------------------.
        private List<String> ImpostaTitoli()
        {
            var rTitoli = new List<string>();
            FormatInfo rFormatInfo = CurrentUserContext.Data(UserContext.Current);
            // il titolo è composto indicando il periodo a cui si riferiscono i dati.
            // es. periodo dati corrente 1.1.20XY->31.12.20XY ==> titolo = 20XY, periodo dati precedente 1.1.20XW->31.12.20XW ==> titolo = 20XW
            // Se però le date selezione sono diverse da quelle dell'anno ma riferiscono ad esempio al mese di settembre i titoli diventeranno rispettivamente settembre/20XY e settembre/20XW
            if (mEsercizioPrecedenteEDI.IsValid)
            {
                // A period counts as whole months when it starts on day 1 and ends on the last day
                // of its end month. If either period fails this, both titles become formatted date
                // ranges. For example, EC 01/01–31/12 with EP 15/01–31/12 gives two "dal-al"
                // titles.
                if ((Entity.DataCompetenzaECDal.Day != 1 || Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year) ||
                     ( (Entity.DataCompetenzaEPDal.Day != 1 || Entity.DataCompetenzaEPAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaEPAl.Month, Entity.DataCompetenzaEPAl.Year))))) //Date selezionate diverse da inizio e fine mese
                {
                    rTitoli.Add(Entity.DataCompetenzaECDal.ToString(rFormatInfo) + "-" + Entity.DataCompetenzaECAl.ToString(rFormatInfo));
                    rTitoli.Add(Entity.DataCompetenzaEPDal.ToString(rFormatInfo) + "-" + Entity.DataCompetenzaEPAl.ToString(rFormatInfo));
                }
                else
                {
                    // The year/month choice below looks only at the current period's months. The
                    // previous title takes the same shape from its own dates.
                    if (Entity.DataCompetenzaECDal.Month == 1 & Entity.DataCompetenzaECAl.Month == 12)
                    {
                        rTitoli.Add(Entity.DataCompetenzaECDal.Year.ToString());
                        rTitoli.Add(Entity.DataCompetenzaEPDal.Year.ToString());
                    }
                    else
                    {
                        // Start and end in the same month give "month/year", with the month from
                        // DateUtility.NomeMeseLong of the start date.
                        if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                        {
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal) + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                        }
                        else
                        {
                            // Across several months the title is start month, "-", end month, "/",
                            // start year. For example, EC 01/03/2024–31/05/2024 gives the long
                            // names of March and May followed by "/2024".
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaEPAl) + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                        }
                    }
                }
            }
            else
            {
                // With no valid previous fiscal year, only the current period is titled, by the
                // same whole-month rules.
                if ((Entity.DataCompetenzaECDal.Day != 1 || Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year))) //Date selezionate diverse da inizio e fine mese
                {
                    rTitoli.Add(Entity.DataCompetenzaECDal.ToString(rFormatInfo) + "-" + Entity.DataCompetenzaECAl.ToString(rFormatInfo));
                }
                else
                {
                    if (Entity.DataCompetenzaECDal.Month == 1 & Entity.DataCompetenzaECAl.Month == 12)
                    {
                        rTitoli.Add(Entity.DataCompetenzaECDal.Year.ToString());
                    }
                    else
                    {
                        if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                        {
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        }
                        else
                        {
                            rTitoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        }
                    }
                }
            }
            // Every branch adds one or two entries, so the titoli[0] read in GetFormulas always
            // finds an element.
            return rTitoli;
        }
        // -------------------------------------------------------------------------.
        private void CheckCongruenzaDate(MessageList messageList, bool esercizioCorrente)
        {
            DateTime rDataDal;
            DateTime rDataAl;
            Esercizio rEsercizioDal;
            // The fiscal year of the start date is stored in the matching field before any check
            // runs. The field is therefore set even when this pair then fails.
            if (esercizioCorrente)
            {
                rDataDal = Entity.DataCompetenzaECDal;
                rDataAl = Entity.DataCompetenzaECAl;
                rEsercizioDal = AlbeTorCommon.GetEsercizio(AlbeTor, rDataDal);
                mEsercizioCorrenteEDI = rEsercizioDal;
            }
            else
            {
                rDataDal = Entity.DataCompetenzaEPDal;
                rDataAl = Entity.DataCompetenzaEPAl;
                rEsercizioDal = AlbeTorCommon.GetEsercizio(AlbeTor, rDataDal);
                mEsercizioPrecedenteEDI = rEsercizioDal;
            }
          
            // A start date with no fiscal year reports nothing for this pair. Otherwise the end
            // date must share the start date's CodiceEsercizio. For example, EP
            // 01/07/2023–30/06/2024 with calendar fiscal years adds the "esercizi diversi" message
            // for "Precedente".
            if (rEsercizioDal.IsValid)
            {
                Esercizio rEsercizioAl = AlbeTorCommon.GetEsercizio(AlbeTor, rDataAl);
                if (rEsercizioAl.IsValid)
                {
                    if (rEsercizioDal.CodiceEsercizio != rEsercizioAl.CodiceEsercizio )
                    {
                        messageList.Add(new MessageItem("Non è possibile inserire per l'Esercizio {0} date appartenenti ad esercizi diversi", -1, MessageType.Info, esercizioCorrente ? "Corrente" : "Precedente"));
                    }
                }
                else
                {
                    // Both messages are MessageType.Info; {0} becomes "Corrente" or "Precedente".
                    messageList.Add(new MessageItem("Non esiste l'esercizio per la Data Fine Competenza Esercizio {0}", -1, MessageType.Info, esercizioCorrente ? "Corrente" : "Precedente"));
                }
            }
        }
        #endregion
    }
}
