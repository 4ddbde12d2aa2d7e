/*
 * Saves Enasarco distinte as card documents, together with their quote rows, and clears the links
 * that ATTRapTeste records hold to them when they go away. PrepareUpdate stamps the head's IdDoc
 * on every quote row before Update writes the quotes, and Update also resets the ATTRapTeste
 * records tied to each deleted row. DeletePreviousData does the same reset for the whole document
 * when the entity is marked Deleted.
 */
using System;
using System.Text;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Agenti;
using ENUM_TipologiaDocumento = Pellarex.Enum.TipologiaDocumento;



namespace Pellarex.Agenti
{
    public class DistinteEnasarcoEngine : CardEngineBase 
	{
		protected DistinteEnasarcoEngine(string item) : base(item) {}

		public DistinteEnasarcoEntity Entity
		{
			get { return mBusinessEntity as DistinteEnasarcoEntity; }
		}

		protected override AbstractCardEntity Read()
		{
			return base.Read();
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			return base.Read(pkValue, onlyBrowsing);
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
           
        }

        /// <summary>
        /// After the base delete, a Deleted distinta has every ATTRapTeste record pointing to it
        /// set back to IdDocEnasarco 0, IdRigaEnasarco 0 and ContributiEnasarcoGenerati 0.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            //Propago eliminazione la ATTRapTeste
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                DataParameters datapars = new DataParameters();               
                // primaryKeyValue is unboxed to int, so it must hold a boxed int; another type
                // throws InvalidCastException.
                datapars.Add(new DataParameter("IdDoc", DataType.Int, (int)primaryKeyValue));
                StringBuilder sb = new StringBuilder();
                sb.Append(@"update rt set IdDocEnasarco = 0, IdRigaEnasarco = 0, ContributiEnasarcoGenerati = 0 
                from ATTRapTeste rt 
                where rt.IdDocEnasarco= @IdDoc");
                db.ExecuteCommand(sb.ToString(), datapars);
			}
		}

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // Setto IdDocumento sulle righe delle quote
            if ((null != Entity.ATTEnasarcoRigheQuote) && (Entity.ATTEnasarcoRigheQuote.Count > 0))
            {
                foreach (var item in Entity.ATTEnasarcoRigheQuote)
                {
                    // Every quote row takes the head's IdDoc, so with IdDoc 57 all quotes are
                    // written with 57.
                    item.IdDoc = Entity.IdDoc;
                }
            }
        }

		protected override void Update(DataDB db)
		{
			base.Update(db);
            // Cancellazione righe
            foreach (var eliminata in Entity.ATTEnasarcoRighe.GetDeleted())
            {
                
                 DataParameters datapars = new DataParameters();               
                datapars.Add(new DataParameter("IdDoc", DataType.Int, (int)Entity.IdDoc));
                datapars.Add(new DataParameter("IdRiga", DataType.Int, (int)eliminata.IdRiga));
                StringBuilder sb = new StringBuilder();
                sb.Append(@"update rt set IdDocEnasarco = 0, IdRigaEnasarco = 0, ContributiEnasarcoGenerati = 0 
                from ATTRapTeste rt 
                where rt.IdDocEnasarco=@IdDoc and rt.IdRigaEnasarco = @IdRiga");
                db.ExecuteCommand(sb.ToString(), datapars);
            }
            //Quote
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                db.ExecuteUpdate(Entity.ATTEnasarcoRigheQuote, "Select * from ATTEnasarcoRigheQuote");
            }
          
        }
    }
}
