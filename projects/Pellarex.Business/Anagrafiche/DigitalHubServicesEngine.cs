/*
 * Card engine for hub service credentials. When an existing card is opened, it copies the
 * company's name, tax code and VAT number onto the entity, then decides which user name and
 * password to display. It reads the TELParametri row with Id 1: when that row's TipoHub equals
 * TIPOHUB_TELPARAMETRI_DIGITALHUB, the values stored there are shown; otherwise the entity's own
 * UserName, and its Password passed through Base64Helper.Decrypt, are shown.
 */
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using System.Data;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class DigitalHubServicesEngine : CardEngineBase
    {
        protected DigitalHubServicesEngine(string item)
            : base(item)
        {

        }

        protected DigitalHubServicesEntity Entity
        {
            get { return (DigitalHubServicesEntity)mBusinessEntity; }
        }

        /// <summary>
        /// Compared against TELParametri.TipoHub to choose where the displayed credentials come
        /// from.
        /// </summary>
        private const int TIPOHUB_TELPARAMETRI_DIGITALHUB = 3;

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            LeggiParametriAzienda();

            CheckEsistenzaAccountDigitalHub();
            return Entity;
        }

        private void CheckEsistenzaAccountDigitalHub()
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();
            string userDH = string.Empty;
            string passwordDH = string.Empty;
            int tipoHub = 0;
            sql.Append("SELECT UtenteAruba, PasswordAruba, TipoHub FROM TELParametri WHERE Id = 1 ");

            tabella = new DataTable();
            db.ExecuteRead(tabella, sql.ToString());
            // With no row for Id 1 the locals keep their empty strings and TipoHub 0, so the
            // entity's own credentials are shown.
            if (tabella.Rows.Count > 0)
            {
                userDH = DataTableHelper.GetField<string>(tabella.Rows[0], "UtenteAruba");
                passwordDH = DataTableHelper.GetField<string>(tabella.Rows[0], "PasswordAruba");
                // TipoHub is read as a short and widened to int for the comparison.
                tipoHub = DataTableHelper.GetField<short>(tabella.Rows[0], "TipoHub");
            }
            ValorizzaUserNamePassword(userDH, passwordDH, tipoHub);
        }

        private void ValorizzaUserNamePassword(string userDH, string passwordDH, int tipoHub)
        {
            if (tipoHub == TIPOHUB_TELPARAMETRI_DIGITALHUB)
            {
                // IsDigitalHub is only ever set to true here; on the other branch it keeps
                // whatever value it already had.
                Entity.IsDigitalHub = true;
                Entity.UserNameVisualizzato = userDH;
                Entity.PasswordVisualizzata = passwordDH;
            }
            else
            {
                Entity.UserNameVisualizzato = Entity.UserName;
                Entity.PasswordVisualizzata = Base64Helper.Decrypt(Entity.Password);
            }
        }

        private void LeggiParametriAzienda()
        {
            ParametriAzienda pa = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.RagioneSociale = pa.RagioneSociale;
            Entity.RagioneSociale2 = pa.RagioneSociale2;
            Entity.CodiceFiscale = pa.CodiceFiscale;
            Entity.PartitaIva = pa.PartitaIva;
        }
    }
}
