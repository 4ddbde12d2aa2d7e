/*
 * Loads one analytic chart-of-accounts entry and fills in the data it inherits from the level
 * above, or from its mastro when that level is not on file. CreateEDI takes the account code from
 * the first parameter and fetches the account and its upper level, and if needed its mastro,
 * through GetContoAnalitico. The parent's code and type are then copied. For an account not yet
 * stored, the analytic movement flags, the level and the typology are set as well. The level
 * always comes from the code and the current user's analytic account mask.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    public class PianoDeiContiAnaliticoDataInfoProvider : EntityDataInfoProviderBase
	{
        #region Specifica provider
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PianoDeiContiAnalitico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The code is taken by position, not by name, so the first parameter must hold the
            // account code as a string.
            string conto = (string) Parameters[0].Value;
			string livelloSuperiore = UtilityGestionale.GetLivelloSuperioreConto(conto);

            PianoDeiContiAnalitico pdcAna = GetContoAnalitico(conto);
            PianoDeiContiAnalitico pdcAnaPadre = GetContoAnalitico(livelloSuperiore);

            // When the upper level exists, its code and type are always copied. The mastro data is
            // set only when the account itself is not valid, so a stored account keeps its own
            // flags and typology.
            if (pdcAnaPadre.IsValid)
            {
                pdcAna.ImpostaInformazioniPadre(pdcAnaPadre.Conto, pdcAnaPadre.TipoContoAnalitico);
                if (!pdcAna.IsValid)
                {
                    pdcAna.ImpostaDatiMastro(pdcAnaPadre.MovAnaCdc, pdcAnaPadre.MovAnaCom, 
                                             UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskContoAnalitica(UserContext.Current)), 
                                             pdcAnaPadre.TipologiaContoAnalitico);
                }
            }
            else
            {
				// With no valid upper level, the mastro is tried instead, but its code and type
				// are not recorded as parent information.
				string mastro = UtilityGestionale.GetMastro(conto);
				PianoDeiContiAnalitico pdcAnaPadreMastro = GetContoAnalitico(mastro);
                if (pdcAnaPadreMastro.IsValid)
                {
                    pdcAna.ImpostaDatiMastro(pdcAnaPadreMastro.MovAnaCdc, pdcAnaPadreMastro.MovAnaCom, 
                                             UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskContoAnalitica(UserContext.Current)), 
                                             pdcAnaPadreMastro.TipologiaContoAnalitico);
                }
                else
                {
                    // When neither the upper level nor the mastro is valid, both movement flags
                    // are false and the typology is Normale. The level is still derived from the
                    // mask.
                    pdcAna.ImpostaDatiMastro(false, false, 
                                             UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskContoAnalitica(UserContext.Current)), 
                                             Pellarex.Enum.TipologiaContoAnalitico.Normale);
                }
            }

            return pdcAna;
        }

        /// <summary>
        /// Reads one ANAPianoConti row by exact code. HasSottoconti is 1 when more than one code
        /// starts with this code, because the code itself is counted once. For example, codes 60
        /// and 6001 on file give a count of 2 for 60, so HasSottoconti is 1, while 6001 alone gives
        /// a count of 1 and therefore 0.
        /// </summary>
        private PianoDeiContiAnalitico GetContoAnalitico(string codConto)
        {
            DataParameter codContoPar = new DataParameter("@CodConto", DataType.String, codConto);
            StringBuilder query = new StringBuilder();
            query.Append("SELECT *, ");
            query.Append("HasSottoconti = (SELECT CASE WHEN COUNT(codconto) > 1 THEN 1 ELSE 0 END FROM ANAPianoConti WHERE codconto LIKE @codConto + '%') ");
            query.Append("FROM ANAPianoConti WHERE CodConto = @CodConto");

            return DataDBFactory.DBCreate().ExecuteRead<PianoDeiContiAnalitico>(query.ToString(), codContoPar);
        }

        #endregion
    }
}
