/*
 * Wizard engine that adds two hierarchy settings from the warehouse company parameters to the
 * entity loaded by the base class. It does this on both the normal load and the template load.
 * Saving adds no checks of its own. Every navigation override returns a new ResultEntity and
 * changes no engine state, so any state handling comes only from the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class CategorieArticoliWizardEngine : WizardEngineBase
    {
        protected CategorieArticoliWizardEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// Because the cast uses "as", this is null when mEntity is not a
        /// CategorieArticoliWizardEntity, and the assignments in the read methods would throw.
        /// </summary>
        public CategorieArticoliWizardEntity Entity => mEntity as CategorieArticoliWizardEntity;

        #region Read
        protected override AbstractWizardEntity Read()
        {
            // Must run first, since it fills mEntity; the code below only adds to that object.
            base.Read();
            #region 1) - CategorieArticoli
            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = parametriAziendaMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = parametriAziendaMagazzino.GerarchiaMarcaModello;
            #endregion 1) - CategorieArticoli
            return mEntity;
        }

        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            // Same order as Read: the base loads the template into mEntity before the two settings
            // are overwritten from the current parameters.
            base.ReadFromTemplate(templateName);
            #region 1) - CategorieArticoli
            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = parametriAziendaMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = parametriAziendaMagazzino.GerarchiaMarcaModello;
            #endregion 1) - CategorieArticoli

            return mEntity;
        }
        #endregion Read

        #region Save
        /// <summary>
        /// Adds nothing to messageList for any operation, so this engine raises no messages of its
        /// own.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }
        #endregion Save

        #region Wizard Navigation - Generated Code
        /// <summary>
        /// Each of the four navigation methods returns a fresh, unchanged ResultEntity.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToLastState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToNextState()
        {
            return new ResultEntity();
        }
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }
        #endregion Wizard Navigation
    }
}
