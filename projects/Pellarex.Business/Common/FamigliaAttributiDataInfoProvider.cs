/*
 * Builds the attribute list of an attribute family and stores it in FamigliaAttributi.Attributi.
 * It reads MAGFamigliaAttributiRighe either through an article or directly by family code. Both
 * paths order the rows by NrRiga and map each one to an Attributo.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    public class FamigliaAttributiDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(FamigliaAttributi);
        }
        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.Common.FamigliaAttributi edi = new FamigliaAttributi();
            Pellarex.EstroAF.DataParameters dataParameters = this.Parameters;
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            // The presence of an Articolo parameter decides the path, and it wins over Codice.
            // With Articolo, the family is the one the article references in
            // MAGAnagraficaArticoli. Because of the INNER JOIN, an article whose family code
            // matches no rows yields an empty list of attributes.
            if (dataParameters.Contains("Articolo"))
            {
                sbSQL.Append("SELECT R.*\r\n" +
                             "                             FROM MAGAnagraficaArticoli A\r\n" +
                             "                             INNER JOIN MAGFamigliaAttributiRighe R\r\n" +
                                "                                ON A.CodFamigliaAttributo = R.CodFamigliaAttributo\r\n" +
                             "                             WHERE A.CodArt = @Articolo\r\n" +
                             "                             ORDER BY R.NrRiga");
                edi.Attributi = dataDB.ExecuteRead<List<Attributo>>(sbSQL.ToString(), dataParameters);
            }
            else
            {
                // Without Articolo, the @Codice parameter must name the family directly.
                sbSQL.Append("SELECT * FROM MAGFamigliaAttributiRighe WHERE CodFamigliaAttributo = @Codice ORDER BY NrRiga");
                edi.Attributi = dataDB.ExecuteRead<List<Attributo>>(sbSQL.ToString(), dataParameters);
            }
            return edi;
        }
    }
}
