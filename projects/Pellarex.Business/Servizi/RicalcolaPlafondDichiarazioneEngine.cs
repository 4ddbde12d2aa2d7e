/*
 * Recomputes the plafond amount of a declaration of intent. Read takes the declaration id and
 * number from a RicalcolaPlafondDichiarazioneParamEntity. The "RicalcolaPlafond" action sums the
 * declaration's movements from STDDichiarazioniIntentoPN, stores the total in ImportoPlafond on
 * STDDichiarazioniIntento, and returns it with an info message.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Engine per il ricalcolo del plafond di una dichiarazione d'intento
    /// </summary>
    public class RicalcolaPlafondDichiarazioneEngine : ModalEngineBase
    {
        protected RicalcolaPlafondDichiarazioneEngine(string itemName)
            : base(itemName)
        {
        }

        protected RicalcolaPlafondDichiarazioneEntity Entity
        {
            get { return (RicalcolaPlafondDichiarazioneEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // With the as cast, a parameter of any other type gives null, and the next line then
            // throws NullReferenceException.
            RicalcolaPlafondDichiarazioneParamEntity paramEntity = param as RicalcolaPlafondDichiarazioneParamEntity;
            Entity.IdDichiarazione = paramEntity.IdDichiarazione;
            Entity.NumeroDichiarazione = paramEntity.NumeroDichiarazione;

            return mEntity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "RicalcolaPlafond":
                    // The computed result replaces the empty one; any other action name returns
                    // the empty result.
                    result = RicalcolaPlafond();
                    break;
            }

            return result;
        }

        /// <summary>
        /// ricalcola l'importo del plafond dai movimenti della dichiarazione
        /// </summary>
        /// <returns></returns>
        private ResultEntity RicalcolaPlafond()
        {
            ResultEntity result = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            DataTable movimenti = new DataTable();
            decimal totale = 0;

            // The same parameter set is reused for the UPDATE below, which also needs
            // @IdDichiarazione.
            dataParameters.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));

            sql.Append("SELECT * FROM STDDichiarazioniIntentoPN ");
            sql.Append("WHERE STDDichiarazioniIntentoPN.IdDichiarazione = @IdDichiarazione ");
            db.ExecuteRead(movimenti, sql.ToString(), dataParameters);

            // With no movements the loop is skipped, and a total of 0 is still written to the
            // declaration.
            if (movimenti.Rows.Count != 0)
            {
                foreach (DataRow riga in movimenti.Rows)
                {
                    // SegnoIVA 1 adds the amount and any other value subtracts it. For example,
                    // rows (1, 100), (2, 30) and (1, 50) give 100 - 30 + 50 = 120.
                    if (DataTableHelper.GetField<short>(riga, "SegnoIVA") == 1)
                    {
                        totale += DataTableHelper.GetField<decimal>(riga, "Importo");
                    }
                    else
                    {
                        totale -= DataTableHelper.GetField<decimal>(riga, "Importo");
                    }
                }
            }

            // @Importo is added only after the read, so the SELECT ran with the id parameter
            // alone.
            dataParameters.Add(new DataParameter("@Importo", DataType.Decimal, totale));

            sql.Clear();
            sql.Append("UPDATE STDDichiarazioniIntento ");
            sql.Append("SET ImportoPlafond = @Importo ");
            sql.Append("WHERE STDDichiarazioniIntento.IdDichiarazione = @IdDichiarazione ");
            db.ExecuteCommand(sql.ToString(), dataParameters);

            result.Data.Add("totRicalcolato", totale);
            // The declaration number is passed as the argument for the {0} placeholder of the info
            // message.
            result.MessageList.Add(new MessageItem("Ricalcolo Plafond Dichiarazione Numero {0} eseguito", -1, MessageType.Info, new string[] { Entity.NumeroDichiarazione.ToString() }));

            return result;
        }
    }
}
