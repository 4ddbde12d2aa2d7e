/*
 * Builds the per-agent turnover report. The header lists each filter the user set. Record
 * selections restrict document headers by their issued and registered flags. One location fills
 * the report table through a stored procedure. Read adds nothing to the base entity, so the report
 * runs on exactly what the base read produced.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.Contabilita;
using Pellarex.Scadenziari;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Invoiced turnover per agent. It fills _RPTTMPIdDocAgenti through ATTFatturatoAgente.
    /// </summary>
    public class FatturatoPerAgenteEngine : InvioMailBaseReportEngine
    {
        private FatturatoPerAgenteEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// The cast uses as, so if mEntity holds some other entity type this is null and every
        /// member access below throws.
        /// </summary>
        protected FatturatoPerAgenteEntity Entity { get { return mEntity as FatturatoPerAgenteEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            // The base header lines come first; the filter lines are appended after them, in the
            // order written.
            List<TextItem> selection = base.GetHeaderSelection();
            // Zero means no agent was chosen. When the record is not valid, the line is still
            // printed, with an empty name.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                string ragioneSociale = string.Empty;
                if (anagrafica.IsValid)
                {
                    ragioneSociale = anagrafica.RagioneSociale;
                }
                selection.Add(new TextItem("Agente: {0}", -1, new string[] { ragioneSociale }));
            }
            // Each date bound is printed only when it is not the null date, so a range open at one
            // end prints a single line.
            if (!DBHelper.IsNullDate(Entity.DaDataDocumento))
            {
                // These dates use the current culture's short date pattern, not the user
                // FormatInfo.
                selection.Add(new TextItem("Dalla Data Documento: {0}", -1, new string[] { Entity.DaDataDocumento.ToShortDateString() }));
            }
            if (!DBHelper.IsNullDate(Entity.ADataDocumento))
            {
                selection.Add(new TextItem("Alla Data Documento: {0}", -1, new string[] { Entity.ADataDocumento.ToShortDateString() }));
            }
            if (!DBHelper.IsNullDate(Entity.DaDataRegistrazione))
            {
                selection.Add(new TextItem("Dalla Data Registrazione: {0}", -1, new string[] { Entity.DaDataRegistrazione.ToShortDateString() }));
            }
            if (!DBHelper.IsNullDate(Entity.ADataRegistrazione))
            {
                selection.Add(new TextItem("Alla Data Registrazione: {0}", -1, new string[] { Entity.ADataRegistrazione.ToShortDateString() }));
            }
            // IsNullOrWhiteSpace means an area made only of spaces adds no line.
            if (!string.IsNullOrWhiteSpace(Entity.Area))
            {
                selection.Add(new TextItem("Codice Area: {0}", -1, new string[] { Entity.Area }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                selection.Add(new TextItem("Categoria Anagrafica: {0}", -1, new string[] { Entity.CategoriaAnagrafica }));
            }
            if (Entity.IncludiFattureNumerate)
            {
                // This line has no placeholder, so no argument array is passed.
                selection.Add(new TextItem("Includi Fatture Numerate ma non Registrate", -1));
            }
            return selection;
        }

        /// <summary>
        /// Unlike the statement and schedule engines, no defaults are forced here, so saved or base
        /// values stay in effect.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            // For example, with IncludiFattureNumerate false both Emesso=true and Registrato=true
            // are added, so an issued but unregistered invoice is dropped. With it true, only
            // Emesso=true applies.
            DataParameters param = base.GetRecordSelections();
            // Issued documents are always required. Registered documents are required only when
            // numbered but unregistered invoices are excluded.
            if (Entity.IncludiFattureNumerate)
            {
                param.Add(new DataParameter("Doc_Emesso", "Emesso", "ATTDocTeste", DataType.Boolean, Operator.Equal, true));
            }
            else
            {
                param.Add(new DataParameter("Doc_Emesso", "Emesso", "ATTDocTeste", DataType.Boolean, Operator.Equal, true));
                param.Add(new DataParameter("Doc_Registrato", "Registrato", "ATTDocTeste", DataType.Boolean, Operator.Equal, true));
            }
            return param;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> engines = base.GetLocations(parameters);
            // The agent id is passed even when it is zero.
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            engines.Add(new Location
            {
                ReportTable = "_RPTTMPIdDocAgenti",
                FillReportTable = () =>
                {
                    // This runs only when the delegate is invoked. The lambda captures the
                    // collection, so the procedure gets whatever it holds at that moment.
                    DataDBFactory.DBCreate().ExecuteStoredProc("ATTFatturatoAgente", parameters);
                }
            });
            return engines;
        }
    }
}
