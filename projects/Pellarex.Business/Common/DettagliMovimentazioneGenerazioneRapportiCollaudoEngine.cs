/*
 * Restricts the movement details handled by the inherited engine to the rows whose
 * IdFabbisognoProposta equals the one held in the entity's ParametriDettagli.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.Produzione;

namespace Pellarex.Common
{
    public class DettagliMovimentazioneGenerazioneRapportiCollaudoEngine: DettagliMovimentazioneEngine 
	{
        #region Construction

        protected DettagliMovimentazioneGenerazioneRapportiCollaudoEngine(string itemName)
			: base(itemName)
		{
		}

		#endregion

		#region Properties

        private DettagliMovimentazioneGenerazioneRapportiCollaudoEntity Entity
		{
			get { return (DettagliMovimentazioneGenerazioneRapportiCollaudoEntity)mEntity; }
		}

		#endregion
        
        
        protected override bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
        {
            // Rows are kept on plain equality with the parameter's value, so two equal unset
            // values also match.
            return a.IdFabbisognoProposta == Entity.ParametriDettagli.IdFabbisognoProposta;
            
        }
	}
}
