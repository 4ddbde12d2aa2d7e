/*
 * Lists the import-schema fields of one family. CreateEDIArray reads TipoFamiglia, Codice and
 * Descrizione from STDCampiSchemiImportazioneFile for the family in @TipoFamiglia. The other two
 * overrides report CampoImportazioneInventari as the entity type, with no generic parameter.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    public class CampoImportazioneInventariDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CampoImportazioneInventari);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // The list is copied to an array because this provider overrides CreateEDIArray, which
            // returns EntityDataInfoBase[].
            Pellarex.EstroAF.EntityDataInfoBase[] ediCampoImportazioneInventari = Pellarex.EstroAF.DataDBFactory.DBCreate().ExecuteRead<System.Collections.Generic.List<CampoImportazioneInventari>>("SELECT TipoFamiglia, Codice, Descrizione FROM STDCampiSchemiImportazioneFile WHERE TipoFamiglia = @TipoFamiglia", this.Parameters).ToArray();

            return ediCampoImportazioneInventari;
        }
    }
}
