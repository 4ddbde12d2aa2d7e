/*
 * Builds the header lines for the analytic ledger report by order. It adds one line for each
 * filter the user set: the account range, the registration and competence date ranges, and the
 * option flags. The logic matches the cost-centre version line for line.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine per la Scheda Contabile Analitica Com Report
    /// </summary>
    public class SchedaContabileAnaliticaComEngine : InvioMailBaseReportEngine
    {
        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="itemName">nome dell'alpha item </param>
        protected SchedaContabileAnaliticaComEngine(string itemName) : base(itemName) { }

        #endregion

        #region proprietà
        /// <summary>
        /// Entity
        /// </summary>
        protected SchedaContabileAnaliticaEntity Entity => mEntity as SchedaContabileAnaliticaEntity;

        #endregion

        /// <summary>
        /// vedi doc.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // Starts a new list rather than extending the base header, so only these filter lines
            // are shown.
            List<TextItem> headerText = new List<TextItem>();
            // The user's formatting data is applied to every date shown in the header.
            FormatInfo af = CurrentUserContext.Data(UserContext.Current);

            // Empty or whitespace account bounds are omitted. Each bound is checked on its own, so
            // a range open on one side shows a single line.
            if (!string.IsNullOrWhiteSpace(Entity.ContoContabileDal))
                headerText.Add(new TextItem("Dal Conto Contabile {0} ", -1, Entity.ContoContabileDal));
            if (!string.IsNullOrWhiteSpace(Entity.ContoContabileAl))
                headerText.Add(new TextItem("Al Conto Contabile {0} ", -1, Entity.ContoContabileAl));
            // Null dates are skipped one by one, so a range open on one side shows only the bound
            // that was set.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                headerText.Add(new TextItem("Dalla Data Registrazione {0} ", -1, Entity.DataRegistrazioneDa.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                headerText.Add(new TextItem("Alla Data Registrazione {0} ", -1, Entity.DataRegistrazioneA.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaDa))
                headerText.Add(new TextItem("Dalla Data Competeza {0} ", -1, Entity.DataCompetenzaDa.ToString(af)));
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaA))
                headerText.Add(new TextItem("Alla Data Competeza {0} ", -1, Entity.DataCompetenzaA.ToString(af)));
            // Each option flag adds its own line only when it is true, in this fixed order:
            // squared entries only, details, openings, closings.
            if (Entity.SoloRegistrazioniSquadrate)
                headerText.Add(new TextItem("Solo Registrazioni Squadrate ", -1));
            if (Entity.StampaDettagliata)
                headerText.Add(new TextItem("con Dettagli ", -1));

            if (Entity.ApertureIncluse)
                headerText.Add(new TextItem("con Aperture ", -1));

            if (Entity.ChiusureIncluse)
                headerText.Add(new TextItem("con Chiusure ", -1));

            // When no filter or flag is set, the list is returned empty.
            return headerText;
        }
    }
}
