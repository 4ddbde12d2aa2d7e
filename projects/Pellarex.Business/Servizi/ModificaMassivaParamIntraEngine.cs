/*
 * Lets the user choose whether to change the Intra periodicity for sales (cessioni) and for
 * purchases (acquisti) in bulk. Read starts with both switches off. The "Ok" action only returns
 * the choices in result.Data; nothing is written to the database here.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Engine per la modifica massiva dei parametri intra
    /// </summary>
    public class ModificaMassivaParamIntraEngine : ModalEngineBase
    {
        protected ModificaMassivaParamIntraEntity Entity
        {
            get { return (ModificaMassivaParamIntraEntity)mEntity; }
        }

        protected ModificaMassivaParamIntraEngine(string itemName)
            : base(itemName)
        {

        }

        #region Metodi Generici
        /// <summary>
        /// 
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Both switches are reset on every Read, so a change is applied only when the user
            // turns it on explicitly.
            Entity.ModificaCessioni = false;
            Entity.ModificaAcquisti = false;

            return Entity;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="actionName"></param>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                // Any action name other than "Ok" returns an empty result.
                case "Ok":
                    //eseguo la modifica
                    Action_Ok(result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// eseguo la modifica
        /// </summary>
        /// <param name="result"></param>
        private void Action_Ok(ResultEntity result)
        {
            // Each flag is always returned, but the periodicity, as int, is added only when its
            // flag is true. For example, ModificaCessioni false with ModificaAcquisti true yields
            // ModificaCessioni, ModificaAcquisti and PeriodicitaAcquisti, with no
            // PeriodicitaCessioni key.
            if (Entity.ModificaCessioni)
            {
                result.Data.Add("ModificaCessioni", Entity.ModificaCessioni);
                result.Data.Add("PeriodicitaCessioni", (int)Entity.PeriodicitaCessioni);
            }
            else
            {
                result.Data.Add("ModificaCessioni", Entity.ModificaCessioni);
            }

            if (Entity.ModificaAcquisti)
            {
                result.Data.Add("ModificaAcquisti", Entity.ModificaAcquisti);
                result.Data.Add("PeriodicitaAcquisti", (int)Entity.PeriodicitaAcquisti);
            }
            else
            {
                result.Data.Add("ModificaAcquisti", Entity.ModificaAcquisti);
            }
        }
        #endregion
    }
}
