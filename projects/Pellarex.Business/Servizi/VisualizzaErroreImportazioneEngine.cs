/*
 * Opens a modal that shows an import error. Read lets the base class build the entity, then copies
 * the call parameter named Errori into its Errore text.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Servizi
{
    public class VisualizzaErroreImportazioneEngine : ModalEngineBase
    {
        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="VisualizzaErroreImportazioneEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected VisualizzaErroreImportazioneEngine(string itemName) : base(itemName) { }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected VisualizzaErroreImportazioneEntity Entity { get { return (VisualizzaErroreImportazioneEntity)mEntity; } }

        #endregion

        #region method override
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // Convert.ToString turns the parameter's object value into text and gives an empty
            // string when that value is null.
            Entity.Errore = Convert.ToString(param.Parameters.FindByName("Errori").Value);

            return mEntity;
        }

        #endregion
    }
}
