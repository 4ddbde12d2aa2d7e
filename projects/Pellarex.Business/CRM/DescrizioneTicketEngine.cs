/*
 * Builds a read-only text view of a ticket. Read copies the ticket fields from the parameter
 * entity onto the entity, then ComponiDescrizioneTicket assembles question, activity lines and
 * answer into DescrizioneTicket. When FromCruscotto is set, the activity lines are reloaded from
 * CRMTicketAttivita by ticket id and replace the ones passed in. Actions do nothing beyond
 * returning an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.CRM
{
    public class DescrizioneTicketEngine : ModalEngineBase
    {
        #region Construction
        protected DescrizioneTicketEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        public DescrizioneTicketEntity Entity
        {
            get { return mEntity as DescrizioneTicketEntity; }
        }
        #endregion

        #region AbstractEngine Members
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            DescrizioneTicketParamEntity paramEntity = param as DescrizioneTicketParamEntity;

            Entity.FromCruscotto = paramEntity.FromCruscotto;
            Entity.IdTicket = paramEntity.IdTicket;
            Entity.Titolo = paramEntity.Titolo;
            Entity.Descrizione = paramEntity.Descrizione;
            Entity.Risposta = paramEntity.Risposta;
            Entity.RigheAttivitaTicket = paramEntity.RigheAttivitaTicket;

            // This call must come after the copies above, because composition reads FromCruscotto,
            // IdTicket, Descrizione, Risposta and RigheAttivitaTicket from Entity.
            Entity.DescrizioneTicket = ComponiDescrizioneTicket();

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            return new ResultEntity();
        }
        #endregion

        #region Private Functions

        private string ComponiDescrizioneTicket()
        {
            StringBuilder sbDescrizioneTicket = new StringBuilder();

            if (Entity.FromCruscotto)
            {
                // This overwrites the list copied from the parameter, so on this path the stored
                // entity also ends up carrying the database rows.
                Entity.RigheAttivitaTicket = LeggiRigheAttivitaTicket();
            }

            sbDescrizioneTicket.AppendLine("Domanda");
            sbDescrizioneTicket.AppendLine(Entity.Descrizione);
            sbDescrizioneTicket.AppendLine();

            // A null list yields only the question and answer sections, separated by one blank
            // line.
            if (Entity.RigheAttivitaTicket != null)
            {
                foreach (RigaAttivitaTicket riga in Entity.RigheAttivitaTicket)
                {
                    // Each heading shows the line number and the start date in dd/MM/yyyy with the
                    // time part dropped. It ends with an explicit \n rather than AppendLine.
                    sbDescrizioneTicket.AppendFormat("Attività Nr. {0} del {1} \n", riga.NrRiga, riga.DataInizio.Date.ToString("dd/MM/yyyy"));
                    sbDescrizioneTicket.AppendLine(riga.Descrizione);
                    sbDescrizioneTicket.AppendLine();
                }
            }

            sbDescrizioneTicket.AppendLine("Risposta");
            sbDescrizioneTicket.AppendLine(Entity.Risposta);

            return sbDescrizioneTicket.ToString();
        }

        private List<RigaAttivitaTicket> LeggiRigheAttivitaTicket()
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataParameter parWhere = new DataParameter("@idTicket", DataType.Int, Entity.IdTicket);

            DataDB _DataDB = DataDBFactory.DBCreate();

            sqlSelect.Append("SELECT * FROM CRMTicketAttivita ");
            sqlSelect.Append("WHERE IdTicket = @IdTicket ");
            // ExecuteRead maps all columns of the matching activity rows into the list.
            return _DataDB.ExecuteRead<List<RigaAttivitaTicket>>(sqlSelect.ToString(), parWhere);
        }

        #endregion
    }
}
