/*
 * Builds a working temp table of instalments that can close the current opening instalment, lets
 * the user select them, and writes the links back into the maintenance table. Read takes the
 * current row and the maintenance table from the parameter. FiltraAperture then chains
 * RateCompatibili, FlaggaChiusureAbbinate and OrdinaChiusure to produce AperturePeriodo, which is
 * the state shared by all later calls. GetTotaleChiusure and OnSelectAll total the selected rows.
 * The Confirm action checks the totals through CheckScostamento and then, through Confirm, copies
 * the selection from AperturePeriodo back into Scadenze.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using System;
using System.Text;

namespace Pellarex.Contabilita
{
    public class CompensaPartiteEngine : ModalEngineBase
    {
        protected CompensaPartiteEngine(string itemName) : base(itemName)
        {
        }

        protected CompensaPartiteEntity Entity
        {
            get
            {
                return mEntity as CompensaPartiteEntity; //"enveloppe" generico dell'itemProcedure
            }
        }

        /// <summary>
        /// The closures total is recomputed on every read, even when param is null, so it follows
        /// the IsSelected flags as they stand in AperturePeriodo.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                ManutenzioneScadenzeParamEntity ParamEntity = param as ManutenzioneScadenzeParamEntity;

                Entity.Current = ParamEntity.RigaCorrente;
                Entity.Scadenze = ParamEntity.Scadenze;

                // The working table has to exist before GetTotaleChiusure runs below, because that
                // query reads AperturePeriodo.TableName.
                Entity.AperturePeriodo = FiltraAperture(ParamEntity.Scadenze, ParamEntity.RigaCorrente);

                //Per il riverbero lato client del nomeTabella
                Refresh(Entity.AperturePeriodo);
            }

            //Calcolo iniziale dell'importo delle chiusure
            Entity.TotaleChiusure = GetTotaleChiusure();

            return mEntity;
        }

        /// <summary>
        /// Only "Confirm" is handled; any other action name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity ret = new ResultEntity();

            if (actionName == "Confirm")
            {
                //controllo sul Totale delle chiusure per segnalare un utente
                CheckScostamento(ret.MessageList);

                if (!ret.MessageList.HasErrors)
                {
                    Confirm();
                }

                // Scadenze is returned whether or not Confirm ran, so the caller gets the table
                // even when errors stopped the write.
                ret.Data.Add(Entity.Scadenze);
            }

            return ret;
        }

        /// <summary>
        /// Sums the VB amounts of the selected rows: ImportoAvereVB when TipoAnagrafica is 1,
        /// ImportoDareVB otherwise. Grouping by TipoAnagrafica lets the CASE choose the column per
        /// group. For example, selected rows of type 1 with ImportoAvereVB 40 and 60 give 100.
        /// </summary>
        protected override ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            base.OnSelectAll(selected, pagedData1N);

            decimal totaleChiusure = 0;

            ResultEntity ret = new ResultEntity();
            DataDB dataDB = DataDBFactory.DBCreate();

            // Deselecting all sets the total to 0 without a query and leaves RigaModificata
            // unchanged in the table.
            if (selected)
            {
                totaleChiusure = dataDB.ExecuteScalar<decimal>("SELECT TotaleChiusure = CASE TipoAnagrafica WHEN 1 THEN SUM(ImportoAvereVB) ELSE SUM(ImportoDareVB) END from " + pagedData1N.TableName + " " +
                                                                string.Format("WHERE IsSelected = {0} GROUP BY TipoAnagrafica", 1), (DataParameters)null);

                //Aggiorno
                dataDB.ExecuteCommand("UPDATE " + pagedData1N.TableName + " SET RigaModificata = 1 " +
                                        string.Format("WHERE IsSelected = {0}", 1));
            }
            else
            {
                totaleChiusure = 0;
            }

            // The client receives RigaModificata true in both branches.
            ret.Data.Add("RigaModificata", true);
            ret.Data.Add("TotaleChiusure", totaleChiusure);

            return ret;
        }

        /// <summary>
        /// Sums ImportoAvere of the selected rows when the current row's party is a Cliente, and
        /// ImportoDare otherwise. For example, a client with selected rows of ImportoAvere 30 and
        /// 70 gets 100.
        /// </summary>
        private decimal GetTotaleChiusure()
        {
            StringBuilder sqlQuery = new StringBuilder();
            if (Entity.Current.TipoAnagrafica == TipoAnagrafica.Cliente)
                sqlQuery.AppendFormat("SELECT SUM(ImportoAvere) From {0} WHERE IsSelected = 1 ", Entity.AperturePeriodo.TableName);
            else
                sqlQuery.AppendFormat("SELECT SUM(ImportoDare) From {0} WHERE IsSelected = 1 ", Entity.AperturePeriodo.TableName);

            //Utilizzo un dataBase di Default
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sqlQuery.ToString(), (DataParameters)null);
        }

        /// <summary>
        /// The order matters: RateCompatibili must create the table before FlaggaChiusureAbbinate
        /// can mark rows in it, and OrdinaChiusure copies the marked result into the table that is
        /// returned.
        /// </summary>
        private TempTable FiltraAperture(TempTable scadenze, RigaTemporaneoScadenzeManutenzione current)
        {
            TempTable Chiusure = RateCompatibili(current, scadenze.TableName);

            FlaggaChiusureAbbinate(current, Chiusure.TableName);

            return OrdinaChiusure(Chiusure.TableName);
        }

        /// <summary>
        /// Copies the rows into a new temp table sorted by IsSelected descending, so rows already
        /// linked to the current instalment come first in the list.
        /// </summary>
        private TempTable OrdinaChiusure(string tmpTableName)
        {
            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.AppendFormat("SELECT IsSelected, DataOrdine, IdOrdine, DataOrdineChiusure, IdScadenza, DataScadenza, DataDoc, Partita, NumeroDocumento, NrRata, TipoAnagrafica, IdAnagrafica, RagioneSociale,\r\n                                ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, Annotazioni, StatoEffetto, IdTipologiaPagamento,\r\n                                DescrizionePagamento, Divisa, TipoRata, RataDaInsoluto, EffettoARischio, LinkApertura, RataApertura,\r\n                                CodCausale, IdPrimaNota, Provvisoria, TipoRegIva, RigaModificata, ImportoIrpefVB, SegnoIVA   \r\n                                INTO {0} FROM {1} ORDER BY IsSelected DESC", TempTablePlaceHolder, tmpTableName);

            return CreateTempTable<RigaTemporaneoScadenzeManutenzione>("Scadenze", sqlQuery.ToString());
        }

        /// <summary>
        /// Marks as selected the rows whose LinkApertura and RataApertura already point at the
        /// current instalment, so closures matched earlier show up as selected.
        /// </summary>
        private void FlaggaChiusureAbbinate(RigaTemporaneoScadenzeManutenzione current, string tmpTableName)
        {
            DataDB database = DataDBFactory.DBCreate();

            StringBuilder sqlQuery = new StringBuilder();

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@idScadenzaSel", DataType.Int, current.IdScadenza));
            param.Add(new DataParameter("@nrRataSel", DataType.Int, current.NumeroRata));

            sqlQuery.AppendFormat("UPDATE {0} SET IsSelected = 1 Where LinkApertura = @idScadenzaSel AND RataApertura = @nrRataSel", tmpTableName);

            database.ExecuteCommand(sqlQuery.ToString(), param);
        }

        /// <summary>
        /// Picks candidate closures from the maintenance table. The current instalment itself is
        /// never included, and every candidate has the same currency as DivisaApertura. A candidate
        /// is either a TipoRata 0 row that no COGScadenze row points to as its opening, or a
        /// TipoRata 1 row already linked to the current instalment.
        /// </summary>
        private TempTable RateCompatibili(RigaTemporaneoScadenzeManutenzione current, string tmpTableName)
        {
            StringBuilder sqlQuery = new StringBuilder();

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@idScadenzaSel", DataType.Int, current.IdScadenza));
            param.Add(new DataParameter("@nrRataSel", DataType.Int, current.NumeroRata));
            param.Add(new DataParameter("@divisaApertura", DataType.String, current.DivisaApertura));

            sqlQuery.AppendFormat("SELECT {1}.DataOrdine, {1}.IdOrdine, {1}.DataOrdineChiusure, {1}.IdScadenza, {1}.DataScadenza, {1}.DataDoc, {1}.Partita, {1}.NumeroDocumento, {1}.NrRata, \r\n                                {1}.TipoAnagrafica, {1}.IdAnagrafica, RagioneSociale,\r\n                                {1}.ImportoDare, {1}.ImportoDareVB, {1}.ImportoAvere, {1}.ImportoAvereVB, {1}.Annotazioni, {1}.StatoEffetto, {1}.IdTipologiaPagamento, {1}.RigaModificata,\r\n                                {1}.DescrizionePagamento, {1}.Divisa, {1}.TipoRata, {1}.RataDaInsoluto, {1}.EffettoARischio, {1}.LinkApertura, {1}.RataApertura, {1}.CodCausale, {1}.IdPrimaNota, \r\n                                {1}.Provvisoria, {1}.TipoRegIva, {1}.ImportoIrpefVB, {1}.SegnoIVA  \r\n                                INTO {0} FROM {1} \r\n                                LEFT JOIN COGScadenze CHIU ON {1}.IdScadenza = CHIU.LinkApertura AND {1}.NrRata = CHIU.RataApertura\r\n                                WHERE NOT ({1}.IdScadenza = @idScadenzaSel AND {1}.NrRata = @nrRataSel) \r\n                                    AND (({1}.TipoRata = 0 AND ISNULL(CHIU.LinkApertura,0) = 0) OR ({1}.TipoRata = 1 AND {1}.LinkApertura = @idScadenzaSel AND {1}.RataApertura = @nrRataSel)) \r\n                                    AND {1}.Divisa = @divisaApertura ", TempTablePlaceHolder, tmpTableName);

            //Scelgo le rate che sono di segno opposto
            if (current.Dare - current.Avere > 0)
            {
                // The current row has a net debit, for example Dare 100 and Avere 0, so only rows
                // with a net credit are kept.
                sqlQuery.AppendFormat("AND {0}.ImportoDare - {0}.ImportoAvere < 0 ", tmpTableName);
            }
            else
            {
                // A net credit or zero on the current row, for example Dare 0 and Avere 50, keeps
                // only rows with a net debit. Because both filters are strict, a row whose Dare
                // equals its Avere is never a candidate.
                sqlQuery.AppendFormat("AND {0}.ImportoDare - {0}.ImportoAvere > 0 ", tmpTableName);
            }

            DataDB database = DataDBFactory.DBCreate();

            return CreateTempTable<RigaTemporaneoScadenzeManutenzione>("Scadenze", sqlQuery.ToString(), param);
        }

        /// <summary>
        /// Adds a warning, not an error, when Avere is non-zero and Scostamento is positive, or
        /// when Dare is non-zero and Scostamento is negative.
        /// </summary>
        private void CheckScostamento(MessageList messageList)
        {
            if ((Entity.Avere != 0 && Entity.Scostamento > 0) || (Entity.Dare != 0 && Entity.Scostamento < 0))
            {
                messageList.Add(new MessageItem("Il Totale Chiusure è superiore al Totale Apertura.", 1, MessageType.Warning));
            }
        }
        
        /// <summary>
        /// Writes the selection back into Scadenze, matching rows on IdScadenza and NrRata.
        /// Selected rows become closures (tiporata 1) of the opening given by IdScadenzaApertura
        /// and NrRataApertura, and take DataScadenza from the working table. Unselected rows are
        /// unlinked. Rows of Scadenze that are absent from AperturePeriodo are left untouched.
        /// </summary>
        private void Confirm()
        {
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@idScadenzaApertura", DataType.Int, Entity.IdScadenzaApertura));
            param.Add(new DataParameter("@nrRataApertura", DataType.Int, Entity.NrRataApertura));

            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.AppendFormat("UPDATE {0} SET DataScadenza = {1}.DataScadenza, tiporata = 1, Linkapertura = @idScadenzaApertura, RataApertura = @nrRataApertura, TempTableColumnState = 2, RigaModificata = {1}.RigaModificata" +
                                "\r\n                                FROM {0}" +
                                "\r\n                                INNER JOIN {1} ON {0}.IdScadenza = {1}.IdScadenza AND {0}.NrRata = {1}.NrRata" +
                                "\r\n                                WHERE {1}.IsSelected = 1", Entity.Scadenze.TableName, Entity.AperturePeriodo.TableName);

            DataDB dataDb = DataDBFactory.DBCreate();

            dataDb.ExecuteCommand(sqlQuery.ToString(), param);
            // The builder is reused, so it must be cleared; otherwise the second UPDATE would be
            // appended to the first.
            sqlQuery.Clear();
            sqlQuery.AppendFormat("UPDATE {0} SET tiporata = 0, Linkapertura = 0, RataApertura = 0, TempTableColumnState = 2, RigaModificata = {1}.RigaModificata" +
                                "\r\n                                FROM {0}" +
                                "\r\n                                INNER JOIN {1} ON {0}.IdScadenza = {1}.IdScadenza AND {0}.NrRata = {1}.NrRata" +
                                "\r\n                                WHERE {1}.IsSelected = 0", Entity.Scadenze.TableName, Entity.AperturePeriodo.TableName);
            dataDb.ExecuteCommand(sqlQuery.ToString(), param);

            // Refresh comes after both updates so the client sees the rewritten links.
            Refresh(Entity.Scadenze);
        }
    } 
}
