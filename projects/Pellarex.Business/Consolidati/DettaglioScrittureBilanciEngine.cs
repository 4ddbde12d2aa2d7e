/*
 * Loads the rows of one posting from a table named by the caller, ordered by NrRiga, and keeps
 * only rows that carry an amount. Read fills the entity that the Entity property exposes as a cast
 * of mEntity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Consolidati
{
    public class DettaglioScrittureBilanciEngine : ModalEngineBase
    {
        /// <summary>
        /// Costruttore di default
        /// </summary>
        /// <param name="itemName">Nome del servizio</param>
        protected DettaglioScrittureBilanciEngine(string itemName) : base(itemName)
        {
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var parametri = param as ParametriDettagliScritture;

            var dataDB = DataDBFactory.DBCreate();

            var sb = new StringBuilder();
                        
            var prms = new DataParameter("IdCespite", DataType.Int, parametri.IdCespite);

            // The table name is formatted straight into the SQL text, so only letters, digits,
            // underscore, #, dot and square brackets pass; a value such as "Righe Conto", which
            // has a space, raises ArgumentException before any query runs.
            if (!string.IsNullOrEmpty(parametri.Tabella) && !Regex.IsMatch(parametri.Tabella, @"^[A-Za-z0-9_#\.\[\]]+$"))
                throw new ArgumentException("Nome tabella non valido.");

            sb.AppendFormat("Select * from {0} where IdScrittura = @IdCespite order by NrRiga", parametri.Tabella);

            Entity.RigheDettaglioScrittureBilanci = dataDB.ExecuteRead<List<RigaScritturaAmmortamento>>(sb.ToString(), prms);

            // A row is dropped only when both amounts are zero: Dare 0 with Avere 150 stays, while
            // Dare 0 with Avere 0 goes.
            Entity.RigheDettaglioScrittureBilanci.RemoveAll(p => p.ImportoAvereVB == 0M && p.ImportoDareVB == 0M);

            return Entity;
        }

        protected DettaglioScrittureBilanciEntity Entity
        {
            get { return mEntity as DettaglioScrittureBilanciEntity; }
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }
    }
}
