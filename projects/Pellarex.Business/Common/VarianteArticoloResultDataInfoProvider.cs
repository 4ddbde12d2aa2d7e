/*
 * Finds the variant ids of an article that match given variant descriptions. The query expands
 * each of the article's five variant categories into its value rows and filters them by the
 * optional descriptions @Variante1 to @Variante5. The first matching combination is mapped onto
 * VarianteArticoloResult.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    public class VarianteArticoloResultDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(VarianteArticoloResult);
        }

        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            // Each category slot is joined from MAGArticoliVarianti to MAGVariantiTeste and then
            // to every MAGVariantiRighe row of that category. The joins therefore yield one row
            // per combination of values: two categories with 3 and 4 values give 12 rows. For a
            // slot with no category, the LEFT JOINs leave VRn null, so only a blank filter lets
            // that row through. TOP 1 returns a single surviving combination.
            string strSQL = (
                "SELECT TOP 1 AV.CodArt, IdVariante1 = VR1.IdVariante, IdVariante2 = VR2.IdVariante, IdVariante3 = VR3.IdVariante, \r\n" + 
                                "\t                            IdVariante4 = VR4.IdVariante, IdVariante5 = VR5.IdVariante \r\n" +  
                            "                            FROM MAGArticoliVarianti AV\r\n" +
                            "                            LEFT JOIN MAGVariantiTeste VT1 ON AV.CodCategoriaVariante1= VT1.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiTeste VT2 ON AV.CodCategoriaVariante2= VT2.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiTeste VT3 ON AV.CodCategoriaVariante3= VT3.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiTeste VT4 ON AV.CodCategoriaVariante4= VT4.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiTeste VT5 ON AV.CodCategoriaVariante5= VT5.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiRighe VR1 ON VT1.CodCategoriaVariante = VR1.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiRighe VR2 ON VT2.CodCategoriaVariante = VR2.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiRighe VR3 ON VT3.CodCategoriaVariante = VR3.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiRighe VR4 ON VT4.CodCategoriaVariante = VR4.CodCategoriaVariante\r\n" +
                            "                            LEFT JOIN MAGVariantiRighe VR5 ON VT5.CodCategoriaVariante = VR5.CodCategoriaVariante\r\n" +
                            "                            WHERE CodArt = @Articolo AND \r\n" + 
                                "\t                            ((VR1.Descrizione = @Variante1 OR ISNULL(@Variante1,'') = '') AND\r\n" +
                                    "                                 (VR2.Descrizione = @Variante2 OR ISNULL(@Variante2,'') = '') AND\r\n" +
                                    "\t                             (VR3.Descrizione = @Variante3 OR ISNULL(@Variante3,'') = '') AND\r\n" + 
                                    "                                 (VR4.Descrizione = @Variante4 OR ISNULL(@Variante4,'') = '') AND\r\n" + 
                                    "                                 (VR5.Descrizione = @Variante5 OR ISNULL(@Variante5,'') = '') )");
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
                
            // In the filter, a null or empty @VarianteN acts as a wildcard through
            // ISNULL(@VarianteN,'') = ''. For example, @Variante1 = 'Rosso' with the other four
            // blank keeps every combination whose first value is described as Rosso. All five
            // parameters and @Articolo must still be present in Parameters, because the SQL refers
            // to each of them.
            return dataDB.ExecuteRead<VarianteArticoloResult>(strSQL.ToString(), this.Parameters);
        }
    }
}
