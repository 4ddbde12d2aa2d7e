/*
 * Loads depositi from MAGDepositi, either one by code or the list of fiscal ones belonging to a
 * magazzino. The single read can also compare its magazzino with that of a previous deposito code,
 * flagging whether the magazzino changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class DepositoDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Metodi protetti

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Deposito);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append("SELECT * FROM MAGDepositi WHERE CodDep = @CodDeposito ");
            DataDB dataDB = DataDBFactory.DBCreate();

            // The comparison runs only when CodDepositoPrecedente is present and not blank.
            // Otherwise a plain read by CodDeposito is returned.
            if (Parameters.Contains("CodDepositoPrecedente") && !String.IsNullOrWhiteSpace(Parameters.FindByName("CodDepositoPrecedente").Value.ToString()))
            {
                var dtMagazzino = new System.Data.DataTable();
                var depositoCorrente = dataDB.ExecuteRead<Deposito>(sbSQL.ToString(), Parameters);
                if (depositoCorrente.IsValid)
                {
                    sbSQL.Clear();
                    sbSQL.Append("SELECT CodMag FROM MAGDepositi WHERE CodDep = @CodDepositoPrecedente ");
                    dataDB.ExecuteRead(dtMagazzino, sbSQL.ToString(), Parameters);
                    // Only the first row is read, so the previous code must match a row in
                    // MAGDepositi for this index to succeed.
                    string codMagPrecedente = dtMagazzino.Rows[0].GetField<string>("CodMag");

                    // Both sides are upper-cased, so 'mag1' against 'MAG1' counts as unchanged and
                    // leaves MagazzinoModificato false.
                    depositoCorrente.MagazzinoModificato = depositoCorrente.Magazzino.ToUpper() != codMagPrecedente.ToUpper();
                }
                return depositoCorrente;
            }

            return dataDB.ExecuteRead<Deposito>(sbSQL.ToString(), Parameters);
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            // The base result is discarded; only the query below forms the array.
            base.CreateEDIArray(ediName);
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            StringBuilder query = new StringBuilder();

            // Leggiamo i depositi
            parameters.Add(new DataParameter("@CodMagazzino", DataType.String, Parameters.FindByName("codMagazzino").Value));
            query.Clear();
            // Only depositi with a nonzero Fiscale flag are returned. The magazzino code comes
            // from the caller's codMagazzino parameter, rebound as @CodMagazzino in a separate
            // parameter set.
            query.Append("SELECT * FROM MAGDepositi WHERE Fiscale <> 0 AND CodMag = @CodMagazzino ");
            EntityDataInfoBase[] result = db.ExecuteRead<List<Deposito>>(query.ToString(), parameters).ToArray();

            return result;
        }

        #endregion
    }
}
