/*
 * Handles the agent registry card by extending AnagraficaEngine. Each override calls its base
 * version first and then adds agent-specific work. On read it applies the company's account
 * parameters to the settings and switches commission settlement off when the Logistica module is
 * not licensed. On save it rejects an area manager that would form a loop in the manager chain and
 * stamps the mandate quota and catalog visibility rows. It then clears stored quota rows for each
 * agent and validity pair before writing the current rows.
 */
using System.Collections.Generic;
using System.Linq;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaAgentiEngine : AnagraficaEngine
    {
        protected AnagraficaAgentiEngine(string item) : base(item) { }

        /// <summary>
        /// The cast assumes mBusinessEntity is an AnagraficaAgentiEntity; any other type throws
        /// InvalidCastException.
        /// </summary>
        protected AnagraficaAgentiEntity Entity { get { return (AnagraficaAgentiEntity)mBusinessEntity; } }

        #region ReadData

        protected override void ReadParametriAggiuntivi()
        {
            base.ReadParametriAggiuntivi();

            ParametriAziendaConti pac = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
            this.Entity.Impostazioni.SetImpostazioni(this.Entity, pac);
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            if (!LicenseHelper.IsEnabled(ModuliGestionali.Logistica))
            {
                this.Entity.AltriDati.TipoLiquidazioneProvvigione = TipoLiquidazioneProvvigione.NonAttivo;
            }

            return this.Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            switch (this.Entity.AltriDati.TipoClassificazioneArticoli)
            {
                case TipoClassificazioneArticoli.Famiglia:
                    this.Entity.RigheVisibilitaCatalogo.Where(a => a.TipoClassificazioneArticoli == this.Entity.AltriDati.TipoClassificazioneArticoli);
                    break;
                case TipoClassificazioneArticoli.CategoriaMerceologica:
                    break;
                case TipoClassificazioneArticoli.Nessuno:
                    break;
                case TipoClassificazioneArticoli.SottoFamiglia:
                    break;
                default:
                    break;
            }

            return this.Entity;
        }

        #endregion ReadData

        #region UpdateData

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            if (ErroreInGerarchiaAgenteCapoArea())
            {
                // The message is attached to the AltriDati.CapoArea field path so it refers to the
                // area manager input.
                messageList.Add(new MessageItem("Il Capo Area specificato non è valido in quanto genera una gerarchia errata.", -1, "AltriDati.CapoArea", MessageType.Error));
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            if (this.Entity.DettaglioQuoteMandati != null && this.Entity.DettaglioQuoteMandati.Count > 0)
            {
                foreach (RigaQuoteMandati riga in this.Entity.DettaglioQuoteMandati)
                {
                    // Every quota row gets the id of the agent being saved, which is one of the
                    // keys DeletePreviousData groups by.
                    riga.IdAnagrafica = this.Entity.IdAnagrafica;
                }
            }

            if (this.Entity.RigheVisibilitaCatalogo != null && this.Entity.RigheVisibilitaCatalogo.Count > 0)
            {
                foreach (RigaVisibilitaCatalogo riga in this.Entity.RigheVisibilitaCatalogo)
                {
                    // Each visibility row takes the classification type currently chosen on the
                    // agent.
                    riga.TipoClassificazioneArticoli = this.Entity.AltriDati.TipoClassificazioneArticoli;
                }
            }
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            // The stored rows are found from distinct (IdAnagrafica, IdValidita) pairs in the
            // current quota rows; rows (5,1), (5,1), (5,2) give two deletes. Only validity periods
            // present in the entity are cleared.
            var righeAnagraficaAgenti = from p in this.Entity.DettaglioQuoteMandati
                                        group p by new { p.IdAnagrafica, p.IdValidita } into g
                                        select new { g.Key.IdAnagrafica, g.Key.IdValidita };

            foreach (var riga in righeAnagraficaAgenti)
            {
                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("IdAnagrafica", DataType.Int, riga.IdAnagrafica));
                dataParameters.Add(new DataParameter("IdValidita", DataType.Int, riga.IdValidita));
                db.ExecuteCommand("Delete STDAnagraficaAgentiMandatiQuote where IdAnagrafica = @IdAnagrafica AND IdValidita = @IdValidita", dataParameters);
            }
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
            db.ExecuteUpdate(this.Entity.DettaglioQuoteMandati, "Select * from STDAnagraficaAgentiMandatiQuote");
        }

        /// <summary>
        /// Returns the area manager stored for the given agent, or 0 when the query finds no row.
        /// </summary>
        private int GetIdCapoAreaDelCapoArea(int idCapoArea)
        {
            int res = 0;

            DataDB db = DataDBFactory.DBCreate();
            string query = "SELECT IdCapoArea FROM STDAnagraficaAgenti WHERE IdAnagrafica = @IdCapoArea";
            DataParameter dataParameter = new DataParameter("IdCapoArea", DataType.Int, idCapoArea);
            System.Data.DataTable dataTable = new System.Data.DataTable();
            db.ExecuteRead(dataTable, query, dataParameter);
            if (dataTable.Rows.Count > 0)
            {
                res = dataTable.Rows[0].GetField<int>("IdCapoArea");
            }

            return res;
        }

        private bool ErroreInGerarchiaAgenteCapoArea()
        {
            // An agent named as its own area manager is an error at once, with no database lookup.
            bool res = this.Entity.AltriDati.CapoArea > 0 && this.Entity.AltriDati.CapoArea == Entity.IdAnagrafica;
            HashSet<int> visitati = new HashSet<int>();

            int idCapoAreaDelCapoArea = res ? 0 : GetIdCapoAreaDelCapoArea(this.Entity.AltriDati.CapoArea);
            // The walk climbs the stored chain. If agent 10 picks 20, 20's manager is 30, and 30's
            // manager is 10, the walk reaches 10 and reports an error. A 0 ends the chain without
            // an error.
            while (idCapoAreaDelCapoArea > 0)
            {
                if (idCapoAreaDelCapoArea == Entity.IdAnagrafica)
                {
                    res = true;
                    idCapoAreaDelCapoArea = 0;
                }
                else if (!visitati.Add(idCapoAreaDelCapoArea))
                {
                    idCapoAreaDelCapoArea = 0;
                }
                else
                {
                    idCapoAreaDelCapoArea = GetIdCapoAreaDelCapoArea(idCapoAreaDelCapoArea);
                }
            }

            return res;
        }

        #endregion UpdateData
    }
}
