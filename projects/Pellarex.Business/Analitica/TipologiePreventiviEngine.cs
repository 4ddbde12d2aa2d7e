/*
 * Card engine for quotation types, built on the quotation base engine. Loading by key also stamps
 * the registration date. Copies and templates get a fresh IdTipologia from the
 * ANATipologiePreventivi counter. Before saving, CheckUpdate queries ANATipologiePreventivi and
 * reports an error when another record already uses the same type code.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public class TipologiePreventiviEngine : PreventivazioneEngineBase
    {
        protected TipologiePreventiviEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Returns mBusinessEntity cast to the concrete type, so the members specific to quotation
        /// types are reachable.
        /// </summary>
        protected TipologiePreventiviEntity Entity => (TipologiePreventiviEntity)mBusinessEntity;

        #region Lettura entity

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base key read sets the exchange rate and parameters but not the registration
            // date, so it is added here.
            base.Read(pkValue, onlyBrowsing);

            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // The base copy has already applied the shared setup; a new counter value keeps the
            // copy from reusing the source's IdTipologia.
            Entity.IdTipologia = GetNextCounter("ANATipologiePreventivi");
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.IdTipologia = GetNextCounter("ANATipologiePreventivi");
            return Entity;
        }

        #endregion

        #region CheckUpdate
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The duplicate-code error is added after the base checks, so both sets of messages
            // are reported together.
            if (TipologiaPreventivi())
            {
                messageList.Add(new MessageItem("Il Codice Tipologia Preventivi già presente.", -1, MessageType.Error));
            }
        }

        #endregion

        #region Operazioni di salvataggio PrepareUpdate

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        #endregion


        #region Implementazione dei metodi di salvataggio Update

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }

        #endregion


        #region Proprietà dell'entità
        /// <summary>
        /// Metodo per il controllo TipologiaPreventivi
        /// </summary>
        /// <returns>ritorna true se esiste un codice con lo stesso identificativo</returns>
        private bool TipologiaPreventivi()
        {
            bool isPresente = false;

            StringBuilder sqlCodTip = new StringBuilder();
            DataTable codTip = new DataTable();

            DataParameters Codparams = new DataParameters();
            Codparams.Add(new DataParameter("TipologiaPreventivo", DataType.String, Entity.CodTipologiaPreventivo));

            sqlCodTip.Append(@"SELECT * FROM ANATipologiePreventivi ");
            sqlCodTip.Append(@" WHERE CodTipologiaPreventivo = @TipologiaPreventivo ");

            // Fills codTip with every row whose code matches the entity's code, bound through a
            // parameter.
            DataDBFactory.DBCreate().ExecuteRead(codTip, sqlCodTip.ToString(), Codparams);

            // A new entity is a duplicate if any row matches. An edited entity is a duplicate only
            // if a matching row has a different IdTipologia. For example, when editing id 5 with
            // code A, a matching row with id 5 is ignored, but one with id 7 counts. Any other
            // entity state returns false.
            if (Entity.EntityState == CardEntityState.Added)
            {
                isPresente = codTip.Rows.Count > 0;
            }
            else if (Entity.EntityState == CardEntityState.Modified)
            {
                if (codTip.Rows.Count > 0)
                {
                    foreach (DataRow row in codTip.Rows)
                    {
                        if (row.GetField<int>("IdTipologia") != Entity.IdTipologia)
                        {
                            isPresente = true;
                        }
                    }
                }
            }
            return isPresente;
        }
        #endregion
    }
}
