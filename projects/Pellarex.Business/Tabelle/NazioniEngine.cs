/*
 * Manages nation records. A blank record defaults to the Italy nation type, and a loaded record
 * keeps copies of its tax-haven flag and foreign-state code. Before saving, a non-empty ISO code
 * already used by another nation only produces a warning. On save, registry records may be updated
 * through a stored procedure in the same DataDB before the base write, and the customer and
 * supplier EDI caches are cleared afterwards.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;

namespace Pellarex.Tabelle
{
    public class NazioniEngine : CardEngineBase
    {
        #region Constructor

        protected NazioniEngine(string item) : base(item) { }

        #endregion

        #region Properties

        protected NazioniEntity Entity { get { return (NazioniEntity)mBusinessEntity; } }

        #endregion

        #region Methods

        #region Read & write

        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Only the blank-record read sets this default; loaded records keep their stored type.
            Entity.TipoNazione = Pellarex.Enum.TipoNazione.Italia;

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Captures the values as loaded, before any edit, into the Old properties.
            Entity.OldPaeseFiscalitaAgevolata = Entity.PaeseAFiscalitaAgevolata;
            Entity.OldCodiceStatoEstero = Entity.CodiceStatoEstero;

            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // An empty ISO code skips the check, so any number of nations can have no ISO code.
            if (!string.IsNullOrEmpty(Entity.ISO))
            {
                CheckIsoDuplicato(messageList);
            }
        }

        protected override void Update(DataDB db)
        {
            // Registry updates run before the base write and share its db, and are skipped for
            // deletions or when the entity's flag is off.
            if (Entity.EntityState != CardEntityState.Deleted && Entity.EseguiAggiornamentoAnagrafiche)
            {
                AggiornaAnagrafiche(db);
            }

            base.Update(db);

            // Runs on every save, deletions included, but only once base.Update has returned; an
            // exception there leaves the caches untouched.
            SvuotaEDIAnagrafiche();
        }

        #endregion

        #region Private methods

        private void CheckIsoDuplicato(MessageList messageList)
        {
            String sql = "SELECT CodNazione FROM STDNazioni WHERE CodNazione <> @CodNazione AND CodIso = @CodIso";
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@CodNazione", DataType.String, Entity.Nazione));
            dp.Add(new DataParameter("@CodIso", DataType.String, Entity.ISO));
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql, dp);
            if (dt.Rows.Count != 0)
            {
                // A warning rather than an error, naming only the first other nation found with
                // that ISO code.
                messageList.Add(new MessageItem("Esiste già la nazione {0} con lo stesso codice iso", -1, MessageType.Warning, new string[] { dt.Rows[0]["CodNazione"].ToString() }));
            }
        }

        private void AggiornaAnagrafiche(DataDB db)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("PaeseBL", DataType.Boolean, Entity.PaeseAFiscalitaAgevolata));
            dp.Add(new DataParameter("CodiceStatoEstero", DataType.String, Entity.CodiceStatoEstero));
            dp.Add(new DataParameter("CodNazione", DataType.String, Entity.Nazione));

            // The parameters carry the current tax-haven flag, foreign-state code and nation code
            // to the procedure.
            db.ExecuteStoredProc("STDAggiornaAnagrafiche", dp);
        }

        private void SvuotaEDIAnagrafiche()
        {
            ClearEDICache("AnagraficaClienti");
            ClearEDICache("AnagraficaFornitori");
        }

        #endregion

        #endregion
    }

}
