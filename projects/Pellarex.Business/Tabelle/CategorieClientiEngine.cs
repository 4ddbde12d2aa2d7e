/*
 * Prepares customer category cards for editing. Both read paths set the date-validity flag from
 * the company parameters. Only a new blank card also gets the transport defaults.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Card engine for customer categories.
    /// </summary>
    public class CategorieClientiEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        protected CategorieClientiEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        /// <summary>
        /// This casts the shared base entity to CategorieClientiEntity. It throws if
        /// mBusinessEntity holds another type.
        /// </summary>
        protected CategorieClientiEntity Entity
        {
            get
            {
                return (CategorieClientiEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase
        
        /// <summary>
        /// Only new categories default to never charging transport and not using cost brackets. A
        /// loaded category keeps its stored values.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // This assignment follows base.Read, so the company parameter replaces any value the
            // base read left in the flag.
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            Entity.AddebitaSpeseTrasporto = AddebitaSpeseTrasporto.No;
            Entity.UsaScaglioniCostoTrasporto = UsaScaglioniCostoTrasporto.No;
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The stored category is loaded by its key. Its transport settings are kept as read,
            // and only the date-validity flag is refreshed.
            base.Read(pkValue, onlyBrowsing);
            this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }


    }
}
