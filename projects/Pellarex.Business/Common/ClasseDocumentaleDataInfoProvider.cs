/*
 * Reads a document class (ClasseDocumentale) either by its id or by the name of an item linked to
 * it. CreateEDI picks the lookup from whichever parameter is present. For item names that are
 * known reports, GetIdClasseReport supplies a fixed class id, which skips the item-name join. If
 * neither IdClasse nor ItemName is present, null is returned.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per parametri di tipo ClasseDocumentale.
    /// </summary>
    public class ClasseDocumentaleDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ClasseDocumentale);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ClasseDocumentale ret = null;
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            string sqlToExecute = "";
            // IdClasse takes precedence when both parameters are given. This path also returns the
            // linked ItemName through a left join.
            if (Parameters.Contains("IdClasse"))
            {
                sqlToExecute = @"SELECT C.*, IC.ItemName FROM DMSClassi C 
                        LEFT JOIN DMSItemClasse IC ON C.IdClasse = IC.IdClasse  
                        WHERE C.IdClasse = @IdClasse";
                ret = db.ExecuteRead<ClasseDocumentale>(sqlToExecute, Parameters);
            }
            else if (Parameters.Contains("ItemName"))
            {
                // A known report name maps to a fixed id and the class is then read by that id
                // alone; for example, RptLibroGiornale gives 50.
                int IdClasse = GetIdClasseReport((string)Parameters["ItemName"].Value);
                if (IdClasse > 0)
                {
                    DataParameter param = new DataParameter("IdClasse", DataType.Int, IdClasse);
                    sqlToExecute = "SELECT * FROM DMSClassi WHERE IdClasse = @IdClasse";
                    ret = db.ExecuteRead<ClasseDocumentale>(sqlToExecute, param);
                }
                else
                {
                    // Names not in the report table give 0 and fall back to matching the item name
                    // in DMSItemClasse. Because the WHERE filters on IC, a class is found only
                    // when a matching item row exists.
                    sqlToExecute = @"SELECT C.* FROM DMSClassi C 
                                LEFT JOIN DMSItemClasse IC ON C.IdClasse = IC.IdClasse 
                                WHERE IC.ItemName = @ItemName";
                    ret = db.ExecuteRead<ClasseDocumentale>(sqlToExecute, Parameters);
                }
            }

            return ret;
        }

        /// <summary>
        /// Maps a report item name to its fixed document-class id. Matching is case-sensitive, and
        /// any other name returns 0, which CreateEDI treats as having no mapping.
        /// </summary>
        private int GetIdClasseReport(string itemName)
        {

            int ret = 0;
            switch (itemName)
            {
                case "RptLibroGiornale": ret = 50; break;
                case "RptBilancioRiclass": ret = 51; break;
                case "RptBilancioVerifica": ret = 65; break;
                case "RptBilancioContrapposto": ret = 52; break;
                case "RptRiepRegIva": ret = 53; break;
                case "RptRegVendite": ret = 54; break;
                case "RptRegAcquisti": ret = 55; break;
                case "RptRegCorrispettivi": ret = 56; break;
                case "RptRegistroIvaAlMargine": ret = 57; break;
                case "RptRegistroIvaAlMargineGlobale": ret = 58; break;
                case "RptLibroCespiti": ret = 59; break;
                case "RptSchedaContabile": ret = 60; break;
                case "RptGiornaleMag": ret = 61; break;
                case "RptValoriz": ret = 62; break;
                case "RptLibroInventari": ret = 63; break;
                case "RptCertifRitenute": ret = 64; break;
            }

            return ret;
        }
    }
}
