/*
 * Card engine for supplier categories. Its only addition to the base load is that, after both a
 * new-record read and a read by primary key, it copies the company parameter
 * AbilitaGestioneDateValidita into the entity, so the flag matches the company settings at load
 * time.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieFornitoriEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        protected CategorieFornitoriEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        /// <summary>
        /// The explicit cast throws InvalidCastException if the base entity is of another type.
        /// </summary>
        protected CategorieFornitoriEntity Entity
        {
            get
            {
                return (CategorieFornitoriEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase
               
        protected override AbstractCardEntity Read()
        {
            base.Read();
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        

    }
}
