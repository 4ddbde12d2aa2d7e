/*
 * Loads the agent commission quotes for one record and validity period into an observable list for
 * a modal detail view. Rows already carried by the parameters are reused as they are, and only
 * when there are none does it read them from the database.
 */
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class DettaglioQuoteMandatiEngine : ModalEngineBase
    {
        
        protected DettaglioQuoteMandatiEngine(string itemName)
            : base(itemName) { }

        protected DettaglioQuoteMandatiEntity Entity
        {
            get { return mEntity as DettaglioQuoteMandatiEntity; }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // The parameters must be a DettaglioQuoteParametri. A non-empty DettaglioQuoteMandati
            // in them takes priority over the database, so unsaved edits passed in are shown
            // instead of the stored quotes.
            Entity.ParametriDettagli = param as DettaglioQuoteParametri;
            if (Entity.ParametriDettagli.DettaglioQuoteMandati.Count > 0)
            {
                Entity.DettaglioQuoteMandati = new ObservableList<RigaQuoteMandati>(Entity.ParametriDettagli.DettaglioQuoteMandati);
            }
            else
            {
                DataDB pDB = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                DataParameters parameters = new DataParameters
                {
                    new DataParameter("IdAnagrafica", DataType.Decimal, Entity.ParametriDettagli.IdAnagrafica),
                    new DataParameter("IdValidita", DataType.Decimal, Entity.ParametriDettagli.IdValidita)
                };
                // The inner join adds the agent's RagioneSociale by matching IdAgente to
                // StdAnagrafiche. Quotes whose agent has no row there are left out.
                sb.Append("Select STDAnagraficaAgentiMandatiQuote.*, StdAnagrafiche.RagioneSociale from STDAnagraficaAgentiMandatiQuote " +
                          "Inner join StdAnagrafiche on STDAnagraficaAgentiMandatiQuote.IdAgente = StdAnagrafiche.IdAnagrafica " +
                          "where STDAnagraficaAgentiMandatiQuote.IdAnagrafica = @IdAnagrafica and STDAnagraficaAgentiMandatiQuote.IdValidita = @IdValidita");

                var lista = pDB.ExecuteRead<System.Collections.Generic.List<RigaQuoteMandati>>(sb.ToString(), parameters);
                // An empty result still gets a new empty list, so the view is never bound to a
                // null collection.
                if (lista.Count > 0)
                   Entity.DettaglioQuoteMandati = new ObservableList<RigaQuoteMandati>(lista);
                else
                    Entity.DettaglioQuoteMandati = new ObservableList<RigaQuoteMandati>();
            }
            
            return Entity;

        }
    }
}
