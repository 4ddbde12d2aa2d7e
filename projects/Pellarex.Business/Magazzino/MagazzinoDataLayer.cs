/*
 * Resolves warehouse lookups: the stock movement id for a document, and variant and coordinate ids
 * from their descriptions and back. Each method opens its own DataDB from DataDBFactory and runs
 * one parameterized SELECT. Only the first row returned is read, and a miss yields 0 for an id or
 * null for a description.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The constructor is protected, so only derived types create instances.
    /// </summary>
    public class MagazzinoDataLayer : DataLayerBase
    {
        #region Cstor

        protected MagazzinoDataLayer(String itemName) : base(itemName) { }

        #endregion

        #region Metodi

        /// <summary>
        /// Finds the MAGMovTeste header by document id and document type together. A miss returns
        /// 0. If several headers match, the first row returned wins, and with no ORDER BY that
        /// order is not fixed.
        /// </summary>
        public int GetIdMovMag(TipologiaDocumento tipologiaDocumento, int idDocumento)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
            par.Add(new DataParameter("@TipoDoc", DataType.Int, tipologiaDocumento));

            sb.Append("SELECT IdMovMag ");
            sb.Append("FROM MAGMovTeste ");
            sb.Append("WHERE IdDoc = @IdDoc AND ");
            sb.Append("TipoDocumento = @TipoDoc ");

            DataTable OutputTable = new DataTable();
            db.ExecuteRead(OutputTable, sb.ToString(), par);

            if (OutputTable.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(OutputTable.Rows[0], "IdMovMag");
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Matches on the exact Descrizione across all MAGVariantiRighe rows, with no other filter.
        /// When two variants share a description, the first row returned decides the id.
        /// </summary>
        public int GetVarianteId(String variante)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable OutputTable = new DataTable();
            
            sb.Clear();
            sb.Append("SELECT IdVariante ");
            sb.Append("FROM MAGVariantiRighe ");
            sb.Append("WHERE Descrizione = @Variante ");

            db.ExecuteRead(OutputTable, sb.ToString(),
                        new DataParameter("@Variante", DataType.String, variante));

            if (OutputTable.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(OutputTable.Rows[0], "IdVariante");
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reverse of GetVarianteId: returns null for an unknown id, so callers must test for null
        /// before using the text.
        /// </summary>
        public String GetVarianteDescrizione(int idVariante)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable OutputTable = new DataTable();

            sb.Clear();
            sb.Append("SELECT Descrizione ");
            sb.Append("FROM MAGVariantiRighe ");
            sb.Append("WHERE IdVariante = @IdVariante ");

            db.ExecuteRead(OutputTable, sb.ToString(),
                        new DataParameter("@IdVariante", DataType.Int, idVariante));

            if (OutputTable.Rows.Count > 0)
            {
                return DataTableHelper.GetField<string>(OutputTable.Rows[0], "Descrizione");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A coordinate matches when its type equals the requested one or is 0, so type-0 rows
        /// serve every axis. For example, asking for an X coordinate also finds a row stored with
        /// TipoCoordinata 0.
        /// </summary>
        public int GetCoordinataId(String coordinata, TipoCoordinata tipoCoordinata)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable OutputTable = new DataTable();
            DataParameters par = new DataParameters();

            sb.Append("SELECT IdCoordinata ");
            sb.Append("FROM MAGCoordinate ");
            sb.Append("WHERE Descrizione = @Coordinata ");
            sb.Append("AND (TipoCoordinata = @TipoCoordinata OR TipoCoordinata = 0) ");

            par.Add(new DataParameter("Coordinata", DataType.String, coordinata));
            // The enum is cast to int so it binds as an integer parameter.
            par.Add(new DataParameter("TipoCoordinata", DataType.Int, (int)tipoCoordinata));

            db.ExecuteRead(OutputTable, sb.ToString(), par);

            if (OutputTable.Rows.Count > 0)
            {
                return DataTableHelper.GetField<int>(OutputTable.Rows[0], "IdCoordinata");
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Looks up by id alone, so the coordinate type is neither needed nor checked. An unknown
        /// id returns null.
        /// </summary>
        public String GetCoordinataDescrizione(int idCoordinata)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable OutputTable = new DataTable();

            sb.Append("SELECT Descrizione ");
            sb.Append("FROM MAGCoordinate ");
            sb.Append("WHERE IdCoordinata = @IdCoordinata ");

            db.ExecuteRead(OutputTable, sb.ToString(),
                new DataParameter("IdCoordinata", DataType.Int, idCoordinata));

            if (OutputTable.Rows.Count > 0)
            {
                return DataTableHelper.GetField<string>(OutputTable.Rows[0], "Descrizione");
            }
            else
            {
                return null;
            }
        }

        #endregion
    }
}
