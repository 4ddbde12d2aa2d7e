/*
 * Handles the card for accounting numbering sections, serving two item names that differ only in
 * the stored procedure used for the duplicate check. New records take the current fiscal year's
 * code and the default section "0". On insert, the chosen procedure is run with the fiscal year
 * and section, and any returned row adds a duplicate error.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioniContabiliEngine : CardEngineBase
    {
        /// <summary>
        /// Section code given to every new record by Read.
        /// </summary>
        private const string SEZIONALE_DEFAULT = "0";
        /// <summary>
        /// Set once by the constructor from the item name. For item names other than the two
        /// handled, it stays empty.
        /// </summary>
        private string nomeSP = string.Empty;

        #region Construttori

        protected NumerazioniContabiliEngine(string item) : base(item) 
        {
            if (item == "NumerazioniContabili")
            {
                nomeSP = "COGNumerazioniContabili_CheckUpdate";
            }
            else if (item == "NumerazioniProvvisorie")
            {
                nomeSP = "COGNumerazioniProvvisorie_CheckUpdate";
            }
        }

        #endregion
        #region Proprietà

        protected NumerazioniContabiliEntity Entity
        {
            get { return (NumerazioniContabiliEntity)mBusinessEntity; }
        }
        #endregion
        #region Metodi

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Only new records are checked, so an existing record is not compared against its own
            // row.
            if (Entity.EntityState == CardEntityState.Added)
            {
                OkInsert(messageList);
            }
        }

        protected override AbstractCardEntity Read()
        {

            base.Read();

            // The fiscal year is resolved through AlbeTorCommon from AlbeTor, and only its code is
            // copied to the entity.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);
            Entity.CodiceEsercizio = esercizio.CodiceEsercizio;
            Entity.Sezionale = SEZIONALE_DEFAULT;

            return Entity;
        }

        private bool OkInsert(MessageList messageList)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Esercizio", DataType.Int, Entity.CodiceEsercizio));
            parameters.Add(new DataParameter("@Sezionale", DataType.String, Entity.Sezionale));

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            // The procedure receives @Esercizio and @Sezionale. Any row it returns counts as an
            // existing section.
            db.ExecuteStoredProc(dt, nomeSP, parameters);

            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Sezionale Contabile già inserito", -1));
            }

            // True only if no message of any kind is in the list, including those from the base
            // check.
            return messageList.IsEmpty;
        }

        #endregion
    }
}
