/*
 * Card engine for credit lines. After the base load, both Read overloads copy the company
 * parameter AbilitaGestioneDateValidita into the entity's GestioneDateValidita.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class LineeCreditoEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        protected LineeCreditoEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        protected LineeCreditoEntity Entity
        {
            get
            {
                // The explicit cast throws InvalidCastException if the base entity is not a
                // LineeCreditoEntity.
                return (LineeCreditoEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase
        
        protected override AbstractCardEntity Read()
        {
            base.Read();
            this.Entity.GestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            this.Entity.GestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        /// <summary>
        /// Returns true as soon as one value is null, empty or whitespace; for example ("A", " ")
        /// gives true, and with no values at all the result is false.
        /// </summary>
        private bool CheckIfNullOrWhiteSpace(params string[] properties)
        {
            foreach (var property in properties)
            {
                if (string.IsNullOrWhiteSpace(property))
                    return true;
            }
            return false;
        }

        

    }
}
