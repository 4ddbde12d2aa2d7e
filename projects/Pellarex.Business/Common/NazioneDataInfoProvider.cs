/*
 * Loads one STDNazioni row, choosing the lookup column from the parameters. If the first parameter
 * is a string, the lookup is by national code when a codnazione parameter exists and by ISO code
 * otherwise. Any other type of first parameter selects the first row of the given nation type.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class NazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(String EDIName)
        {
            return typeof(Nazioni);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return CercaNazione(Parameters);
        }

        private Nazioni CercaNazione(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();

            // The type of the first parameter alone decides between the code lookups and the
            // nation-type lookup.
            if (parameters[0].Type == DataType.String)
            {
                if (this.Parameters.FindByName(@"codnazione") != null)
                    return db.ExecuteRead<Nazioni>("SELECT * FROM STDNazioni WHERE CodNazione = @codnazione ", parameters);
                else
                    return db.ExecuteRead<Nazioni>("SELECT * FROM STDNazioni WHERE CodIso = @codIso ", parameters);
            }
            else
            {
                // TOP 1 keeps the result to a single row when several nations share the same type.
                return db.ExecuteRead<Nazioni>("SELECT TOP 1 * FROM STDNazioni WHERE TipoNazione = @tipoNazione", parameters);
            }
        }
    }
}
