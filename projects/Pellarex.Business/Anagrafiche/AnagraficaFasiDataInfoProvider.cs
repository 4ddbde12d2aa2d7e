/*
 * Loads one production phase by its code. It reads the article row, limited to TipoArticolo 4,
 * left-joins that article's PrdFasi data and maps the result onto AnagraficaFasi.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaFasiDataInfoProvider : EntityDataInfoProviderBase
    {

        /// <summary>
        /// Returns the same entity type for any name passed in.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaFasi);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters p = Parameters;
            DataDB db = DataDBFactory.DBCreate();

            // Because of the left join, the article row comes back even without a matching PrdFasi
            // row, and the PrdFasi columns are then null. @CodFase must be among Parameters.
            string sql = @"SELECT CodArt, MAGAnagraficaArticoli.Descrizione, TipoFaseProduzione, CodUnMisBase, ImportoCosto, CodContoANAAcqComDefault, CodContoANACdcAcq, CodLavEsterna,PrdFasi.CodLavInterna,
                            CodContoANAAcqComDefaultRicavo, CodContoANACdcAcqRicavo
                           FROM MAGAnagraficaArticoli 
                        left join PrdFasi on MAGAnagraficaArticoli.CodArt = PrdFasi.CodFase
                        WHERE TipoArticolo = 4 AND CodArt = @CodFase";

            return db.ExecuteRead<AnagraficaFasi>(sql.ToString(), p);
        }
    }
}
