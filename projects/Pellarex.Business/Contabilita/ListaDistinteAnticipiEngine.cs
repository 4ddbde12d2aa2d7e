/*
 * Builds the record filter for a report that lists advance-payment batches. Each criterion here is
 * optional: a bound or code is added only when the matching entity field holds a set value. An
 * entity with nothing set leaves only the base class's selections. Every filter added in this
 * override targets the COGDistinteAnticipiTeste table.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections.Generic;


namespace Pellarex.Contabilita
{
    public class ListaDistinteAnticipiEngine : DistinteAnticipiReportBaseEngine
    {
        #region Default Stuff

        /// <summary>
        /// Costruttore del Engine
        /// </summary>
        /// <param name="itemName">Nome dell'oggetto di back-end</param>
        protected ListaDistinteAnticipiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Proprietà che restituisce l'oggetto corretto
        /// </summary>
        protected ListaDistinteAnticipiEntity Entity
        {
            // Returns null if mEntity is not a ListaDistinteAnticipiEntity, for example before any
            // Read has run.
            get { return mEntity as ListaDistinteAnticipiEntity; }
        }
        #endregion

        #region Read

        /// <summary>
        /// Leggo l'entity generica per poi convertirla nell'entity corretta.
        /// </summary>
        /// <param name="param">Parametro aggiuntivo per il metodo Read</param>
        /// <returns>Entity letta dalla classe base</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Adds no initialisation of its own, so the entity comes back just as the base class
            // read it.
            return base.Read(param);
        }


        protected override DataParameters GetRecordSelections()
        {
            DataParameters selections = base.GetRecordSelections();

            // Each end of a range is checked on its own. Setting only the "from" date gives an
            // open-ended range, and null dates on both ends add no filter for that date.
            if (!Entity.DataDistintaDa.IsNullDate())
            {
                selections.Add(new DataParameter("DataDistintaDa", "DataDistinta", "COGDistinteAnticipiTeste", DataType.Date, Operator.GreatEqual, Entity.DataDistintaDa));
            }
            if (!Entity.DataDistintaA.IsNullDate())
            {
                selections.Add(new DataParameter("DataDistintaA", "DataDistinta", "COGDistinteAnticipiTeste", DataType.Date, Operator.LessEqual, Entity.DataDistintaA));
            }

            if (!Entity.DataPresentazioneDa.IsNullDate())
            {
                selections.Add(new DataParameter("DataPresentazioneDa", "DataPresentazione", "COGDistinteAnticipiTeste", DataType.Date, Operator.GreatEqual, Entity.DataPresentazioneDa));
            }
            if (!Entity.DataPresentazioneA.IsNullDate())
            {
                selections.Add(new DataParameter("DataPresentazioneA", "DataPresentazione", "COGDistinteAnticipiTeste", DataType.Date, Operator.LessEqual, Entity.DataPresentazioneA));
            }

            // Tutti means no status filter; any other state must match exactly.
            if (Entity.StatoDistinta != StatoDistinteAnticipi.Tutti)
            {
                selections.Add(new DataParameter("StatoDistinta", "StatoDistinta", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, Entity.StatoDistinta));
            }

            // A bank id of 0 means any presenting bank is accepted.
            if (Entity.BancaPresentazione != 0)
            {
                selections.Add(new DataParameter("BancaPresentazione", "IdBancaDitta", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, Entity.BancaPresentazione));
            }

            // Only SBF and RIBA add a presentation-type filter; any other value leaves the type
            // unfiltered.
            switch (Entity.TipoPresentazione)
            {
                case TipoPresentazioneAnticipi.SBF:
                    selections.Add(new DataParameter("TipoPresentazione", "TipoPresentazione", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, TipoPresentazioneAnticipi.SBF));
                    break;

                case TipoPresentazioneAnticipi.RIBA:
                    selections.Add(new DataParameter("TipoPresentazione", "TipoPresentazione", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, TipoPresentazioneAnticipi.RIBA));
                    break;
            }

            // The data layer resolves the from/to batch numbers into a list of values, using the
            // string length declared for NumeroDistintaDa. An empty list adds no number filter, so
            // the IN clause is never built with no values.
            List<string> quotedNumeroDistinta = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
                                                                                                                    Entity.NumeroDistintaDa,
                                                                                                                    Entity.NumeroDistintaA,
                                                                                                                    Entity.GetStringLenFromAttribute("NumeroDistintaDa"),
                                                                                                                    false,
                                                                                                                    "COGDistinteAnticipiTeste",
                                                                                                                    "NumeroDistinta");
            if (quotedNumeroDistinta.Count > 0)
            {
                selections.Add(new DataParameter("NumeroDistinta", "NumeroDistinta", "COGDistinteAnticipiTeste", DataType.String, Operator.In, quotedNumeroDistinta));
            }

            return selections;
        }
        #endregion
    }
}
