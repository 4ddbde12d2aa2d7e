/*
 * Collects the variant categories configured for an article. A query on MAGArticoliVarianti reads
 * the five category codes with their descriptions. The mapped CodiciVariantiArticolo is then
 * wrapped in a CodiceCategorieVarianti, whose IsValid flag reports whether a row was found.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{
    public class CodiciCategorieVariantiDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CodiceCategorieVarianti);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each category column gets its own alias of MAGCategorieVarianti through a LEFT JOIN.
            // An article with two categories therefore returns codes and descriptions in slots 1
            // and 2, and nulls in slots 3 to 5, rather than losing the row. @Articolo must be
            // present in the provider parameters.
            sb.Append("SELECT AV.CodCategoriaVariante1, CV1.Descrizione AS DescrizioneCategoriaVariante1,\r\n" +
                                "                                AV.CodCategoriaVariante2, CV2.Descrizione AS DescrizioneCategoriaVariante2,\r\n" +
                                "                                AV.CodCategoriaVariante3, CV3.Descrizione AS DescrizioneCategoriaVariante3,\r\n" +
                                "                                AV.CodCategoriaVariante4, CV4.Descrizione AS DescrizioneCategoriaVariante4,\r\n" +
                                "                                AV.CodCategoriaVariante5, CV5.Descrizione AS DescrizioneCategoriaVariante5\r\n" +
                        "                        FROM MAGArticoliVarianti AV \r\n" +
                        "                        LEFT JOIN MAGCategorieVarianti CV1 \r\n" +
                            "                            ON AV.CodCategoriaVariante1 = CV1.Codice \r\n" +
                        "                        LEFT JOIN MAGCategorieVarianti CV2 \r\n" +
                            "                            ON AV.CodCategoriaVariante2 = CV2.Codice \r\n" +
                        "                        LEFT JOIN MAGCategorieVarianti CV3 \r\n" +
                            "                            ON AV.CodCategoriaVariante3 = CV3.Codice \r\n" +
                        "                        LEFT JOIN MAGCategorieVarianti CV4 \r\n" +
                            "                            ON AV.CodCategoriaVariante4 = CV4.Codice \r\n" +
                        "                        LEFT JOIN MAGCategorieVarianti CV5 \r\n" +
                            "                            ON AV.CodCategoriaVariante5 = CV5.Codice \r\n" +
                        "                        WHERE CodArt = @Articolo");
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();

            CodiciVariantiArticolo ediCodiciVarianti = new CodiciVariantiArticolo();
            // The instance created on the line above is replaced by the mapped result. The null
            // check further down covers the case where no row matches @Articolo.
            ediCodiciVarianti = dataDB.ExecuteRead<CodiciVariantiArticolo>(sb.ToString(), this.Parameters);

            // The wrapper is returned in every case. Callers always get an object, even for an
            // article with no variant setup, and must read IsValid to tell the two cases apart.
            Pellarex.Common.CodiceCategorieVarianti ediCodiceCategoriVarianti = new CodiceCategorieVarianti();
            ediCodiceCategoriVarianti.CodiciCategorieVarianti = ediCodiciVarianti;

            // IsValid is set only for a non-null result; otherwise it keeps the default of
            // CodiceCategorieVarianti.
            if (ediCodiciVarianti != null) ediCodiceCategoriVarianti.IsValid = true;

            return ediCodiceCategoriVarianti;
        }
    }
}
