/*
 * Holds two numbering engines. The first specialises the analytic movement numbering for cost
 * centres by supplying its own existence check against ANANumerazioniCdc. The second is a
 * standalone card engine for fixed-asset movement numbering. It defaults new cards to the current
 * financial year and, on insert, adds a message when a numbering with the same year and class
 * already exists in CSPNumerazioniMov.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneMovimentiCentriDiCostoEngine : NumerazioneMovimentiAnaliticiEngine
    {
        protected NumerazioneMovimentiCentriDiCostoEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Selects at most one IdNumerazione for the year and class, and treats a non-null scalar
        /// as meaning the numbering exists.
        /// </summary>
        protected override bool EsisteNumerazione()
        {
            #region SqlString       
            StringBuilder sql = new StringBuilder();
            DataParameters param = new DataParameters()
                                   {
                                       new DataParameter("@Esercizio", DataType.Int, this.Entity.Esercizio),
                                       new DataParameter("@Classe", DataType.String, this.Entity.Classe)
                                   };
            sql.Append("SELECT TOP 1 IdNumerazione ");
            sql.Append("FROM ANANumerazioniCdc ");
            sql.Append("WHERE CodEsercizio = @Esercizio AND CodClasse = @Classe ");
            #endregion

            return DataDBFactory.DBCreate().ExecuteScalar(sql.ToString(), param) != null;

        }

    }

    public class NumerazioneMovimentiCespitiEngine : CardEngineBase
    {

        #region Constructors
        protected NumerazioneMovimentiCespitiEngine(string item)
            : base(item) { }
        #endregion Constructors

        #region Properties
        protected NumerazioneMovimentiCespitiEntity Entity
        {
            get { return (NumerazioneMovimentiCespitiEntity)this.mBusinessEntity; }
        }
        #endregion Properties

        #region Read
        protected override AbstractCardEntity Read()
        {
            base.Read();

            //Default su attuale
            Esercizio exerciseInfo = AlbeTorCommon.GetEsercizio(AlbeTor);

            this.Entity.Esercizio = exerciseInfo.CodiceEsercizio;

            return Entity;
        }

        #endregion Read

        #region CheckUpdate
        /// <summary>
        /// The duplicate check runs only for new cards. Edits to an existing numbering are not
        /// checked.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                this.OkInsert(messageList);
            }
        }

        /// <summary>
        /// Reads the matching row into a DataTable. Any row found adds the "already inserted"
        /// message, which is created without an explicit MessageType.
        /// </summary>
        private void OkInsert(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters param = new DataParameters();
            StringBuilder sql = new StringBuilder();

            param.Add(new DataParameter("@Esercizio", DataType.Int, this.Entity.Esercizio));
            param.Add(new DataParameter("@Classe", DataType.String, this.Entity.Classe));
            sql.Append("SELECT TOP 1 IdNumerazione ");
            sql.Append("FROM CSPNumerazioniMov ");
            sql.Append("WHERE CodEsercizio = @Esercizio ");
            sql.Append("AND CodClasse = @Classe");

            db.ExecuteRead(dt, sql.ToString(), param);
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita",
                                              -1));
            }
        }
        #endregion CheckUpdate
    }
}
