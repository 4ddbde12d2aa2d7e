/*
 * Reads the date ranges (start, end, description) recorded for one factory calendar code, kept in
 * two separate tables: exceptions and inclusions. Each method creates its own DataDB from the
 * factory and runs a query filtered by that code. It returns what ExecuteRead produces as a typed
 * list. The methods share no state, so they can be called in any order.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;

namespace Pellarex.Produzione
{
    public class CalendarioFabbricaDataLayer : DataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so only derived classes can create this data layer.
        /// </summary>
        protected CalendarioFabbricaDataLayer(string itemName) : base(itemName)
        {
        }

        public List<RigaEccezioni> GetEccezioniCalendario(string codCalendario)
        {
            DataDB data = DataDBFactory.DBCreate();
            String sql = "SELECT DataInizio, DataFine, Descrizione " +
                         "FROM PRDCalendarioFabbricaEccezioni " +
                         "WHERE CodCalendario = @CodCalendario";
            // The calendar code is passed as a bound parameter rather than concatenated into the
            // SQL text.
            return data.ExecuteRead<List<RigaEccezioni>>(sql,
                                                 new DataParameter("@CodCalendario", DataType.String, codCalendario)
                                                );
        }

        public List<RigaInclusioni> GetInclusioniCalendario(string codCalendario)
        {
            DataDB data = DataDBFactory.DBCreate();
            String sql = "SELECT DataInizio, DataFine, Descrizione " +
                         "FROM PRDCalendarioFabbricaInclusioni " +
                         "WHERE CodCalendario = @CodCalendario";
            return data.ExecuteRead<List<RigaInclusioni>>(sql,
                                                 new DataParameter("@CodCalendario", DataType.String, codCalendario)
                                                );

        }
    }
}
