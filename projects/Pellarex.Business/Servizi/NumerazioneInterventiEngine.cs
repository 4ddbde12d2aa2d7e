/*
 * Manages the numbering card for interventions, which is checked for duplicates by year and class
 * code, on top of CardEngineBase. A blank read sets the year from the user's application date.
 * Template and copy reads clear year, last date and last number through SvuotaCampi, so the new
 * record starts without a counter. A full, non-browsing read asks ControlliNumerazioniDataLayer
 * whether the class is already used. Before an added record is saved, CheckUpdate queries
 * CRMClassiInterventi and adds an error message if the same year and class already exist.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.Servizi;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
namespace Pellarex.Servizi
{
    public class NumerazioneInterventiEngine : CardEngineBase
    {
        protected NumerazioneInterventiEngine(string item)
            : base (item)
        {
        }

        #region Proprietà

        protected NumerazioneInterventiEntity Entity
        {
            // The direct cast of the shared mBusinessEntity throws InvalidCastException if the
            // base holds another entity type.
            get { return (NumerazioneInterventiEntity)mBusinessEntity; }
        }
        #endregion

        #region Operazioni su database

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // This runs after base.Read has built the empty entity. The year comes from the
            // application date, not the system clock.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate (messageList);
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate (templateName);
            // The source's counter and used-class flag are dropped so the new numbering starts
            // empty.
            SvuotaCampi();
            Entity.ClasseInterventoUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity (entity);
            SvuotaCampi();
            Entity.ClasseInterventoUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read (pkValue, onlyBrowsing);

            // The usage lookup is a database query, so it runs only on a full read and not while
            // browsing.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer dlControlli = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                Entity.ClasseInterventoUtilizzata = dlControlli.ClasseInterventoUtilizzata(Entity.Anno, Entity.Classe);
            }
            return Entity;
        }

        #endregion

        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tbControllo = new DataTable();
            DataParameters dpControllo = new DataParameters();
            StringBuilder sb = new StringBuilder();
            dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
            sb.Append("SELECT TOP 1 IdClasse ");
            sb.Append("FROM CRMClassiInterventi ");
            sb.Append("WHERE Anno = @Anno ");
            sb.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
            // Any returned row means the year/class pair exists, and TOP 1 limits the read to one
            // row.
            if (tbControllo.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            // This is true only when the list has no messages at all, including any added by
            // base.CheckUpdate.
            return messageList.IsEmpty;
        }

        private void SvuotaCampi()
        {
            // Anno becomes 0 here, while Read() sets it to the current year.
            Entity.Anno = 0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
