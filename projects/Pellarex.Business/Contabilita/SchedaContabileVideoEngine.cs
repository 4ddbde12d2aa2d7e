/*
 * Drives an on-screen accounting ledger view. Read loads the entity and sets the default filter
 * values, CheckEntity checks that each entered registration and competence date falls in a defined
 * fiscal year, and Action serves only "Refresh". Refresh runs a ledger data layer with the
 * entity's filters and returns its tables plus the serialized balances. Validation and actions
 * both work on the entity held in mEntity, which Read replaces with the base result.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.Common;
using Pellarex.EstroAF;



namespace Pellarex.Contabilita
{
    public class SchedaContabileVideoEngine : Pellarex.EstroAF.Engines.DataViewEngineBase
    {
        string mCodDivisaTesta = String.Empty;

        /// <summary>
        /// Protected, so only derived engines construct it; the item name is also stored in
        /// mItemName after the base constructor runs.
        /// </summary>
        protected SchedaContabileVideoEngine(string itemName)
            : base(itemName)
        {
            this.mItemName = itemName;
        }

        /// <summary>
        /// Uses an "as" cast, so it yields null when mEntity holds another entity type.
        /// </summary>
        protected SchedaContabileVideoEntity Entity
        {
            get
            {
                return this.mEntity as SchedaContabileVideoEntity;
            }
        }

        /// <summary>
        /// Problems are reported by adding to messageList rather than throwing, after the base
        /// checks have added theirs.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
            SchedaContabileVideoEntity item = this.mEntity as SchedaContabileVideoEntity;
            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
            //Controlla che le date siano comprese in un esercizio
                Esercizio esercRegDal = AlbeTorCommon.GetEsercizio(this.AlbeTor, item.DataRegistrazioneDal);
                if (!DBHelper.IsNullDate(item.DataRegistrazioneDal) && !esercRegDal.IsValid) {
                    messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataRegistrazioneDal", new string[] { item.DataRegistrazioneDal.ToString(format) }));
                }//if

                Esercizio esercRegAl = AlbeTorCommon.GetEsercizio(this.AlbeTor, item.DataRegistrazioneAl);
                if (!DBHelper.IsNullDate(item.DataRegistrazioneAl) && !esercRegAl.IsValid) {
                    messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataRegistrazioneAl", new string[] { item.DataRegistrazioneAl.ToString(format) }));
                }//if

                Esercizio esercCompDal = AlbeTorCommon.GetEsercizio(this.AlbeTor, item.DataCompetenzaDal);
                if (!DBHelper.IsNullDate(item.DataCompetenzaDal) && !esercCompDal.IsValid) {
                    messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaDal", new string[] { item.DataCompetenzaDal.ToString(format) }));
                }//if

                Esercizio esercCompAl = AlbeTorCommon.GetEsercizio(this.AlbeTor, item.DataCompetenzaAl);
                if (!DBHelper.IsNullDate(item.DataCompetenzaAl) && !esercCompAl.IsValid) {
                    messageList.Add(new MessageItem("La data {0} appartiene ad un esercizio non definito", -1, "DataCompetenzaAl", new string[] { item.DataCompetenzaAl.ToString(format) }));
                }//if

            // Raised whenever both start dates resolve to invalid fiscal years, whether or not
            // they were entered. The message is attached to DataCompetenzaDal.
            if (!esercCompDal.IsValid && !esercRegDal.IsValid)
            {
                messageList.Add(new MessageItem("Selezionare un periodo valido", -1, "DataCompetenzaDal"));
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            SchedaContabileVideoEntity item = this.mEntity as SchedaContabileVideoEntity;
            ResultEntity result = new ResultEntity();
            PropertyRelation relation = new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int);

            // Any action name other than "Refresh" returns null.
            if (actionName == "Refresh")
            {
                //Scheda Contabile A Video
                var tmpDataLayer = CreateDataLayer<SchedaContabileDataLayer>("SchedaContabileDataLayer");
                // Filters must be set before EseguiPreparazioneDati, which builds the tables read
                // on the next lines.
                tmpDataLayer.InizializzaFiltri(item);
                tmpDataLayer.EseguiPreparazioneDati();
                result.Data.Add(tmpDataLayer.TabelleSchedaContabileAVideo);
                result.Data.Add(tmpDataLayer.SaldiComplessivi);

                // The balances are keyed by the registry id when SaldaConto is set and by the
                // starting account otherwise. In both cases they are stored under "SaldiScheda1"
                // and computed from the SaldiComplessivi table name.
                if (Entity.SaldaConto)
                {
                    result.Data.Add("SaldiScheda1", SerializeHelper.DataContractSerialize(AlbeTorContabilita.GetSaldiSchedaContabileAVideo(this.AlbeTor, tmpDataLayer.SaldiComplessivi.TableName, item.IdAnagrafica), false));
                }
                else{
                    result.Data.Add("SaldiScheda1", SerializeHelper.DataContractSerialize(AlbeTorContabilita.GetSaldiSchedaContabileAVideo(this.AlbeTor, tmpDataLayer.SaldiComplessivi.TableName, item.ContoDal), false));
                }
                return result;
            }//if
            return null;
        }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // The defaults below overwrite whatever the base read returned: definitive entries
            // only, progressive balances, and customer/supplier registry-account ledger.
            this.mEntity = base.Read(param);
            Entity.Ordinamento = Enum.TipoOrdinamento.DataRegistrazioneProtocollo;
            Entity.PrimeNoteDefinitive = true;
            Entity.PrimeNoteProvvisorie = false;
            Entity.Infrannuale = false;
            Entity.SaldiProgressivi = true;
            Entity.TipoAnagrafica = Enum.TipoAnagraficaOperativa.ClienteFornitore;
            Entity.TipoSchedaRichiesta = Enum.TipoSchedaContabile.AnagraficaConto;
            // GetEsercizio is called without a date, so the start comes from the fiscal year it
            // resolves by default.
            Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(this.AlbeTor).DataInizio;
            return this.mEntity;
        }

        /// <summary>
        /// Returns the currency code only when the table holds exactly one distinct CodDivisa. For
        /// example, rows EUR, EUR, USD form two groups, so the result is an empty string, as it is
        /// for an empty table.
        /// </summary>
        private string LeggiValuta(string tmpTableName)
        {
            StringBuilder command = new StringBuilder();
            DataDB tmpDb = DataDBFactory.DBCreate();
            command.Append("SELECT  CodDivisa FROM ")
                    .Append(tmpTableName)
                    .Append(" GROUP BY CodDivisa");
            DataTable tmpDt = new DataTable();
            tmpDb.ExecuteRead(tmpDt, command.ToString());
            if (tmpDt.Rows.Count == 1)
            {
                return DataTableHelper.GetField<string>(tmpDt.Rows[0], "CodDivisa");
            }//if
            return String.Empty;
        }

        

    }
}
