/*
 * Builds a report listing sales-register journal entries that are flagged to be left out of the
 * margin VAT register, for one month or quarter of a year. Read seeds the entity with the
 * application date's year and all sections. It then takes the monthly or quarterly setting from
 * that year's VAT parameters and picks a default period. The header and record-selection overrides
 * read those same entity fields. GetRecordSelections also writes PeriodoDa and PeriodoA back onto
 * the entity.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Contabilita
{
    public class ElencoDocumentiMargineEsclusiEngine : InvioMailBaseReportEngine
    {
        #region Default Stuff

        protected ElencoDocumentiMargineEsclusiEngine(String itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Casts the shared mEntity with as, so this is null until a Read has stored an entity of
        /// this type.
        /// </summary>
        protected ElencoDocumentiMargineEsclusiEntity Entity
        {
            get { return mEntity as ElencoDocumentiMargineEsclusiEntity; }
        }
              
        #endregion

        #region Read

        /// <summary>
        /// Leggo l'entity generica per poi convertirla nell'entity corretta.
        /// </summary>
        /// <param name="param">Parametro aggiuntivo per il metodo Read</param>
        /// <returns>Entity inizializzata</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // base.Read must run first because it assigns mEntity, and every later Entity access
            // depends on it.
            mEntity = base.Read(param);
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.TuttiSezionali = true;
            // Must come before InizializzaValori, which picks the default period from the
            // Trimestrale flag set here.
            RiempiIvaTrimestrale();
            InizializzaValori();

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            mEntity = base.ReadFromTemplate(templateName);
            return mEntity;
        }

        protected override List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            List<Pellarex.EstroAF.TextItem> selections = base.GetHeaderSelection();

            // A quarterly header prints the quarter number derived from Periodo, and a monthly one
            // prints the upper-cased month name. Both are followed by the year.
            if (Entity.Trimestrale)
            {
                int trimestre = DateUtility.PeriodoTrimestre((int)Entity.Periodo);
                selections.Add(new Pellarex.EstroAF.TextItem("{0}° TRIMESTRE {1}", -1, trimestre.ToString(), Entity.Anno.ToString()));
            }
            else
            {
                selections.Add(new Pellarex.EstroAF.TextItem("{0} {1}", -1, DateUtility.NomeMeseLong((int)Entity.Periodo).ToUpper(), Entity.Anno.ToString()));
            }
            // The header names the section only when SezionaleIva holds non-blank text; otherwise
            // it shows the all-sections label.
            if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
            {
                selections.Add(new Pellarex.EstroAF.TextItem("Sezionale: {0}", -1, Entity.SezionaleIva));
            }
            else
            {
                selections.Add(new Pellarex.EstroAF.TextItem("Sezionale: Tutti i sezionali", -1));
            }
            return selections;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters selections = base.GetRecordSelections();

            // A quarterly period widens to the quarter's first and last month, while a monthly one
            // uses Periodo for both ends. The date filter then runs from the first day of
            // PeriodoDa to the last day of PeriodoA, within Anno.
            if (Entity.Trimestrale)
            {
                int trimestre = DateUtility.PeriodoTrimestre((int)Entity.Periodo);

                Entity.PeriodoDa = DateUtility.PrimoMeseTrimestre(trimestre);
                Entity.PeriodoA = DateUtility.UltimoMeseTrimestre(trimestre);
            }
            else
            {
                Entity.PeriodoDa = (int)Entity.Periodo;
                Entity.PeriodoA = (int)Entity.Periodo;
            }

            selections.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.GreatEqual, DateUtility.PrimoGiornoMese(Entity.PeriodoDa, (int)Entity.Anno)));
            selections.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.LessEqual, DateUtility.UltimoGiornoMese(Entity.PeriodoA, (int)Entity.Anno)));

            // The section filter is added only when not all sections are requested. The register
            // type is fixed to sales, and only entries with EscludiRegIvaMargine set are kept.
            if (!Entity.TuttiSezionali)
            {
                selections.Add(new DataParameter("SezionaleIva", "SezionaleIva", "COGPrimeNoteTeste", DataType.String, Operator.Equal, Entity.SezionaleIva));
            }
            selections.Add(new DataParameter("TipoRegistro", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.Equal, (short)TipoRegistro.Vendite));
            selections.Add(new DataParameter("EscludiRegIvaMargine", "EscludiRegIvaMargine", "COGPrimeNoteTeste", DataType.Boolean, Operator.Equal, true));


            return selections;
        }
        #endregion

        #region Private Methods

        private void RiempiIvaTrimestrale()
        {
            // If no VAT parameters exist for the year, Anno becomes 0 and Trimestrale keeps
            // whatever value it already had.
            ParametriIva parametriIva = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);
            if (parametriIva != null)
            {
                Entity.Trimestrale = parametriIva.IvaTrimestrale;
            }
            else
            {
                Entity.Anno = 0;
            }
        }

        private void InizializzaValori()
        {
            // In quarterly mode the default period is the last month of the quarter that holds the
            // application date's month. For example, if month 5 falls in a quarter ending in month
            // 6, Periodo becomes 6. PeriodoTabellato is then decoded from the same flag and
            // period.
            if (Entity.Trimestrale)
            {
                Entity.Periodo = (short)Pellarex.Common.DateUtility.UltimoMeseTrimestre(DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
            }
            else
            {
                Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
            }
            Entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);
        }

        #endregion
    }
}
