/*
 * Backs a dashboard of received electronic invoice files stored in TELFattElettronicaPAS. Read
 * sets fixed property codes and loads the accounting-entry property configured in the company
 * parameters. Refresh fills the RigheDocumentiRicevuti temp table through a stored procedure.
 * MarcaImportato and SalvaFileXML both read the rows flagged IsSelected from that table and pass
 * their IdFile values to SQL as one comma-joined parameter split by FUNSPLIT. MarcaImportato then
 * sets Importato and refreshes, while SalvaFileXML returns each file's name and content, so a
 * Refresh must have created the temp table first.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Operativi
{
    public class CruscottoFatturazioneElettronicaEngine : ActionViewEngineBase
    {
        protected CruscottoFatturazioneElettronicaEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// A direct cast, so it throws if mEntity is not this entity type.
        /// </summary>
        public CruscottoFatturazioneElettronicaEntity Entity
        {
            get { return (CruscottoFatturazioneElettronicaEntity)mEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.CodiceProprietaFatture = "PFRC";
            Entity.CodiceProprietaNote = "PNCR";

            ParametriAzienda paramAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // CodProprietaPNDocumento has to be set here because the next line looks up the
            // property by that code.
            Entity.CodProprietaPNDocumento = paramAzienda.ProprietaPrimaNoteFattElettronica;
            Entity.ProprietaPrimaNota = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.CodProprietaPNDocumento);
            return Entity;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // Only MarcaImportato requires a selection in this check.
            if ("MarcaImportato".Equals(action))
            {
                if (GetRigheSelezionate().Count() == 0)
                {
                    messageList.Add(new MessageItem("Selezionare almeno una riga su cui effettuare l'operazione ", -1));
                }
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Parameters are built for the action name and handed to the handler, which may add
            // its own entries.
            DataParameters parameters = Entity.GetDataParameters(actionName);
            switch (actionName)
            {
                case "Refresh":
                    Action_Refresh(result, parameters);
                    break;
                case "MarcaImportato":
                    Action_MarcaImportato(result, parameters);
                    break;
                case "SalvaFileXML":
                    Action_SalvaFileXML(result, parameters);
                    break;
                default:
                    // Any action name other than the three handled ones throws.
                    throw new NotImplementedException();
            }
            return result;
        }
        private void Action_MarcaImportato(ResultEntity result, DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            // Selected IdFile values 5, 9 and 14 become the single string "5,9,14", which FUNSPLIT
            // turns back into rows for the IN clause.
            parameters.Add(new DataParameter("@IdFileSelezionati", DataType.String, string.Join(",", GetRigheSelezionate().Select(r => r.IdFile))));

            //imposto i flag di importato
            sb.Clear();
            sb.Append("UPDATE TELFattElettronicaPAS ");
            sb.Append("SET Importato = 1  ");
            sb.Append("WHERE IdFile IN  (SELECT Valore FROM FUNSPLIT(@IdFileSelezionati, ',')) ");
            db.ExecuteCommand(sb.ToString(), parameters);

            // Fresh "Refresh" parameters are built instead of reusing these, which now carry
            // @IdFileSelezionati.
            DataParameters refreshParameters = Entity.GetDataParameters("Refresh");
            Action_Refresh(result, refreshParameters);
        }
        /// <summary>
        /// Re-reads the temp table on every call, so CheckEntity and each action query the current
        /// selection separately.
        /// </summary>
        private List<RigaDocumentiRicevuti> GetRigheSelezionate()
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql = string.Format("SELECT * FROM {0} WHERE IsSelected = {1}", Entity.RigheDocumentiRicevuti.TableName, 1);//1 = true
            return db.ExecuteRead<List<RigaDocumentiRicevuti>>(sql);
        }

        private void Action_SalvaFileXML(ResultEntity result, DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            parameters.Add(new DataParameter("@IdFileSelezionati", DataType.String, string.Join(",", GetRigheSelezionate().Select(r => r.IdFile))));
            sb.Clear();
            sb.Append("SELECT NomeFile, Contenuto FROM TELFattElettronicaPAS ");
            sb.Append("WHERE IdFile IN  (SELECT Valore FROM FUNSPLIT(@IdFileSelezionati, ',')) ");
            // The files are kept on the entity and also returned in the result under the key
            // ListaFileXML.
            Entity.ListaFileXML = db.ExecuteRead<List<RigaFileXML>>(sb.ToString(), parameters);
            result.Data.Add("ListaFileXML", Entity.ListaFileXML);
        }

        private void Action_Refresh(ResultEntity result, DataParameters parameters)
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            // Recreates the temp table, ordered by reception date, document date and IdFile.
            TempTable table = CreateTempTableSP<RigaDocumentiRicevuti>("RigheDocumentiRicevuti", "TELGetDocumentiFatturaPassiva", parameters, "DataRicezione, DataDocumento, IdFile");
            result.Data.Add(table);
        }
    }
}
