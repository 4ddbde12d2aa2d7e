/*
 * Extension methods on EDIAbstractFactoryBase that load consolidation entities: each builds a
 * parameter set and passes it, together with a string key naming the entity query, to the
 * factory's GetEntityDataInfo or GetEntityDataInfoArray. Every method creates its own parameter
 * object, so calls share no state and can run in any order. Code lookups add one named parameter,
 * list and single-row aggregate lookups pass an empty set, and the currency overloads add two or
 * four parameters. The notes-table methods use a NotaIntegrativaTabelleParamEntity instead of
 * DataParameters. What comes back when no row matches is decided by the factory, not here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// A static class is required for C# extension methods, so every method here is called as
    /// factory.GetX(...) on any EDIAbstractFactoryBase instance.
    /// </summary>
    public static class AlbeTorConsolidati
    {
        // factory methods for TipiScritture entity
        public static TipiScritture GetTipoScrittura(this EDIAbstractFactoryBase instance, string codTipo)
        {
            // The parameter name "CodTipo" and the entity key "TipiScritture" are plain strings,
            // so the compiler checks neither of them against the factory or the entity's
            // ColumnAttribute names.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodTipo", DataType.String, codTipo));
            return instance.GetEntityDataInfo<TipiScritture>("TipiScritture", dataParameters);
        }

        // factory methods for CausaliScritture entity
        public static CausaliScritture GetCausaleScrittura(this EDIAbstractFactoryBase instance, string codCausale)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodCausale", DataType.String, codCausale));
            return instance.GetEntityDataInfo<CausaliScritture>("CausaliScritture", dataParameters);
        }

        // factory methods for PeriodiBilanci entity
        public static PeriodiBilanci GetPeriodoBilancio(this EDIAbstractFactoryBase instance, string codPeriodo)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodPeriodo", DataType.String, codPeriodo));
            return instance.GetEntityDataInfo<PeriodiBilanci>("PeriodiBilanci", dataParameters);
        }

        /// <summary>
        /// Unlike GetPeriodoBilancio, this selects a period by a date instead of a code, under the
        /// separate key "PeriodoConsolidamento", with a DataType.Date parameter, yet it still
        /// returns a PeriodiBilanci.
        /// </summary>
        public static PeriodiBilanci GetPeriodoBilancioFromData(this EDIAbstractFactoryBase instance, DateTime dataConsolidamento)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("DataConsolidamento", DataType.Date, dataConsolidamento));
            return instance.GetEntityDataInfo<PeriodiBilanci>("PeriodoConsolidamento", dataParameters);
        }

        /// <summary>
        /// No filter parameters are added, so the factory gets an empty set; ToList copies the
        /// returned array into a new List, so callers can add or remove items without touching the
        /// array.
        /// </summary>
        public static List<PeriodiBilanci> GetPeriodiBilancio(this EDIAbstractFactoryBase instance)
        {
            DataParameters dataParameters = new DataParameters();
            return instance.GetEntityDataInfoArray<PeriodiBilanci>("PeriodiBilanci", dataParameters).ToList();
        }

        // factory methods for PerimetroConsolidamento entity
        public static PerimetroConsolidamento GetPerimetroConsolidamento(this EDIAbstractFactoryBase instance, string codAzienda)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodAzienda", DataType.String, codAzienda));
            return instance.GetEntityDataInfo<PerimetroConsolidamento>("PerimetroConsolidamento", dataParameters);
        }

        /// <summary>
        /// Same pattern as GetPeriodiBilancio: an empty parameter set under the
        /// "PerimetroConsolidamento" key, copied into a new List.
        /// </summary>
        public static List<PerimetroConsolidamento> GetPerimetroConsolidamentoArray(this EDIAbstractFactoryBase instance)
        {
            DataParameters dataParameters = new DataParameters();
            return instance.GetEntityDataInfoArray<PerimetroConsolidamento>("PerimetroConsolidamento", dataParameters).ToList();
        }

        /// <summary>
        /// Uses the key "PerimetroConsolidamentoAggregata" with no parameters and asks for a single
        /// PerimetroConsolidamento rather than an array, so at most one row comes back as the
        /// aggregate entry.
        /// </summary>
        public static PerimetroConsolidamento GetPerimetroConsolidamentoAggregata(this EDIAbstractFactoryBase instance)
        {
            DataParameters dataParameters = new DataParameters();
            return instance.GetEntityDataInfo<PerimetroConsolidamento>("PerimetroConsolidamentoAggregata", dataParameters);
        }

        // factory methods for PianoDeiContiAggregato entity
        public static PianoDeiContiAggregato GetPianoDeiContiAggregato(this EDIAbstractFactoryBase instance, string codConto)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodConto", DataType.String, codConto));
            return instance.GetEntityDataInfo<PianoDeiContiAggregato>("PianoDeiContiAggregato", dataParameters);
        }

        // factory methods of SchemaImportazioneConsolidati entity
        public static SchemaImportazioneFile GetSchemaImportazioneConsolidati(this EDIAbstractFactoryBase instance)
        {
            // Returns the general SchemaImportazioneFile type; the key
            // "SchemaImportazioneConsolidati" alone selects which schema is loaded, since no
            // parameters are passed.
            DataParameters dataParameters = new DataParameters();
            return instance.GetEntityDataInfo<SchemaImportazioneFile>("SchemaImportazioneConsolidati", dataParameters);
        }

        // factory methods for Partecipazioni entity
        public static Partecipazioni GetPartecipazione(this EDIAbstractFactoryBase instance, int idPartecipazione)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdPartecipazione", DataType.String, idPartecipazione));
            return instance.GetEntityDataInfo<Partecipazioni>("Partecipazioni", dataParameters);
        }

        // factory methods for Ammortamenti entity
        public static Ammortamenti GetAmmortamento(this EDIAbstractFactoryBase instance, int idCespite)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdCespite", DataType.String, idCespite));
            return instance.GetEntityDataInfo<Ammortamenti>("Ammortamenti", dataParameters);
        }

        // factory methods for CambioConsolidati entity
        public static CambioConsolidati GetCambioConsolidati(this EDIAbstractFactoryBase instance, string codDivisaDoc, string periodoFixing)
        {
            // Two keys together pick one rate record: the currency code and the fixing period,
            // each passed as a string parameter.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodDivisaDoc", DataType.String, codDivisaDoc));
            dataParameters.Add(new DataParameter("PeriodoFixing", DataType.String, periodoFixing));
            return instance.GetEntityDataInfo<CambioConsolidati>("CambioConsolidati", dataParameters);
        }

        /// <summary>
        /// This overload uses the same "CambioConsolidati" key but sends four parameters, adding
        /// the two fixing amounts as DataType.Decimal between the currency code and the period, so
        /// the factory receives a larger set than the two-argument version sends.
        /// </summary>
        public static CambioConsolidati GetCambioConsolidati(this EDIAbstractFactoryBase instance, string codDivisaDoc, string periodoFixing, decimal fixingPatrimoniale, decimal fixingEconomico)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("CodDivisaDoc", DataType.String, codDivisaDoc));
            dataParameters.Add(new DataParameter("FixingPatrimoniale", DataType.Decimal, fixingPatrimoniale));
            dataParameters.Add(new DataParameter("FixingEconomico", DataType.Decimal, fixingEconomico));
            dataParameters.Add(new DataParameter("PeriodoFixing", DataType.String, periodoFixing));
            return instance.GetEntityDataInfo<CambioConsolidati>("CambioConsolidati", dataParameters);
        }

        // factory methods for ModelliBilanci entity
        public static ModelliBilanci GetModelloBilancio(this EDIAbstractFactoryBase instance, int idModello)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdModello", DataType.String, idModello));
            return instance.GetEntityDataInfo<ModelliBilanci>("ModelliBilanci", dataParameters);
        }

        // factory methods for NotaIntegrativaTabelle entity
        public static NotaIntegrativaTabelle GetNotaIntegrativaTabella(this EDIAbstractFactoryBase instance, int idTabella)
        {
            // The one-argument constructor of the dedicated parameter entity carries only the
            // table id, in contrast to GetNotaIntegrativaValoriTabella below.
            NotaIntegrativaTabelleParamEntity dataParameters = new NotaIntegrativaTabelleParamEntity(idTabella);
            return instance.GetEntityDataInfo<NotaIntegrativaTabelle>("NotaIntegrativaTabelle", dataParameters);
        }

        public static NotaIntegrativaTipoTabelle GetNotaIntegrativaTipoTabella(this EDIAbstractFactoryBase instance, int idTipoTabella)
        {
            DataParameters dataParameters = new DataParameters();
            // Here the id is declared as DataType.Int under the lower-case name "idTipoTabella".
            dataParameters.Add(new DataParameter("idTipoTabella", DataType.Int, idTipoTabella));
            return instance.GetEntityDataInfo<NotaIntegrativaTipoTabelle>("NotaIntegrativaTipoTabelle", dataParameters);
        }

        public static NotaIntegrativaTabelle GetNotaIntegrativaValoriTabella(this EDIAbstractFactoryBase instance, int idTabella, string azienda, string periodo)
        {
            // Uses the same "NotaIntegrativaTabelle" key as GetNotaIntegrativaTabella. The only
            // difference is the three-argument parameter entity, which adds the company and the
            // period to the table id.
            NotaIntegrativaTabelleParamEntity dataParameters = new NotaIntegrativaTabelleParamEntity(idTabella, azienda, periodo);
            return instance.GetEntityDataInfo<NotaIntegrativaTabelle>("NotaIntegrativaTabelle", dataParameters);
        }
    }
}
