/*
 * Reads a new record of detailed cost-center movements without a ledger line; after the base read
 * it sets the movement type to CDCSenzaRigaContabile and turns on detail handling.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class MovimentiCentriDiCostoScollegatiDettEngine : MovimentiCentriDiCostoEngine
    {
        protected MovimentiCentriDiCostoScollegatiDettEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// The as cast gives null when the entity is of another type.
        /// </summary>
        protected MovimentiCentriDiCostoScollegatiEntity? Entity => mBusinessEntity as MovimentiCentriDiCostoScollegatiEntity;
      
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity!.TipologiaMovimento = TipoMovimentoAnalitico.CDCSenzaRigaContabile;

            Entity.GestioneDettagli = true;

            return mBusinessEntity;
        }
    } // class
} //namespace
