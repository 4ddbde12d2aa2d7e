/*
 * Cost-centre movements not linked to a document: after the inherited new-card setup, a new card
 * is forced to manual type with detail handling switched off. Loaded, copied and templated cards
 * keep the inherited behaviour unchanged.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class MovimentiCentriDiCostoScollegatiEngine : MovimentiCentriDiCostoEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCentriDiCostoScollegatiEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti centri di costo scollegati
        /// </summary>
        protected MovimentiCentriDiCostoScollegatiEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentiCentriDiCostoScollegatiEntity); }
        }
        #endregion

        #region Egn

        protected override AbstractCardEntity Read()
        {
            base.Read();
            
			// Bonifica 
			Entity.TipologiaMovimento = TipoMovimentoAnalitico.Manuale;
            // Set after base.Read so these values override whatever the inherited setup assigned.
            Entity.GestioneDettagli = false;
            
            return this.mBusinessEntity;
        }
        #endregion
    }

}
