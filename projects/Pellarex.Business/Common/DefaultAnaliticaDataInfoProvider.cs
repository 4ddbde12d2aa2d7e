/*
 * Returns a DefaultAnaliticaCdcCom for a single request by delegating to
 * MovimentiAnaliticiDataLayer. The DaPrimaNota flag of the typed parameter chooses between the
 * prima-nota lookup and the general one. Unlike most providers here, it reads its input from
 * EDIParam instead of Parameters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class DefaultAnaliticaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(DefaultAnaliticaCdcCom);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // This is a direct cast, so an EDIParam of another type throws InvalidCastException,
            // and a null EDIParam fails at the DaPrimaNota check.
            ParametriDefaultAnaliticaEntity parameters = (ParametriDefaultAnaliticaEntity)EDIParam;
            MovimentiAnaliticiDataLayer analyticsDataLayer = CreateDataLayer<MovimentiAnaliticiDataLayer>("MovimentiAnaliticiDataLayer");
            // This instance is always replaced by the result of one of the two data-layer calls.
            DefaultAnaliticaCdcCom res = new DefaultAnaliticaCdcCom();

            if (parameters.DaPrimaNota)
            {
                res = analyticsDataLayer.GetDefaultCDCPrimaNota(parameters);
            }
            else
            {
                res = analyticsDataLayer.GetDefaultCDC(parameters);
            }

            return res;
        }

        /// <summary>
        /// This adds no behaviour: array requests go straight to the base class.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }
    }
}
