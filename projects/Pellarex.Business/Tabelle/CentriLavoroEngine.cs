/*
 * Card engine for work centres. After the base load, both the new-record read and the read by key
 * set AbilitaDataFineValidita from the company parameter AbilitaGestioneDateValidita.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CentriLavoroEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {

        protected CentriLavoroEngine(string item)
            :base(item)
        {            
        }

        #region proprietà specifiche della ExCardEngineBase
        protected CentriLavoroEntity Entity
        {
            get
            {
                // Uses as rather than a cast, so an entity of another type gives null here, and
                // the Read overrides would then throw NullReferenceException when setting the
                // flag.
                return this.mBusinessEntity as CentriLavoroEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase        

        
        protected override AbstractCardEntity Read()
        {
            base.Read();
            this.Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            this.Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            return this.Entity;
        }        
    }
}
