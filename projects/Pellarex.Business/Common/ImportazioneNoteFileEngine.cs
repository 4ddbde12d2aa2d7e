/*
 * Modal engine whose Read only delegates to ModalEngineBase, with an Entity property that returns
 * mEntity cast to ImportazioneNoteFileEntity, or null if it is of another type.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class ImportazioneNoteFileEngine : ModalEngineBase
    {
        protected ImportazioneNoteFileEngine(string itemName)
            : base(itemName)
        { }
      
        protected override AbstractModalEntity Read(EstroAF.GenericParamEntity param)
        {
            return base.Read(param);
        }

        protected ImportazioneNoteFileEntity Entity
        {
            get { return mEntity as ImportazioneNoteFileEntity; }
        }
    
    }
}
