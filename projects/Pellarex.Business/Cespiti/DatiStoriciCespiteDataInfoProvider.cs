/*
 * Returns historical data for one asset and year by passing the CodCespite and Esercizio
 * parameters to CespitiDataLayer.GetDatiStorici; if a parameter is absent, an empty code or year 0
 * is passed instead.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Cespiti
{
    public class DatiStoriciCespiteDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DatiStoriciCespite);
        }

        protected override Type GetGenericParameterType(string ediName) { return null; }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            string codCespite = string.Empty;
            short esercizio = 0;

            if (Parameters.FindByName("CodCespite") != null)
            {
                // The casts are direct, so CodCespite must hold a string, and Esercizio must hold
                // a boxed Int16, because a boxed int would fail the unboxing.
                codCespite = (String)Parameters["CodCespite"].Value;
            }

            if (Parameters.FindByName("Esercizio") != null)
            {
                esercizio = (Int16)Parameters["Esercizio"].Value;
            }

            return cespitiDataLayer.GetDatiStorici(codCespite, esercizio);
        }
    }
}
