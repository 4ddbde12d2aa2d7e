using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Confirmation dialog that takes over the batch state from the transfer card.
    /// </summary>
    public class ConfermaBonificiLiberiEngine : ModalEngineBase
    {
        protected ConfermaBonificiLiberiEngine(string itemName) : base(itemName)
        {
        }

        protected ConfermaBonificiLiberiEntity Entity
        {
            get { return mEntity as ConfermaBonificiLiberiEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Se ho il parametro lo leggo con lo stato dei bonifici che è stato istanziato dalla maschera Bonifici Liberi
            if (param != null)
            {
                // A non-null param must be OpzioniConfermaBonificiParamEntity. Otherwise
                // paramEntity is null and the next line throws.
                OpzioniConfermaBonificiParamEntity paramEntity = param as OpzioniConfermaBonificiParamEntity;
                Entity.StatoBonifici = paramEntity.StatoBonifici;
                // Set only when a param arrived. Without one, the document is not marked for
                // saving.
                Entity.SalvaDocumento = true;
            }

            return Entity;
        }
    }
}
