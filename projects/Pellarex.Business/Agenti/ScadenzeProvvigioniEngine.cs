/*
 * Loads the commission deadlines for one document into a modal entity. Read first finds the prima
 * nota id from the document type and id in the parameter, then uses that id for both reads: the
 * commission deadlines for the given agent and the agents' deadlines. IdPrimaNota must be set
 * before the two data-layer reads.
 */
using Pellarex.Agenti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Contabilita;

namespace Pellarex.Agenti
{
    public class ScadenzeProvvigioniEngine : ModalEngineBase
    {
        protected ScadenzeProvvigioniEngine(string name) : base(name) { }

        public ScadenzeProvvigioniEntity Entity { get { return mEntity as ScadenzeProvvigioniEntity; } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            
            ScadenzeProvvigioniParamEntity paramEnt = param as ScadenzeProvvigioniParamEntity;
                       
            var ctDataLayer = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            
            // paramEnt comes from an as cast, so a parameter of another type gives null here.
            Entity.IdPrimaNota = ctDataLayer.GetIdPrimaNota(paramEnt.TipoDocumento, paramEnt.IdDocumento);

            var dl = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
            // Both reads pass the fixed ATTProvvigioniRigheProposteRinnovo type;
            // paramEnt.TipoDocumento is used only to find IdPrimaNota.
            Entity.SetScadenzeProvvigioni(dl.Read(TipologiaDocumento.ATTProvvigioniRigheProposteRinnovo, Entity.IdPrimaNota, paramEnt.IdAgente));
            Entity.SetScadenzeAgenti(dl.ReadScadenze(TipologiaDocumento.ATTProvvigioniRigheProposteRinnovo, Entity.IdPrimaNota));

            
            
            return Entity;
        }
    }
}
