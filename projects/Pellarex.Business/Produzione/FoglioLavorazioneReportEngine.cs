/*
 * Drives a work-sheet report on production order phases. Read sets the default phase-state flags;
 * GetRecordSelections turns the entity's date ranges, order range and state flags into data
 * parameters on PRDDocTeste and PRDDocFasi; GetHeaderSelection prints the chosen bounds. Read has
 * to run before GetRecordSelections, because the flags it sets are what becomes the state filter
 * when the user leaves them unchanged.
 */
using Pellarex.Common;
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
    public class FoglioLavorazioneReportEngine : ReportEngineBase
    {
        protected FoglioLavorazioneReportEngine(string itemName) : base(itemName)
        {
            mItemName = itemName;
        }

        public FoglioLavorazioneReportEntity Entity
        {
            get { return this.mEntity as FoglioLavorazioneReportEntity; }
        }

        /// <summary>
        /// After the base read, the default is forced to phases not started or in progress, with
        /// closed ones excluded; with these defaults GetRecordSelections yields the states
        /// NonIniziata and Avviata.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.DaIniziare = true;
            Entity.InCorso = true;
            Entity.Terminata = false;

            return this.Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();

            // A date range is applied only when both bounds are set; a single bound adds no
            // filter.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                DateTime[] pers = { Entity.DataRegistrazioneDa, Entity.DataRegistrazioneA };
                parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "PRDDocTeste", DataType.Date, Operator.Between, pers));
            }

            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
            {
                DateTime[] pers = { Entity.DataPresuntaConsegnaDa, Entity.DataPresuntaConsegnaA };
                // The entity field DataPresuntaConsegna maps to the column DataPresConsegna.
                parameters.Add(new DataParameter("DataPresuntaConsegna", "DataPresConsegna", "PRDDocTeste", DataType.Date, Operator.Between, pers));

            }
            // Order numbers are expanded through CodBetween with the declared length of
            // NrOrdineDa, and the filter is added only for a non-empty list.
            List<string> nrOrdineInPeriodo = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NrOrdineDa, Entity.NrOrdineA, EstroAF.EntityHelper.GetStringLenFromAttribute(Entity, "NrOrdineDa"), false, "PRDDocTeste", "NumeroDocumento");
            if (nrOrdineInPeriodo.Count > 0)
            {
                parameters.Add(new DataParameter("NrOrdine", "NumeroDocumento", "PRDDocTeste", DataType.String, Operator.Between, nrOrdineInPeriodo));
            }

            // Starts with all three phase states. This stays in force when all three flags are
            // true or all three are false, because none of the six checks below matches those two
            // combinations.
            int[] statiRange = { (int)StatoFaseProduzione.NonIniziata, (int)StatoFaseProduzione.Avviata, (int)StatoFaseProduzione.Chiusa };

            // At most one of these six checks can match, since each covers a different mixed
            // combination of the three flags. Example: DaIniziare=false, InCorso=true,
            // Terminata=true matches only the third check and yields {Avviata, Chiusa}.
            if (Entity.DaIniziare && Entity.InCorso && !Entity.Terminata)
            {
                statiRange = new int[2] { (int)StatoFaseProduzione.NonIniziata, (int)StatoFaseProduzione.Avviata };
            }

            if (Entity.DaIniziare && !Entity.InCorso && Entity.Terminata)
            {
                // da iniziare and terminata
                statiRange = new int[2] { (int)StatoFaseProduzione.NonIniziata, (int)StatoFaseProduzione.Chiusa };

            }

            if (!Entity.DaIniziare && Entity.InCorso && Entity.Terminata)
            {
                statiRange = new int[2] { (int)StatoFaseProduzione.Avviata, (int)StatoFaseProduzione.Chiusa };
            }

            if (Entity.DaIniziare && !Entity.InCorso && !Entity.Terminata)
            {
                statiRange = new int[1] { (int)StatoFaseProduzione.NonIniziata };
            }

            if (!Entity.DaIniziare && Entity.InCorso && !Entity.Terminata)
            {
                statiRange = new int[1] { (int)StatoFaseProduzione.Avviata };
            }

            if (!Entity.DaIniziare && !Entity.InCorso && Entity.Terminata)
            {
                statiRange = new int[1] { (int)StatoFaseProduzione.Chiusa };
            }

            // The state list is always added, with Operator.In against PRDDocFasi.Stato, so this
            // report never runs without a state filter.
            parameters.Add(new DataParameter("Stato", "Stato", "PRDDocFasi", DataType.Int, Operator.In, statiRange));

            return parameters;
        }

        /// <summary>
        /// Each bound prints on its own whenever it is set, formatted with what
        /// CurrentUserContext.Data returns for the current user; the phase-state flags are not
        /// shown in the selection lines.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headers = new List<TextItem>();
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
            {
                headers.Add(new TextItem("Dalla Data Registrazione:{0}", -1, Entity.DataRegistrazioneDa.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                headers.Add(new TextItem("Alla Data Registrazione:{0}", -1, Entity.DataRegistrazioneA.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa))
            {
                headers.Add(new TextItem("Dalla Data Pres. Consegna:{0}", -1, Entity.DataPresuntaConsegnaDa.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
            {
                headers.Add(new TextItem("Alla Data Pres. Consegna:{0}", -1, Entity.DataPresuntaConsegnaA.ToString(CurrentUserContext.Data(UserContext.Current))));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineDa))
            {
                headers.Add(new TextItem("Dall' Ordine:{0}", -1, Entity.NrOrdineDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.NrOrdineA))
            {
                headers.Add(new TextItem("All' Ordine:{0}", -1, Entity.NrOrdineA));
            }


            return headers;
        }

    }
}
