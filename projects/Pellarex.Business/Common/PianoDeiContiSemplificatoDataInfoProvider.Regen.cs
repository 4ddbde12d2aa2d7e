/*
 * Builds a PianoDeiContiSemplificato for the account code in the first parameter, loading it and
 * its parent code's record through GetContoContabile. A valid parent record supplies its code and
 * type, and also Natura and SezioneBilancio if the account itself is not valid. Otherwise those
 * come from the mastro record, or default to Economico. Each ImpostaDatiMastro call gets a level
 * computed from the code and the current user's account mask.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
namespace Pellarex.Common
{
    public class PianoDeiContiSemplificatoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            // The name is ignored, so every request maps to PianoDeiContiSemplificato.
            return typeof(PianoDeiContiSemplificato);
        }
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            // The cast assumes Parameters has at least one entry holding a string.
            string conto = (string)Parameters[0].Value;
            string codContoSuperiore = UtilityGestionale.GetLivelloSuperioreConto(conto);

            PianoDeiContiSemplificato contoCorrente = GetContoContabile(conto);
            PianoDeiContiSemplificato contoSuperiore = GetContoContabile(codContoSuperiore);

            if (contoSuperiore.IsValid == true)
            {
                contoCorrente.ImpostaInformazioniPadre(contoSuperiore.Conto, contoSuperiore.TipoContoContabile);

                // Only an account without a valid record of its own inherits nature and section
                // from the parent.
                if (contoCorrente.IsValid == false)
                {
                    contoCorrente.ImpostaDatiMastro(contoSuperiore.Natura, contoSuperiore.SezioneBilancio, UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskConto(UserContext.Current)));
                }
            }
            else
            {
                string codMastro = UtilityGestionale.GetMastro(conto);
                PianoDeiContiSemplificato contoMastro = GetContoContabile(codMastro);
                if (contoMastro.IsValid == true)
                {
                    contoCorrente.ImpostaDatiMastro(contoMastro.Natura, contoMastro.SezioneBilancio, UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskConto(UserContext.Current)));
                }
                else
                {
                    // Neither the parent nor the mastro record is valid, so nature and section
                    // default to Economico.
                    contoCorrente.ImpostaDatiMastro(NaturaConto.Economico, SezioneBilancio.Economico, UtilityGestionale.CalcolaLivello(conto, CurrentUserContext.MaskConto(UserContext.Current)));
                }
            }

            return contoCorrente;
        }
        private PianoDeiContiSemplificato GetContoContabile(string codConto)
        {
            DataParameter par = new DataParameter("@CodConto", DataType.String, codConto);

            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append("SELECT *, ");
            // HasSottoconti is 1 when more than one code starts with the given code: for "01" with
            // rows "01" and "0101" the count is 2, giving 1.
            sbQuery.Append("HasSottoconti = (SELECT CASE WHEN COUNT(codconto) > 1 THEN 1 ELSE 0 END FROM STDPianoDeiConti WHERE codconto LIKE @CodConto + '%') ");
            sbQuery.Append("FROM STDPianoDeiConti WHERE CodConto = @CodConto ");

            return DataDBFactory.DBCreate().ExecuteRead<PianoDeiContiSemplificato>(sbQuery.ToString(), par);
        }
    }
}
