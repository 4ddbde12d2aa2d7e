/*
 * Keeps a label's Etichetta and EtichettaBase64 values in step: each read fills EtichettaBase64
 * from Etichetta, and each save rebuilds Etichetta from EtichettaBase64, so edits to
 * EtichettaBase64 are what get stored.
 */
namespace Pellarex.Magazzino
{
    public class TipoEtichetteBarCodeEngine : EstroAF.Engines.CardEngineBase
    {
        protected TipoEtichetteBarCodeEngine(string item) : base(item)
        {
        }
        protected TipoEtichetteBarCodeEntity Entity
        {
            get { return (TipoEtichetteBarCodeEntity)mBusinessEntity; }
        }
        protected override EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            // Runs after base.Read because Entity casts the mBusinessEntity it assigns.
            Entity.EtichettaBase64 = EstroAF.Base64Helper.Encrypt( Entity.Etichetta );
            return mBusinessEntity;
        }
        protected override EstroAF.AbstractCardEntity ReadFromEntity(EstroAF.AbstractCardEntity entity)
        {
            mBusinessEntity = base.ReadFromEntity(entity);
            Entity.EtichettaBase64 = EstroAF.Base64Helper.Encrypt(Entity.Etichetta);
            return mBusinessEntity;
        }
        protected override void Update(EstroAF.DataDB db)
        {
            // Done before base.Update so the rebuilt Etichetta is what gets written.
            Entity.Etichetta = EstroAF.Base64Helper.Decrypt( Entity.EtichettaBase64 );
            base.Update(db);
        }
    }
}
