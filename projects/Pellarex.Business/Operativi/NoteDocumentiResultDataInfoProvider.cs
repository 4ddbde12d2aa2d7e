/*
 * Gathers the header and footer notes of several documents into one NoteDocumentiResult. CreateEDI
 * makes an empty result in mEntityInstance. For each id in the request's IdDocumentoList,
 * LeggiNoteDocumento reads NoteTesta and NoteCoda from the family's document footer table and
 * appends them to that shared result. The notes therefore appear in the order of the ids.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Operativi
{
    public class NoteDocumentiResultDataInfoProvider : EntityDataInfoProviderBase
    {
        protected NoteDocumentiResult mEntityInstance;
        protected override Type GetEDIType(string EDIName) => typeof(NoteDocumentiResult);
        protected override Type GetGenericParameterType(string ediName) => null;
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            var entityFilter = this.EDIParam as NoteDocumentiParamEntity;

            this.mEntityInstance = CreateEntityInstance();

            FillNoteDocumenti(entityFilter);

            return this.mEntityInstance;
        }

        private NoteDocumentiResult CreateEntityInstance() => new NoteDocumentiResult();

        private void FillNoteDocumenti(NoteDocumentiParamEntity parametri)
        {
            // Each id costs one query, and a repeated id appends its notes twice.
            foreach (int idDoc in parametri.IdDocumentoList)
                LeggiNoteDocumento(parametri.TipoFamiglia, idDoc);
        }

        private void LeggiNoteDocumento(TipoFamigliaDocumento tipoFamiglia, int idDocumento)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();

            DataParameters parmaters = new DataParameters();

            sql.Append($"SELECT NoteTesta, NoteCoda ");
            // The active-cycle family reads ATTDocCoda; every other family reads PASDocCoda.
            sql.Append($"FROM {(tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda")} ");
            sql.Append($"WHERE IdDoc = @IdDoc ");

            parmaters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));

            DataTable dt = new DataTable();

            db.ExecuteRead(dt, sql.ToString(), parmaters);

            // A document with no footer row adds nothing.
            if (dt.Rows.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[0], "NoteTesta")))
                {
                    // Blank notes are skipped, and a newline is added only when text is already
                    // present; for example, notes "A", blank, "B" give "A", newline, "B".
                    if (!string.IsNullOrWhiteSpace(this.mEntityInstance.NoteTesta))
                        this.mEntityInstance.NoteTesta += Environment.NewLine + DataTableHelper.GetField<string>(dt.Rows[0], "NoteTesta");
                    else
                        this.mEntityInstance.NoteTesta = DataTableHelper.GetField<string>(dt.Rows[0], "NoteTesta");
                }
                if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[0], "NoteCoda")))
                {
                    if (!string.IsNullOrWhiteSpace(this.mEntityInstance.NoteCoda))
                        this.mEntityInstance.NoteCoda += Environment.NewLine + DataTableHelper.GetField<string>(dt.Rows[0], "noteCoda");
                    else
                        this.mEntityInstance.NoteCoda = DataTableHelper.GetField<string>(dt.Rows[0], "NoteCoda");
                }
            }
        }
    }
}
