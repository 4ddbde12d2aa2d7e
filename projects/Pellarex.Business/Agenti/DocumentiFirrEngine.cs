/*
 * Saves FIRR documents as cards and keeps links between their detail rows and the distinta rows in
 * ATTEnasarcoRighe and _TMPDistintaEnasarcoMaster. CheckUpdate reports a document with no rows as
 * an error. PrepareUpdate stamps IdDocumento on each detail, and Update writes the details and
 * then copies the document, row and detail ids onto the distinta rows they reference.
 * DeletePreviousData zeroes those links in both tables when the document is deleted.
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
    public class DocumentiFirrEngine : CardEngineBase 
	{
		protected DocumentiFirrEngine(string item) : base(item) {}

		public DocumentiFirrEntity Entity
		{
			get { return mBusinessEntity as DocumentiFirrEntity; }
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
            // DocumentiFirrRighe is read without a null check; an empty list adds an error
            // message.
            if(Entity.DocumentiFirrRighe.Count == 0)
                 messageList.Add(new MessageItem("Documento senza righe",-1, MessageType.Error));
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            // Both tables are reset in one batch, separated by a semicolon, with the same @IdDoc.
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                DataParameters datapars = new DataParameters();                
                datapars.Add(new DataParameter("IdDoc", DataType.Int, (int)primaryKeyValue));
                StringBuilder sb = new StringBuilder();
                sb.Append(@"update er set IdDettaglioFirr = 0, IdDocFirr = 0 , IdRigaFirr = 0
                            from ATTEnasarcoRighe er 
                            where er.IdDocFirr= @IdDoc;");
                sb.Append(@"update er set IdDettaglioFirr = 0, IdDocFirr = 0 , IdRigaFirr = 0
                            from _TMPDistintaEnasarcoMaster er 
                            where er.IdDocFirr= @IdDoc");
                db.ExecuteCommand(sb.ToString(), datapars);
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            if ((null != Entity.DocumentiFirrDettaglio) && (Entity.DocumentiFirrDettaglio.Count > 0))
            {
                foreach (var item in Entity.DocumentiFirrDettaglio)
                {
                    // Each detail takes the head's IdDocumento; the link update in Update finds
                    // details by d.IdDoc = @IdDoc.
                    item.IdDocumento = Entity.IdDocumento;
                }
            }
        }

		protected override void Update(DataDB db)
		{
			base.Update(db);
            //Dettagli
            if (Entity.State != EntityState.Deleted)
            {
                // Details are written first because the two link updates join on
                // PRCDocumentoFirrDettaglio rows of this document.
                db.ExecuteUpdate(Entity.DocumentiFirrDettaglio, "Select * from PRCDocumentoFirrDettaglio");
                StringBuilder sb = new StringBuilder();
                //Set riferimenti in ATTEnasarcoRighe
                sb.Append(@"update er set er.IdDocFirr = d.IdDoc, er.IdRigaFirr = d.IdRiga , er.IdDettaglioFirr = d.IdDettaglio
                            from ATTEnasarcoRighe er  
                            inner join PRCDocumentoFirrDettaglio d on d.IdDocDistinta = er.IdDoc and d.IdRigaDistinta = er.IdRiga
                            where d.IdDoc = @IdDoc;");
                sb.Append(@"update er set er.IdDocFirr = d.IdDoc, er.IdRigaFirr = d.IdRiga , er.IdDettaglioFirr = d.IdDettaglio
                            from _TMPDistintaEnasarcoMaster er  
                            inner join PRCDocumentoFirrDettaglio d on d.IdDocDistinta = er.IdDoc and d.IdRigaDistinta = er.IdRiga
                            where d.IdDoc = @IdDoc;");
                // The parameter is IdDocumento, the same value stamped on every detail in
                // PrepareUpdate.
                db.ExecuteCommand(sb.ToString(), new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
            }
        }

    }
}
