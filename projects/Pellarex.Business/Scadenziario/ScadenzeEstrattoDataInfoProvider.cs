/*
 * Produces an account statement (Scadenze) for the entity name "Estratto". It chooses between a
 * full statement read and a statement built from supplied opening and closing lists. Every input
 * comes from an optional named parameter, and absent ones keep their defaults. Any other entity
 * name falls through the switch and returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Collections.Generic;
using System;

namespace Pellarex.Scadenziario
{
    public class ScadenzeEstrattoDataInfoProvider : EntityDataInfoProviderBase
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
            EntityDataInfoBase edi = null;

            switch (entityName)
            {
                case "Estratto":

                    // The defaults are zero ids, TipoAnagraficaOperativa.Nessuna, an empty
                    // currency and account code, null lists and a statement that is not full.
                    int idAnagrafica = 0;
                    int idDocumento = 0;
                    TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                    string divisaDocumento = string.Empty;
                    List<RigaScadenza> scadenzeApertura = null;
                    List<RigaScadenza> scadenzeChiusura = null;
                    string codiceConto = string.Empty;
                    Boolean  completo = false;
                  

                   

                    if (Parameters.FindByName("IdAnagrafica") != null) { idAnagrafica  = (int)Parameters["IdAnagrafica"].Value ; }
                    if (Parameters.FindByName("IdDocumento") != null) { idDocumento = (int)Parameters["IdDocumento"].Value; }
                    if (Parameters.FindByName("TipoAnagrafica") != null) { tipoAnagrafica = (TipoAnagraficaOperativa)Parameters["TipoAnagrafica"].Value; }
                    if (Parameters.FindByName("DivisaDocumento") != null) { divisaDocumento = (string)Parameters["DivisaDocumento"].Value; }
                    // The two list parameters are deserialized only when present and non-null,
                    // since ToString on a null value would throw. Otherwise null is passed on to
                    // ReadEstratto.
                    if (Parameters.FindByName("ScadenzeApertura") != null && Parameters["ScadenzeApertura"].Value != null) { scadenzeApertura = (List<RigaScadenza>)SerializeHelper.DataContractDeserialize((Parameters["ScadenzeApertura"].Value).ToString()); }
                    if (Parameters.FindByName("ScadenzeChiusura") != null && Parameters["ScadenzeChiusura"].Value != null) { scadenzeChiusura = (List<RigaScadenza>)SerializeHelper.DataContractDeserialize((Parameters["ScadenzeChiusura"].Value).ToString()); }
                    if (Parameters.FindByName("CodiceConto") != null) { codiceConto = (string)Parameters["CodiceConto"].Value ; }
                    if (Parameters.FindByName("Completo") != null) { completo = (Boolean)Parameters["Completo"].Value; }

                    ScadenzeDataLayer dl = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

                    // When Completo is true the statement comes from ReadEstrattoCompleto, which
                    // takes no opening or closing lists, so any deserialized lists are ignored in
                    // that case.
                    if (completo) return dl.ReadEstrattoCompleto(idAnagrafica, tipoAnagrafica, idDocumento, divisaDocumento, codiceConto);

                    return dl.ReadEstratto(idAnagrafica, tipoAnagrafica, idDocumento, divisaDocumento, scadenzeApertura, scadenzeChiusura, codiceConto);

            }
            // This is reached only for entity names other than "Estratto" and returns null.
            return edi;
        }
    }
}
