/*
 * Extends the analytic COM balance report with a comparison between a current period and a
 * previous period. Read seeds the current-period range from the fiscal year containing the
 * application date, and ReadFromTemplate re-derives the fiscal year from a saved template.
 * CheckEntity validates both ranges and, as a side effect, stores the fiscal years it finds in the
 * two fields. ImpostaTitoli reads those fields to build the column titles that GetFormulas sends
 * to the report. CheckEntity must therefore run before GetFormulas. GetLocations adds a deferred
 * stored-procedure fill that runs in comparison mode.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine per il bilancio Analitico COM Comparato
    /// </summary>
    public class BilancioAnaliticoComComparatoEngine : BilancioAnaliticoComEngine
    {
        #region variabili

        /// <summary>
        /// Variabile contenente l'esercizio corrente
        /// </summary>
        private Esercizio mEsercizioCorrenteEDI = null;

        /// <summary>
        /// Variabile contenente l'esercizio precedente
        /// </summary>
        private Esercizio mEsercizioPrecedenteEDI = null;
        #endregion

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="itemName">nome dell'alpha item </param>
        protected BilancioAnaliticoComComparatoEngine(string itemName) : base(itemName) { }

        #endregion

        #region proprietà

        /// <summary>
        /// Entity
        /// </summary>
        protected BilancioAnaliticoComComparatoEntity Entity => mEntity as BilancioAnaliticoComComparatoEntity;

        #endregion

        /// <summary>
        /// Legge i dati partendo dai parametri
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base read runs first so that Entity is populated before its current-period dates
            // are overwritten.
            base.Read(param);
            // The default current range is the whole fiscal year containing the application date,
            // from its start date to its end date.
            Esercizio currentEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            Entity.DataCompetenzaECDal = currentEsercizio.DataInizio;
            Entity.DataCompetenzaECAl = currentEsercizio.DataFine;
            // The dates are set before SetEsercizio and ImpostaDate so that both calls see the new
            // range.
            Entity.SetEsercizio(currentEsercizio);
            Entity.ImpostaDate();
            return Entity;
        }

        /// <summary>
        /// Carica da un template e imposta i valori dell'esercizio
        /// </summary>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // The template's saved dates are kept, and only the fiscal year is looked up again
            // from the current-period start date.
            mEntity = base.ReadFromTemplate(templateName);
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaECDal);
            Entity.SetEsercizio(esercizio);
            return mEntity;
        }

        /// <summary>
        /// Controllo dell'entity
        /// </summary>
        /// <param name="entity">entità</param>
        /// <param name="messageList">messaggi di errore o avviso</param>
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {
            base.CheckEntity(entity, messageList);
            // Both ranges are checked, current first and then previous. Each call also caches its
            // fiscal year in a field that ImpostaTitoli reads later.
            CheckCongruenzaDate(messageList, true);
            CheckCongruenzaDate(messageList, false);
        }

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Adds to the base header lines rather than replacing them. Any of the four dates that
            // is a null date is simply left out.
            var headerText = base.GetHeaderSelection();
            var af = CurrentUserContext.Data(UserContext.Current);

            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECDal))
                headerText.Add(new TextItem("Periodo Competenza Corrente Dal {0} ", -1, Entity.DataCompetenzaECDal.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECAl))
                headerText.Add(new TextItem("Periodo Competenza Corrente Al {0} ", -1, Entity.DataCompetenzaECAl.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPDal))
                headerText.Add(new TextItem("Periodo Competenza Precedente Dal {0} ", -1, Entity.DataCompetenzaEPDal.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaEPAl))
                headerText.Add(new TextItem("Periodo Competenza Precedente Al {0} ", -1, Entity.DataCompetenzaEPAl.ToString(af)));

            return headerText;
        }

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            var dp = base.GetFormulas();
            // ImpostaTitoli always returns at least one title, because every branch adds one. It
            // returns two titles only when the previous-period fiscal year is valid.
            var titolo = ImpostaTitoli();
            if (titolo.Count > 1)
            {
                dp.Add(new DataParameter("Titolo1", DataType.String, titolo[0]));
                dp.Add(new DataParameter("Titolo2", DataType.String, titolo[1]));
            }
            else
            {
                // With no valid previous fiscal year, only Titolo1 is sent to the report.
                dp.Add(new DataParameter("Titolo1", DataType.String, titolo[0]));
            }

            // Fixed detail level 2, the same value as TipoDettaglio.Analitico in
            // BilancioAnaliticoEngine.
            dp.Add(new DataParameter("TipoDettaglio", DataType.Int, 2));
            return dp;
        }

        /// <summary>
        /// Ritorna le locations
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var ventity = base.GetLocations(parameters);
            // The database object is created now but used only later, when the captured lambda
            // runs.
            var db = DataDBFactory.DBCreate();

            ventity.Add(new Location
            {
                ReportTable = "_RPTTMPBilancioCom",
                FillReportTable = () =>
                {
                    // This runs only when FillReportTable is invoked, so @Comparato is added to
                    // the shared parameters collection at fill time, just before the procedure
                    // call.
                    parameters.Add(new DataParameter("@Comparato", DataType.Boolean, true));
                    db.ExecuteStoredProc("ANAVRiempiBilCommessa", parameters);
                }
            });

            return ventity;
        }
        /// <summary>
        /// Imposta i Titolo delle colonne dell'extract
        /// </summary>
        private List<string> ImpostaTitoli()
        {
            // Chooses one title format per period. A range that is not made of whole months gets
            // both dates written out in full. A January to December range gets just the year. A
            // single month gets the long month name and the year. Any other range gets the long
            // name of the first and last month plus the year.
            var titolo = new List<string>();
            FormatInfo af = CurrentUserContext.Data(UserContext.Current);
            // A valid previous fiscal year yields two titles, one per period.
            if (mEsercizioPrecedenteEDI.IsValid)
            {
                // If either range starts on a day other than the 1st, or ends before the last day
                // of its month, both titles fall back to full dates. This keeps the two columns in
                // the same format.
                if ((Entity.DataCompetenzaECDal.Day != 1 ||
                    Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year)) ||
                   (Entity.DataCompetenzaEPDal.Day != 1 ||
                    Entity.DataCompetenzaEPAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaEPAl.Month, Entity.DataCompetenzaEPAl.Year)))
                {
                    titolo.Add($"{Entity.DataCompetenzaECDal.ToString(af)}-{Entity.DataCompetenzaECAl.ToString(af)}");
                    titolo.Add($"{Entity.DataCompetenzaEPDal.ToString(af)}-{Entity.DataCompetenzaEPAl.ToString(af)}");
                }
                else if ((Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12))
                {
                    // Only the current range's months are tested here. The previous title is
                    // simply the previous range's start year.
                    titolo.Add(Entity.DataCompetenzaECDal.Year.ToString());
                    titolo.Add(Entity.DataCompetenzaEPDal.Year.ToString());
                }
                else if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                {
                    // For example, a current range covering all of March gives the long name of
                    // March, then a slash and the year. The previous title uses its own start
                    // month.
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal)}/{Entity.DataCompetenzaECDal.Year.ToString()}");
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal)}/{Entity.DataCompetenzaEPDal.Year.ToString()}");
                }
                else
                {
                    // For example, a range from the 1st of March to the end of May gives both long
                    // month names joined by a dash, then a slash and the start year.
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal)}-{DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl)}/{Entity.DataCompetenzaECDal.Year.ToString()}");
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal)}-{DateUtility.NomeMeseLong(Entity.DataCompetenzaEPAl)}/{Entity.DataCompetenzaEPDal.Year.ToString()}");
                }
            }
            else
            {
                // Same rules as above, applied only to the current range.
                if (Entity.DataCompetenzaECDal.Day != 1 ||
                    Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year))
                {
                    titolo.Add($"{Entity.DataCompetenzaECDal.ToString(af)}-{Entity.DataCompetenzaECAl.ToString(af)}");
                }
                else if (Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12)
                {
                    titolo.Add(Entity.DataCompetenzaECDal.Year.ToString());
                }
                else if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                {
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal)}/{Entity.DataCompetenzaECDal.Year.ToString()}");
                }
                else
                {
                    titolo.Add($"{DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal)}-{DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl)}/{Entity.DataCompetenzaECDal.Year.ToString()}");
                }
            }
            return titolo;
        }

        /// <summary>
        /// Controlla la congruenza delle date in base all'esercizio
        /// </summary>
        /// <param name="messageList">Messaggi di errore o avviso</param>
        /// <param name="esercizioCorrente">True se esercizio corrente, False se esercizio precedente</param>
        private void CheckCongruenzaDate(MessageList messageList, bool esercizioCorrente)
        {
            DateTime dataDal;
            DateTime datA;
            Esercizio esercizioEDI;
            // The flag selects which date pair is checked and which field receives the fiscal year
            // found for the start date.
            if (esercizioCorrente)
            {
                dataDal = Entity.DataCompetenzaECDal;
                datA = Entity.DataCompetenzaECAl;
                esercizioEDI = AlbeTorCommon.GetEsercizio(AlbeTor, dataDal);
                mEsercizioCorrenteEDI = esercizioEDI;
            }
            else
            {
                dataDal = Entity.DataCompetenzaEPDal;
                datA = Entity.DataCompetenzaEPAl;
                esercizioEDI = AlbeTorCommon.GetEsercizio(AlbeTor, dataDal);
                mEsercizioPrecedenteEDI = esercizioEDI;
            }
            // If the start date has no valid fiscal year, this method adds no message.
            if (esercizioEDI.IsValid)
            {
                // The end date must fall in the same fiscal year as the start date. Otherwise an
                // error names the period as "Corrente" or "Precedente".
                Esercizio esercizioCompetenzaFineEDI = AlbeTorCommon.GetEsercizio(AlbeTor, datA);
                if (esercizioCompetenzaFineEDI.IsValid)
                {
                    if (esercizioEDI.CodiceEsercizio != esercizioCompetenzaFineEDI.CodiceEsercizio)
                        messageList.Add(new MessageItem("Non è possibile inserire per l'Esercizio {0} date appartenenti ad esercizi diversi", -1, MessageType.Error, esercizioCorrente ? "Corrente" : "Precedente"));
                }
                else
                    messageList.Add(new MessageItem("Non esiste l'esercizio per la Data Fine Competenza Esercizio {0}", -1, MessageType.Error, esercizioCorrente ? "Corrente" : "Precedente"));
            }
        }
    }
}
