/*
 * Edits the shipping services attached to one customer address. Read loads the existing rows for
 * the IdAnagrafica and IdIndirizzo passed in and keeps both ids on the entity. On "Ok", Action has
 * the transport data layer check the services and add its messages to the result.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Trasporti;

    public class ServiziSpedizioneIndirizzoClienteEngine : ModalEngineBase
    {
        protected ServiziSpedizioneIndirizzoClienteEngine(string itemName)
            : base(itemName)
        {
        }

        protected ServiziSpedizioneIndirizzoClienteEntity Entity
        {
            get
            {
                return this.mEntity as ServiziSpedizioneIndirizzoClienteEntity;
            }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            DataDB db = DataDBFactory.DBCreate();
            string strSql = @"select * from STDAnagraficheServiziSpedizioneIndirizzi where IdAnagrafica = @IdAnagrafica AND IdIndirizzo = @IdIndirizzo ";
            // The caller's parameters serve directly as SQL parameters, so they must include
            // IdAnagrafica and IdIndirizzo. A null result becomes an empty list so later code can
            // rely on a non-null collection.
            this.Entity.RigheServizi = db.ExecuteRead<ObservableList<RigaServiziSpedizioneIndirizzoCliente>>(strSql, param.Parameters);

            if (this.Entity.RigheServizi == null)
            {
                this.Entity.RigheServizi = new ObservableList<RigaServiziSpedizioneIndirizzoCliente>();
            }

            // Both ids are stored on the entity as integers, taken from the same parameters the
            // query used.
            this.Entity.IdAnagrafica = System.Convert.ToInt32(param.Parameters.FindByName("IdAnagrafica").Value);
            this.Entity.IdIndirizzo = System.Convert.ToInt32(param.Parameters.FindByName("IdIndirizzo").Value);

            return this.Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // A null base result is replaced so that MessageList can be used below.
            ResultEntity result = base.Action(actionName);
            if (result == null)
            {
                result = new ResultEntity();
            }

            if (actionName == @"Ok")
            {
                TrasportiDataLayer dataLayer = this.CreateDataLayer<TrasportiDataLayer>("TrasportiDataLayer");
                // Services are checked only on "Ok", and the messages go into the returned result.
                dataLayer.CheckServiziVettore(this.Entity, result.MessageList);
            }

            return result;
        }
    }
}
