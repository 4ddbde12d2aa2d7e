/*
 * Reads the quote rows of one Enasarco distinta row, each with the RagioneSociale of its registry
 * record, into a modal entity. Read keeps the parameter on the entity, uses its IdDoc and IdRiga
 * in the query, and always leaves DettagliQuoteEnasarco set to a new list.
 */
using Pellarex.Agenti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Agenti
{
    public class DistinteEnasarcoQuoteEngine : ModalEngineBase
    {
        protected DistinteEnasarcoQuoteEngine(string itemName) : base(itemName) { }

        protected DistinteEnasarcoQuoteEntity Entity { get { return mEntity as DistinteEnasarcoQuoteEntity; } }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);          
        }
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // For a parameter of another type this stores null, and the next lines then read IdDoc
            // and IdRiga from it.
            Entity.ParametriDettagli = param as DettaglioDistinteEnasarcoParametri;
            
            var db = DataDBFactory.DBCreate();
            var select = new StringBuilder();
            var datapars = new DataParameters();
            datapars.Add(new DataParameter("IdDoc", DataType.Int, Entity.ParametriDettagli.IdDoc));
            datapars.Add(new DataParameter("IdRiga", DataType.Int, Entity.ParametriDettagli.IdRiga));                       
            select.Append(@"Select ATTEnasarcoRigheQuote.*, StdAnagrafiche.RagioneSociale from ATTEnasarcoRigheQuote  ");
            // The inner join leaves out quote rows whose IdAnagrafica has no StdAnagrafiche
            // record.
            select.Append(@"Inner join StdAnagrafiche on ATTEnasarcoRigheQuote.IdAnagrafica = StdAnagrafiche.IdAnagrafica  ");
            select.Append(@"where ATTEnasarcoRigheQuote.IdDoc = @IdDoc and ATTEnasarcoRigheQuote.IdRiga = @IdRiga");
            var righe = db.ExecuteRead<List<DistinteEnasarcoRigaQuota>>(select.ToString(), datapars);
            // Both branches assign a new list, so an empty result gives an empty, non-null
            // DettagliQuoteEnasarco.
            if (righe.Count > 0)
                Entity.DettagliQuoteEnasarco = new ObservableList<DistinteEnasarcoRigaQuota>(righe);
            else
                Entity.DettagliQuoteEnasarco = new ObservableList<DistinteEnasarcoRigaQuota>();           

            return Entity;
        }
    }
}
