namespace Pellarex.TimeSheet
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Lookup extensions on the factory. Each passes an entity name and its parameters to the
    /// generic loaders, so the name string and the parameter keys must match what those loaders
    /// expect.
    /// </summary>
    public static class AlbeTorTimeSheet
    {
        /// <summary>
        /// Ottiene le informazioni di RegimeOrario
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="codRegimeOrario">Codice RegimeOrario</param>
        /// <returns>Informazioni RegimeOrario</returns>
        public static RegimeOrario GetRegimeOrario(this EDIAbstractFactoryBase instance, string codRegimeOrario)
        {
            // The regime code is the only key. A null or empty code is passed through as it is,
            // without any check.
            DataParameters dataParameters = new DataParameters()
                                                                {
                                                                    new DataParameter("CodRegimeOrario", DataType.String,codRegimeOrario),
                                                                };

            return instance.GetEntityDataInfo<RegimeOrario>("RegimeOrario", dataParameters);
        }
        /// <summary>
        /// Ottiene le informazioni di Riepilogo Ore
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="codOperaio">Codice Operaio</param>
        /// <param name="dataInizio">Data Inizio</param>
        /// <param name="dataFine">Data Fine</param>
        /// <param name="documentoNuovo">True se nuovo documento false se documento in salvataggio</param>
        /// <returns>Informazioni di Riepilogo Ore</returns>
        public static RiepilogoOre GetRiepilogoOre(this EDIAbstractFactoryBase instance, string codOperaio, DateTime dataInizio, DateTime dataFine, bool documentoNuovo)
        {
            // Period lookups send a parameter entity rather than a parameter list. documentoNuovo
            // is true for a new document and false for one being saved.
            TimeSheetParamEntity tsParamEntity = new TimeSheetParamEntity() { Operaio = codOperaio, DataInizio = dataInizio, DataFine = dataFine, DocumentoNuovo = documentoNuovo };

            return instance.GetEntityDataInfo<RiepilogoOre>("RiepilogoOre", tsParamEntity);
        }
        /// <summary>
        /// Ottiene le informazioni di Trasferta
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="idTrasferta">Id Trasferta</param>
        /// <returns>Informazioni Trasferta</returns>
        public static Trasferta GetTrasferta(this EDIAbstractFactoryBase instance, int idTrasferta)
        {
            DataParameters dataParameters = new DataParameters()
                                                                {
                                                                    new DataParameter("IdTrasferta", DataType.String,idTrasferta),
                                                                };

            return instance.GetEntityDataInfo<Trasferta>("Trasferta", dataParameters);
        }
        /// <summary>
        /// Ottiene le informazioni di Riga TimeSheet Result
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="timeSheetRigheParamEntity">TimeSheetRigheParamEntity</param>
        /// <returns>Informazioni di Riga TimeSheet Result</returns>
        public static RigaTimesheetResult GetRigaTimeSheetResult(this EDIAbstractFactoryBase instance, TimeSheetRigheParamEntity timeSheetRigheParamEntity)
        {
            // Uses the same entity name as the list variant below, but returns a single row for
            // the given parameters.
            return instance.GetEntityDataInfo<RigaTimesheetResult>("RigaTimesheetResult", timeSheetRigheParamEntity);
        }

        /// <summary>
        /// Ottiene le informazioni di Righe TimeSheet Result
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="timeSheetRigheParamEntity">TimeSheetRigheParamEntity</param>
        /// <returns>Informazioni di Righe TimeSheet Result</returns>
        public static List<RigaTimesheetResult> GetRigheTimeSheetResult(this EDIAbstractFactoryBase instance, TimeSheetRigheParamEntity timeSheetRigheParamEntity)
        {
            // The loader's array is copied into a new List. LINQ's ToList throws
            // ArgumentNullException if the loader returns null.
            return instance.GetEntityDataInfoArray<RigaTimesheetResult>("RigaTimesheetResult", timeSheetRigheParamEntity).ToList();
        }
        /// <summary>
        /// Ottiene le informazioni di Inquadramento
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="idInquadramento">Id Inquadramento</param>
        /// <returns>Informazioni Inquadramento</returns>
        public static Inquadramento GetInquadramento(this EDIAbstractFactoryBase instance, int idInquadramento)
        {
            // Looks up the grading by its id. The overload below uses the same entity name but
            // selects by worker and period end date.
            DataParameters dataParameters = new DataParameters()
                                                                {
                                                                    new DataParameter("IdInquadramento", DataType.Int,idInquadramento),
                                                                };

            return instance.GetEntityDataInfo<Inquadramento>("Inquadramento", dataParameters);
        }


        /// <summary>
        /// Ottiene le informazioni di Inquadramento
        /// </summary>
        /// <param name="instance">Factory di Estroware</param>
        /// <param name="codOperaio">Codice Operaio</param>
        /// <param name="dataFinePeriodo">Data della assunzione/cessazione</param>
        /// <returns>Informazioni Inquadramento</returns>
        public static Inquadramento GetInquadramento(this EDIAbstractFactoryBase instance, string codOperaio, DateTime dataFinePeriodo)
        {
            // DataFinePeriodo is sent as a DATE parameter. Per the doc above, it is the hiring or
            // termination date that closes the period.
            DataParameters dataParameters = new DataParameters()
                                                                {
                                                                    new DataParameter("CodOperaio", DataType.String,codOperaio),
                                                                    new DataParameter("DataFinePeriodo", DataType.Date,dataFinePeriodo),

                                                                };

            return instance.GetEntityDataInfo<Inquadramento>("Inquadramento", dataParameters);
        }


    }
}
