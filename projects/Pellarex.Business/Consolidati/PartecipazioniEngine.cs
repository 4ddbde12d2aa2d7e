/*
 * Loads an equity investment record and attaches currency objects for the investment and its
 * controlling company. Each load path calls SettaValute after the base read. Every path except a
 * new record then recomputes the totals.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    public class PartecipazioniEngine : CardEngineBase
    {
        #region Properties

        protected PartecipazioniEntity Entity => (PartecipazioniEntity)mBusinessEntity;

        #endregion

        #region Constructors

        protected PartecipazioniEngine(string item) : base(item)
        {
        }

        #endregion

        #region Read

        protected override AbstractCardEntity Read()
        {
            base.Read();
            SettaValute();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            SettaValute();
            Entity.SetTotali();
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SettaValute();
            Entity.SetTotali();
            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            SettaValute();
            Entity.SetTotali();
            return Entity;
        }

        /// <summary>
        /// Both currencies fall back to the user's base currency when their code is empty.
        /// Otherwise they are looked up by code, so a new record with no codes ends up using the
        /// base currency for both.
        /// </summary>
        private void SettaValute()
        {
            Entity.SetValutaBase(AlbeTorCommon.GetValuta(AlbeTor, CurrentUserContext.DivisaBase(UserContext.Current)));
            if (string.IsNullOrEmpty(Entity.Divisa))
            {
                Entity.SetValuta(Entity.ValutaBase);
            }
            else
            {
                Entity.SetValuta(AlbeTorCommon.GetValuta(AlbeTor, Entity.Divisa));
            }
            if (string.IsNullOrEmpty(Entity.DivisaControllante))
            {
                Entity.SetValutaControllante(Entity.ValutaBase);
            }
            else
            {
                Entity.SetValutaControllante(AlbeTorCommon.GetValuta(AlbeTor, Entity.DivisaControllante));
            }
        }
        
        #endregion
    }
}
