/*
 * Card engine for CRM products. Blank, copied and templated records get an IdProdotto from the
 * CRMProdotti counter. A loaded record keeps its id and takes the serial-number settings of its
 * article onto the entity. The update steps defer to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.CRM
{
    public class ProdottiEngine : CardEngineBase
    {
        #region Constructor
        protected ProdottiEngine (string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        protected ProdottiEntity Entity
        {
            get { return (ProdottiEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The id is drawn from the CRMProdotti counter after base.Read, so it replaces any id
            // the base set.
            Entity.IdProdotto = base.GetNextCounter("CRMProdotti");
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Three serial-number flags are copied from the article found by Entity.Articolo:
            // whether serials are managed, whether they are external, and whether an external
            // serial is mandatory.
            ProdottiArticoli prodottiArtcoli = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, Entity.Articolo);
            Entity.GestisceMatricola = prodottiArtcoli.GestitoMatricole;
            Entity.GestisceMatricolaEsterna = prodottiArtcoli.MatricolaEsterna;
            Entity.MatricolaEsternaObbligatoria = prodottiArtcoli.MatricolaEsternaObbligatoria;

            return Entity;
        }

		#endregion

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // The copied source id is overwritten with a counter value, so the copy does not carry
            // the source's IdProdotto.
            Entity.IdProdotto = base.GetNextCounter("CRMProdotti");

            return Entity;
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.IdProdotto = base.GetNextCounter("CRMProdotti");

            return Entity;
        }
 
        #region Update
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }
     
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
        #endregion
    }
}
