/*
 * Builds a chart-of-accounts entry for the account code passed as the first parameter. It reads
 * the account itself and the level above it. It then copies nature, balance-sheet section and
 * level from the nearest existing ancestor: first the parent, then the master account. If neither
 * exists, the entry gets neutral defaults.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    public class PianoDeiContiAggregatoDataInfoProvider : EntityDataInfoProviderBase
    {
        #region METODI ovveridden

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PianoDeiContiAggregato);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The code is taken by position, not by name, so the account code must be the first
            // parameter.
            var codConto = (string)Parameters[0].Value;
            //Verifico se si tratta di un sottoconto
            var contoPadre = UtilityGestionale.GetLivelloSuperioreConto(codConto);
            var contoAggregato = GetContoAggregato(codConto);
            var contoAggregatoPadre = GetContoAggregato(contoPadre);

            // When the parent exists, its code and type are always copied. Nature and section are
            // copied only if the account itself is not yet on file, which is the case of a new
            // sub-account.
            if (contoAggregatoPadre.IsValid)
            {
                contoAggregato.ImpostaInformazioniPadre(contoAggregatoPadre.Conto, contoAggregatoPadre.TipologiaConto);
                //Se non è un sottoconto già presente significa che vado a inserire un nuovo sottoconto aggiungo le info sulle proprietà del conto
                if (!contoAggregato.IsValid)
                {
                    // The level is computed against the consolidated-account mask of the current
                    // user.
                    contoAggregato.ImpostaDatiMastro(contoAggregatoPadre.Natura, contoAggregatoPadre.SezioneBilancio, CalcolaLivello(codConto, CurrentUserContext.MaskContoConsolidato(UserContext.Current)));
                }

               
            }
            else
            {
                //Nel caso non avessi già impostato il conto padre leggo il mastro per verificare se esiste e impostare le proprietà del conto
                string contoMastro = UtilityGestionale.GetMastro(codConto);

                var contoAggregatoMastro = GetContoAggregato(contoMastro);

                // Here the parent was not found, so the properties come from the master account,
                // even when the account itself already exists.
                if (contoAggregatoMastro.IsValid)
                {
                    contoAggregato.ImpostaDatiMastro(contoAggregatoMastro.Natura, contoAggregatoMastro.SezioneBilancio, CalcolaLivello(codConto, CurrentUserContext.MaskContoConsolidato(UserContext.Current)));

                }
                else
                {
                    //Attribuisco le proprietà standard ISC
                    contoAggregato.ImpostaDatiMastro(NaturaContoAggregato.Nessuna, SezioneBilancioAggregato.Nessuna, CalcolaLivello(codConto, CurrentUserContext.MaskContoConsolidato(UserContext.Current)));
                }
            }

            return contoAggregato;
        }


        /// <summary>
        /// HasSottoconti is 1 when more than one code starts with the given code: the account
        /// itself plus at least one child. For example, "01" with "01.001" also present counts 2
        /// and gives 1.
        /// </summary>
        private PianoDeiContiAggregato GetContoAggregato(string codConto)
        {
            DataParameter param = new DataParameter("@CodConto", DataType.String, codConto);
            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT CNSPianoDeiConti.*, ");
            sqlQuery.Append("HasSottoconti = (SELECT CASE WHEN COUNT(codconto) > 1 THEN 1 ELSE 0 END FROM CNSPianoDeiConti WHERE codconto LIKE @CodConto + '%') ");
            sqlQuery.Append("FROM CNSPianoDeiConti ");
            sqlQuery.Append("WHERE CodConto = @CodConto");

            return DataDBFactory.DBCreate().ExecuteRead<PianoDeiContiAggregato>(sqlQuery.ToString(), param);

        }

        /// <summary>
        /// A blank code or a code without a dot counts as a master account. A code as long as the
        /// mask is an account, and any other dotted code is a sub-account. With a mask of length 6
        /// such as "XX.XXX", "01" is Mastro and "01.001" is Conto. Both "01.001.0001" and "01.0"
        /// are SottoConto.
        /// </summary>
        private TipologiaContoAggregato CalcolaLivello(string codConto, string maskConto)
        {
            if (string.IsNullOrWhiteSpace(codConto))
            {
                return TipologiaContoAggregato.Mastro;
            }

            if (codConto.IndexOf(".") == -1)
            {
                return TipologiaContoAggregato.Mastro;
            }

            if (maskConto.Length == codConto.Length)
            {
                return TipologiaContoAggregato.Conto;
            }

            return TipologiaContoAggregato.SottoConto;
        }


        #endregion
    }
}
