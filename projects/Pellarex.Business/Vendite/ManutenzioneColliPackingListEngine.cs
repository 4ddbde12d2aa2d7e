/*
 * Fills the modal entity for maintaining a packing list's packages from its parameter entity, then
 * builds the entity's tree once the data is in place. CheckEntity is empty and does not call the
 * base check, so this engine adds no validation.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine for managing Manutenzione Colli PackingList entity
    /// </summary>
    public class ManutenzioneColliPackingListEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance
        /// </summary>
        /// <param name="itemName">Item name</param>
        protected ManutenzioneColliPackingListEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Gets Entity casted
        /// </summary>
        protected ManutenzioneColliPackingListEntity Entity { get { return mEntity as ManutenzioneColliPackingListEntity; } }

        /// <summary>
        /// Check standard
        /// </summary>  
        /// <param name="messageList">message item</param>
        protected override void CheckEntity(MessageList messageList)
        {
        }

        /// <summary>
        /// Read function
        /// </summary>
        /// <param name="param">GenericParamEntity</param>
        /// <returns>An AbstractModalEntity</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read creates the instance; Entity casts it with `as`, so an entity of
            // another type would give null.
            mEntity = base.Read(param);

            ManutenzioneColliPackingListParamEntity manutenzioneColliPackingListParamEntity = param as ManutenzioneColliPackingListParamEntity;

            // With a null parameter, the entity is returned as the base built it and no tree is
            // generated.
            if (param != null)
            {
                Entity.IdDocumentoPackingList = manutenzioneColliPackingListParamEntity.IdDocumentoPackingList;
                Entity.NumeroPackingList = manutenzioneColliPackingListParamEntity.NumeroPackingList;
                Entity.NumeroColliPackingList = manutenzioneColliPackingListParamEntity.NumeroColliPackingList;
                Entity.DataRegistrazione = manutenzioneColliPackingListParamEntity.DataRegistrazione;
                Entity.IsReadOnly = manutenzioneColliPackingListParamEntity.IsReadOnly;
                Entity.ControlloRiempimentoColloSuNumeroConfezioni = manutenzioneColliPackingListParamEntity.ControlloRiempimentoColloSuNumeroConfezioni;
                // The rows are assigned as received from the parameter, without being wrapped in a
                // new list.
                Entity.DettagliMovimentazionePacking = manutenzioneColliPackingListParamEntity.RigheDettagliPackingList;
                // Called last, so the tree is built only after the rows and header values,
                // including IsReadOnly, have been set.
                Entity.GenerazioneTree();
            }

            return mEntity;
        }
    }
}
