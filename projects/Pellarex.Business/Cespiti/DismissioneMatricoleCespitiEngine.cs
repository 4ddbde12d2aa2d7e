/*
 * Fills the modal entity used to choose matricole for dismissal. After the base read, it copies
 * Cespite, QuantitaDismessa, IdRiga, IdMovCespite and RigheMatricoleMovimento from the parameter
 * entity. It then loads RigheMatricole, the cespite's matricole that are not yet dismissed, from
 * CespitiDataLayer.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
    public class DismissioneMatricoleCespitiEngine:ModalEngineBase
    {
        protected DismissioneMatricoleCespitiEngine(string itemName):base(itemName) {}
        public DismissioneMatricoleCespitiEntity Entity
        { 
            get { return (DismissioneMatricoleCespitiEntity)this.mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            // The parameter must be a DismissioneMatricoleCespitiParamEntity, because the lines
            // below read p without a null check.
            var p = param as DismissioneMatricoleCespitiParamEntity;
            Entity.Cespite = p.Cespite;
            Entity.QuantitaDismessa = p.QuantitaDismessa;
            Entity.IdRiga = p.IdRiga;
            Entity.IdMovCespite = p.IdMovCespite;
            Entity.RigheMatricoleMovimento = p.RigheMatricoleMovimento;
            var CesDL = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            Entity.RigheMatricole = CesDL.MatricoleCespiteNoDismesse(p.Cespite,p.IdMovCespite);
            return Entity;
        }
    }
}
