/*
 * Prepares a new profiling-values card: Read proposes the next profiling code from the current
 * maximum CodValProfilazione in CRMValProfilazioneTeste and seeds one default row.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
    public class ValoriProfilazioneEngine : CardEngineBase
    {
        #region constructor
        protected ValoriProfilazioneEngine(String item)
            : base(item)
        {
        }
        protected ValoriProfilazioneEntity Entity
        {
            get { return (ValoriProfilazioneEntity)mBusinessEntity; }
        }
        #endregion

        #region Read con valori di default
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.ValoreProfilazione = ProssimoValoreProfilazione();
            RigaValoriProfilazione riga = Entity.RigheValoriProfilazione.CreateRow();
            Entity.RigheValoriProfilazione.Add(riga);
            // Every new card starts with this single row, with value 1 described as "Nessuna".
            riga.Valore = 1;
            riga.Descrizione = "Nessuna";
            return Entity;
        }
        /// <summary>
        /// Returns the highest existing CodValProfilazione plus one, so a maximum of 7 gives 8.
        /// </summary>
        private Int32 ProssimoValoreProfilazione()
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sql.Append("SELECT MAX(CodValProfilazione) AS NuovoCodValProfilazione FROM CRMValProfilazioneTeste");
            DataTable valProf = new DataTable();
            db.ExecuteRead(valProf, sql.ToString());
            if (valProf.Rows.Count > 0)
            {
                return valProf.Rows[0].GetField<Int32>("NuovoCodValProfilazione") + 1;
            }
            else
            {
                // Reached only when the query returns no row, so numbering then starts at 1.
                return 1;
            }
        }
        #endregion
    }
}
