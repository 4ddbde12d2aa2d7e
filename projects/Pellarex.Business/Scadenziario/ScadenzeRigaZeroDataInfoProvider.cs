/*
 * Returns a Scadenze whose Aperture is either read for a document or generated by
 * GeneraScadenzeRigaZero. Unlike the sibling providers, it declares ParametriScadenzeApertura as
 * its generic parameter type and reads its input from EDIParam rather than from named parameters.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziario
{
    public class ScadenzeRigaZeroDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(Scadenze);
        }
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return typeof(ParametriScadenzeApertura);
        }
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ScadenzeDataLayer dl = CreateDataLayer<ScadenzeDataLayer >("ScadenzeDataLayer");

            Scadenze scadenze = new Scadenze();
            ParametriScadenzeApertura P= EDIParam as ParametriScadenzeApertura;

            // OnlyBrowsing selects reading the stored openings by document type and id.
            if (P.OnlyBrowsing)
            {
                scadenze.Aperture = dl.Read(P.TipoDocumento, P.IdDocumento).Aperture;
            }
            else
            {
                scadenze.Aperture = dl.GeneraScadenzeRigaZero(P).Aperture;
            }
            return scadenze;
        }
    }
}
