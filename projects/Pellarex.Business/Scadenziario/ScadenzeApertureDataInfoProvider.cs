/*
 * Builds a Scadenze result of open items by reading the optional idScadenza and idRigaScadenza
 * parameters and passing them to ScadenzeDataLayer.ReadAperture.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Scadenziario
{
    public class ScadenzeApertureDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(Scadenze);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Both keys default to zero when the caller omits the parameter. The casts unbox to
            // int and short exactly, so a boxed value of another numeric type would throw.
            int idScadenza = 0;
           short   idRigaScadenza = 0;    
          

            Scadenze scadenze = new Scadenze();
            ScadenzeDataLayer dl = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            if (Parameters.FindByName("idScadenza") != null)
                idScadenza = (int)Parameters["idScadenza"].Value;
            if (Parameters.FindByName("idRigaScadenza") != null)
                idRigaScadenza = (short )Parameters["idRigaScadenza"].Value;


            return dl.ReadAperture(idScadenza, idRigaScadenza);
        }
    }
}
