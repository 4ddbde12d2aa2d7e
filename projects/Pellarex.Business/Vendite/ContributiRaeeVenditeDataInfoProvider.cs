/*
 * Adapts the inherited RAEE contribution provider to sales documents through overrides.
 * GetRigaParametri supplies a sales row parameter object. GetParametri adds the agent and both
 * agent commission types to the parameters that the base fills. GetRigaDocumentoResult hands those
 * parameters, with AlbeTor, to AlbeTorVendite to get a sales row result. The list and the array
 * are typed as RigaDocumentoVenditaResult.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    public class ContributiRAEEVenditeDataInfoProvider : ContributiRAEEDataInfoProvider
    {
        protected override IList CreateEntityInstanceArray()
        {
            return new List<RigaDocumentoVenditaResult>();
        }

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaDocumentoVenditaResult);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(GenerazioneRigheRaeeParamEntity);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // Cast checks each base entry when ToArray enumerates it, so any entry that is not a
            // RigaDocumentoVenditaResult throws InvalidCastException.
            RigaDocumentoVenditaResult[] result = base.CreateEDIArray(entityName).Cast<RigaDocumentoVenditaResult>().ToArray();
            return result;
        }

        protected override RigaDocumentoOperativoParamEntity GetParametri(GenerazioneRigheRaeeParamEntity parametri, GenerazioneRaeeDatiRigaParamEntity datoRiga, string articolo)
        {
            // The as cast gives null when the base result is not a
            // RigaDocumentoVenditeParamEntity. The assignments below therefore rely on the base
            // returning that type.
            RigaDocumentoVenditeParamEntity pI = base.GetParametri(parametri, datoRiga, articolo) as RigaDocumentoVenditeParamEntity;

            pI.IdAgente = parametri.Agente;
            pI.TipoProvvigioneAgente1 = parametri.TipoProvvigioneAgente1;
            pI.TipoProvvigioneAgente2 = parametri.TipoProvvigioneAgente2;

            return pI;
        }

        protected override Operativi.RigaDocumentoOperativoParamEntity GetRigaParametri()
        {
            return new RigaDocumentoVenditeParamEntity();
        }

        protected override Common.RigaDocumentoOperativoResult GetRigaDocumentoResult(Operativi.RigaDocumentoOperativoParamEntity parametriRigaDocumentoResult)
        {
            // The same as-cast rule applies: a parameter object of any other type reaches
            // AlbeTorVendite as null.
            return AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, parametriRigaDocumentoResult as RigaDocumentoVenditeParamEntity);
        }
    }
}
