/*
 * Prepares and describes the filters of the advance-slip report. Read fills the entity with
 * default filter values after the base read. GetHeaderSelection turns the filters that are set
 * into text lines for the report header. Both work through Entity, a cast of the shared mEntity
 * field, so mEntity must already be set before the header is built.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class DistinteAnticipiReportBaseEngine : InvioMailBaseReportEngine
    {
        protected DistinteAnticipiReportBaseEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Casts the shared mEntity and yields null if it holds an object of another type.
        /// </summary>
        protected DistinteAnticipiReportBaseEntity Entity { get { return mEntity as DistinteAnticipiReportBaseEntity; } }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Runs first so the base can do its own reading; the lines below then overwrite these
            // filter fields with the defaults.
            base.Read(param);
            
            // The default range covers the whole month of the application date, from its first day
            // to its last.
            Entity.DataDistintaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.DataDistintaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            // Blank numbers mean no slip-number filter, because GetHeaderSelection prints that
            // range only when both ends are non-blank.
            Entity.NumeroDistintaA = string.Empty;
            Entity.NumeroDistintaDa = string.Empty;
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selection = new List<TextItem>();
            // The current user's date format, used for every date printed in the header.
            var data = CurrentUserContext.Data(UserContext.Current);

            if (!DBHelper.IsNullDate(Entity.DataDistintaDa) && !DBHelper.IsNullDate(Entity.DataDistintaA))
                selection.Add(new TextItem("Distinte Dal: {0} Al: {1}", -1, Entity.DataDistintaDa.ToString(data), Entity.DataDistintaA.ToString(data)));

            // With both presentation dates set, one from/to line is printed; with only one, the
            // else branch prints a "from" or an "until" line; with neither, nothing is printed.
            if (!DBHelper.IsNullDate(Entity.DataPresentazioneDa) && !DBHelper.IsNullDate(Entity.DataPresentazioneA))
                selection.Add(new TextItem("Presentate Dal: {0} Al: {1}", -1, Entity.DataPresentazioneDa.ToString(data), Entity.DataPresentazioneA.ToString(data)));
            else
            {
				if (!DBHelper.IsNullDate(Entity.DataPresentazioneDa))
					selection.Add(new TextItem("Presentate Dal: {0}", -1, Entity.DataPresentazioneDa.ToString(data)));
				if (!DBHelper.IsNullDate(Entity.DataPresentazioneA))
					selection.Add(new TextItem("Presentate Fino Al: {0}", -1, Entity.DataPresentazioneA.ToString(data)));
			}
            if (Entity.TipologiePagamento != 0)
                selection.Add(new TextItem("Tipologia Pagamento: {0} ", -1, Entity.DescrizioneTipologiaPagamento));
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
                selection.Add(new TextItem("Da Distinta Numero: {0} a Distinta Numero: {1}", -1, Entity.NumeroDistintaDa, Entity.NumeroDistintaA));
            if (Entity.BancaPresentazione != 0)
                selection.Add(new TextItem("Banca di Presentazione {0}", -1, Entity.DescrizioneBanca));
            // Adds one line naming the presentation type; any value other than the three listed
            // adds no line.
            switch (Entity.TipoPresentazione)
            {
                case Enum.TipoPresentazioneAnticipi.Nessuno:
                    selection.Add(new TextItem("Nessuno", -1));
                    break;

                case Enum.TipoPresentazioneAnticipi.Incasso:
                    selection.Add(new TextItem("All'Incasso", -1));
                    break;

                case Enum.TipoPresentazioneAnticipi.CessioneCredito:
                    selection.Add(new TextItem("Cessione del Credito", -1));
                    break;

                default:
                    break;
            }

            return selection;
        }

    }
}
