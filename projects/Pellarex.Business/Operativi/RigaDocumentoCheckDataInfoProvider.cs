/*
 * Checks whether a document row has been fulfilled into another document by looking up its
 * fulfilment links. Parameters supply the row's document type, document id and row number, plus
 * the family that picks between the ATT and PAS fulfilment tables. The first linked row found is
 * read into a CancellaRigaDocumentoCheck with that document's type description, number and row
 * number.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class RigaDocumentoCheckDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName) => typeof(CancellaRigaDocumentoCheck);

        protected override EntityDataInfoBase CreateEDI(string entityName) => CreaCancellaRigaDocumentoCheck(this.Parameters);
        protected override Type GetGenericParameterType(string ediName) => null;

        private EntityDataInfoBase CreaCancellaRigaDocumentoCheck(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();

            // TipoDocumento is read both as int for the query and as TipologiaDocumento for the
            // order test below.
            TipoFamigliaDocumento tipoFamiglia = (TipoFamigliaDocumento)parameters["TipoFamiglia"].Value;

            DataParameters pDoc = new DataParameters();

            pDoc.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)parameters["TipoDocumento"].Value));
            pDoc.Add(new DataParameter("@IdDocumento", DataType.Int, (int)parameters["IdDocumento"].Value));
            pDoc.Add(new DataParameter("@IdRiga", DataType.Int, (int)parameters["IdRiga"].Value));

            var entity = db.ExecuteRead<CancellaRigaDocumentoCheck>(tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? LeggiRigheDocumentoCicloAttivo() : LeggiRigheDocumentoCicloPassivo(), pDoc);

            // For an order whose first lookup returns an entity with IsValid false, the PAS tables
            // are searched too. The second result replaces the first, whatever it holds.
            if ((TipologiaDocumento)parameters["TipoDocumento"].Value == TipologiaDocumento.Ordine && !entity.IsValid)
                entity = db.ExecuteRead<CancellaRigaDocumentoCheck>(LeggiRigheDocumentoCicloPassivo(), pDoc);

            return entity;
        }

        /// <summary>
        /// The fulfilment detail ties each fulfilled row (IdDoc, IdRiga) to its source row through
        /// the Link columns. TOP 1 keeps a single match when several rows were fulfilled from the
        /// same source.
        /// </summary>
        private string LeggiRigheDocumentoCicloAttivo()
        {
            StringBuilder sqlQuery = new StringBuilder("");

            sqlQuery.Append("SELECT TOP 1 TD.Descrizione, T.NumeroDocumento, R.NrRiga ");
            sqlQuery.Append("FROM ATTDocDettaglioEvasione DE ");
            sqlQuery.Append("INNER JOIN ATTDocRighe R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga ");
            sqlQuery.Append("INNER JOIN ATTDocTeste T ON R.IdDoc = T.IdDoc ");
            sqlQuery.Append("INNER JOIN STDTipologieDocumento TD ON T.TipoDocumento = TD.TipoDocumento ");
            sqlQuery.Append("WHERE DE.TipoDocumentoLink = @TipoDocumento AND ");
            sqlQuery.Append("DE.IdDocumentoLink = @IdDocumento AND ");
            sqlQuery.Append("DE.IdRigaLink = @IdRiga ");

            return sqlQuery.ToString();
        }
        /// <summary>
        /// Same query as the active-cycle one, over the PAS tables.
        /// </summary>
        private string LeggiRigheDocumentoCicloPassivo()
        {
            StringBuilder sqlQuery = new StringBuilder("");

            sqlQuery.Append("SELECT TOP 1 TD.Descrizione, T.NumeroDocumento, R.NrRiga ");
            sqlQuery.Append("FROM PASDocDettaglioEvasione DE ");
            sqlQuery.Append("INNER JOIN PASDocRighe R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga ");
            sqlQuery.Append("INNER JOIN PASDocTeste T ON R.IdDoc = T.IdDoc ");
            sqlQuery.Append("INNER JOIN STDTipologieDocumento TD ON T.TipoDocumento = TD.TipoDocumento ");
            sqlQuery.Append("WHERE DE.TipoDocumentoLink = @TipoDocumento AND ");
            sqlQuery.Append("DE.IdDocumentoLink = @IdDocumento AND ");
            sqlQuery.Append("DE.IdRigaLink = @IdRiga ");

            return sqlQuery.ToString();
        }
    }
}
