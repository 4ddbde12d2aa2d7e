/*
 * Returns a Scadenze whose Aperture list is either read from storage or generated. The choice is
 * driven by a ParametriScadenzeApertura object deserialized from the "Parametri" parameter. With
 * no parameters at all it returns an empty result without touching the data layer.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Scadenziario
{
    public class ScadenzeDataInfoProvider : EntityDataInfoProviderBase 
    {
        protected override System.Type GetEDIType(string EDIName)
        {return typeof(Scadenze);}
        
        protected override System.Type GetGenericParameterType(string ediName)
        {return null;}
      
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ParametriScadenzeApertura p = null;
            ScadenzeDataLayer dlScadenze = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
           
            Scadenze scadenze = new Scadenze();
            
            // With no parameters both lists are set to new empty lists, so callers get non-null
            // collections.
            if (Parameters.Count == 0)
            {
                scadenze.Aperture=new List<RigaScadenza >();
                scadenze.Chiusure= new List<RigaScadenza>();
                return scadenze; 
            }

            if (Parameters["Parametri"].Value != null)
            {
                p = (ParametriScadenzeApertura)SerializeHelper.DataContractDeserialize(Parameters["Parametri"].Value.ToString());
            }

            // With OnlyBrowsing set, the stored openings for the document type and id are read;
            // otherwise GeneraScadenze builds them from the parameters. In both cases only
            // Aperture is copied into the result.
            if (p.OnlyBrowsing)
            {
                scadenze.Aperture = dlScadenze.Read(p.TipoDocumento, p.IdDocumento).Aperture;
            }
            else
            {
                scadenze.Aperture = dlScadenze.GeneraScadenze(p).Aperture;
            }

            return scadenze;
        }
    }
}
