/*
 * Describes and feeds a report whose data comes from the COGQuadraturaRettificheRisconti stored
 * procedure. GetHeaderSelection turns the entity's filters into header text lines: registration
 * date range, account range, journal-entry type and the squared-only flag. GetLocations adds the
 * temporary table that the procedure fills with the record-selection parameters.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class QuadraturaRettificheEngine : InvioMailBaseReportEngine
    {
        protected QuadraturaRettificheEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// new hides the base member of the same name, so code holding the base type does not see
        /// this typed Entity.
        /// </summary>
        protected new QuadraturaRettificheEntity Entity => (QuadraturaRettificheEntity)this.mEntity;

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection() ?? new List<TextItem>();
            var formatInfo = CurrentUserContext.Data(UserContext.Current);

            ///Riepilogo superiore del report: indica quali sono stati i filtri inseriti dall utente
            list.Add(new TextItem("Data Registrazione dal {0} al {1}", -1, Entity.DataRegistrazioneDa.ToString(formatInfo),
                Entity.DataRegistrazioneA.ToString(formatInfo)));

            // Three cases. With both ends set, a "from…to" line is shown. With only one end set, a
            // single-ended line is shown. With neither set, nothing is shown.
            if (!string.IsNullOrWhiteSpace(Entity.CodContoDa) && !string.IsNullOrWhiteSpace(Entity.CodContoA))
            {
                list.Add(new TextItem("Conto dal {0} al {1}", -1, Entity.CodContoDa, Entity.CodContoA));
            }
            else if (!string.IsNullOrWhiteSpace(Entity.CodContoDa))
            {
                list.Add(new TextItem("Dal Conto {0}", -1, Entity.CodContoDa));
            }
            else if (!string.IsNullOrWhiteSpace(Entity.CodContoA))
            {
                // The format uses only {1}, so CodContoA is printed. CodContoDa is blank on this
                // branch and only fills the {0} slot.
                list.Add(new TextItem("Al Conto {1}", -1, Entity.CodContoDa, Entity.CodContoA));
            }

            // Any value other than Tutte or Contabile is printed as "Documenti".
            if (Entity.TipoPrimaNota != Enum.TipoPrimaNotaContabileDoc.Tutte) list.Add(new TextItem("Solo Prime Note {0}", -1, Entity.TipoPrimaNota == Enum.TipoPrimaNotaContabileDoc.Contabile ? "Contabili" : "Documenti"));
            if (Entity.SoloRegistrazioniSquadrate) list.Add(new TextItem("Solo Registrazioni Squadrate"));


            return list;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // The table is filled by COGQuadraturaRateiRisconti with the same parameters the
            // caller built.
            locations.Add(new Location
            {
                ReportTable = "_RPTTMPQuadraturaRateiRisconti",
                FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGQuadraturaRateiRisconti", parameters)
            });

            return locations;
        }
    }
}
