/*
 * Resolves an article barcode into its variant values. One query finds the
 * MAGArticoliVariantiBarcode row matching @Articolo and @TextCode and maps up to five variant ids,
 * with their descriptions, onto BarCodeVarianteResult.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    public class BarCodeVarianteResultDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(BarCodeVarianteResult);
        }

        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            // Each of the five variant slots is joined separately to MAGVariantiRighe with a LEFT
            // JOIN, so an unused slot yields a null id and description instead of dropping the
            // barcode row. For example, a barcode using two variants returns values in
            // IdVariante1/2 and Variante1/2, and nulls in slots 3 to 5. The ids are read from VR,
            // not AV, so they are null whenever no matching variant row exists. TOP 1 keeps a
            // single row.
            string strSQL = (
                "SELECT TOP 1 AV.CodArt, IdVariante1 = VR1.IdVariante, IdVariante2 = VR2.IdVariante, IdVariante3 = VR3.IdVariante, \r\n" + 
                                "\t                            IdVariante4 = VR4.IdVariante, IdVariante5 = VR5.IdVariante,\r\n" + 
                                "                                Variante1 = VR1.Descrizione, Variante2 = VR2.Descrizione, Variante3 = VR3.Descrizione, \r\n" +
                                "\t                            Variante4 = VR4.Descrizione, Variante5 = VR5.Descrizione\r\n" +
                            "                            FROM MAGArticoliVariantiBarcode AV\r\n" +
                                "                                LEFT JOIN MAGVariantiRighe VR1 ON AV.IdVariante1 = VR1.IdVariante\r\n" +
                                "                                LEFT JOIN MAGVariantiRighe VR2 ON AV.IdVariante2 = VR2.IdVariante\r\n" +
                                "                                LEFT JOIN MAGVariantiRighe VR3 ON AV.IdVariante3 = VR3.IdVariante\r\n" +
                                "                                LEFT JOIN MAGVariantiRighe VR4 ON AV.IdVariante4 = VR4.IdVariante\r\n" +
                                "                                LEFT JOIN MAGVariantiRighe VR5 ON AV.IdVariante5 = VR5.IdVariante\r\n" +
                            "                            WHERE CodArt = @Articolo AND TextCode = @TextCode ");
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            
            return dataDB.ExecuteRead<BarCodeVarianteResult>(strSQL.ToString(), this.Parameters);
                
        }
        
    }
}
