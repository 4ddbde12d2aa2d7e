/*
 * Loads the items equivalent to one article for a modal window. Read copies the article, deposit,
 * availability date, exclusion flag and base unit of measure from the incoming parameter entity
 * onto the modal entity, then fills RigheArticoliEquivalenti through the article data layer. The
 * Refresh action runs the same query again with the values already stored on the entity, so Read
 * must have run first.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;

namespace Pellarex.Common
{
    public class ArticoliEquivalentiModalEngine : ModalEngineBase
    {
        #region Constructors

        protected ArticoliEquivalentiModalEngine(string itemName) : base(itemName)
        { }

        #endregion

        #region Properties
        /// <summary>
        /// Entity Frontale Esposta all'utente
        /// </summary>
        protected ArticoliEquivalentiModalEntity Entity
        {
            get
            {
                // Gives null when mEntity is not an ArticoliEquivalentiModalEntity; the members
                // below use it without checking.
                return mEntity as ArticoliEquivalentiModalEntity;
            }
        }

        #endregion

        #region Methods

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // mEntity is replaced by the base result before Entity is used, because Entity only
            // casts that field.
            mEntity = base.Read(param);

            // The parameter must be an ArticoliEquivalentiParamEntity; with any other type par is
            // null and the next line throws.
            ArticoliEquivalentiParamEntity par = param as ArticoliEquivalentiParamEntity;
            Entity.Articolo = par.Articolo;
            Entity.DataCalcoloDisponibile = par.DataCalcoloDisponibile;
            Entity.Deposito = par.Deposito;
            Entity.EscludiArticoliNonDisponibili = par.EscludiArticoliNonDisponibili;
            Entity.UnitaMisuraBase = par.UnitaMisuraBase;

            // Runs after the copies because the query reads the article, deposit, date and
            // exclusion flag just set; the base unit of measure is not passed to it.
            Entity.RigheArticoliEquivalenti = LeggiArticoliEquivalenti();

            return mEntity;
        }

        private TempTable LeggiArticoliEquivalenti()
        {

            ArticoloMagazzinoDataLayer dLart = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            return dLart.GetArticoliEquivalenti(Entity.Articolo, Entity.Deposito, Entity.DataCalcoloDisponibile, Entity.EscludiArticoliNonDisponibili);
        }

        /// <summary>
        /// Create the action result for the specified action
        /// </summary>
        /// <param name="actionName">The action name</param>
        /// <returns>A new ResultEntity for the specified action</returns>
        protected override ResultEntity Action(string actionName)
        {
            // Only Refresh is handled, and any other action name returns null. The result holds
            // the freshly read table as its single data item.
            if (actionName == "Refresh")
            {
                ResultEntity result = new ResultEntity();
                result.Data.Add(LeggiArticoliEquivalenti());
                return result;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
