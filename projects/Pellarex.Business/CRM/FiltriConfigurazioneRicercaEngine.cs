/*
 * Card engine for search-filter configurations. It changes only blank new records, which default
 * TipoAnagrafica to Cliente; reads by key return the base result unchanged.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{
    public class FiltriConfigurazioneRicercaEngine : CardEngineBase
    {
        #region Constructor
        protected FiltriConfigurazioneRicercaEngine (string item) : base(item)
        {
        }

        #endregion

        #region Properties
        protected FiltriConfigurazioneRicercaEntity Entity
        {
            get { return (FiltriConfigurazioneRicercaEntity)mBusinessEntity; }
        }

        #endregion
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Set after base.Read, so this default replaces any value the base initialisation
            // left.
            Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            return Entity;
        }
    }
}
