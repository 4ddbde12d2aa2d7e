/*
 * Reads one product under assistance from CRMProdotti by IdProdotto and returns it as a
 * ProdottiInAssistenza. The row carries its article, typology, family, class, brand and model
 * codes and three IdAnagrafica links. GetEDIType ignores its argument, and GetGenericParameterType
 * returns null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class ProdottiInAssistenzaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ProdottiInAssistenza);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT IdProdotto, Descrizione, CodArt, CodTipologiaProdotto, CodFamiglia, CodClasse, ");
            sqlString.Append("CodMarca, CodModello, IdAnagrafica, IdAnagraficaFornitore, IdAnagraficaFornitoreInst ");
            sqlString.Append("FROM CRMProdotti ");
            // IdProdotto must be set in the inherited Parameters before CreateEDI runs.
            sqlString.Append("WHERE IdProdotto = @IdProdotto ");

            return DataDBFactory.DBCreate().ExecuteRead<ProdottiInAssistenza>(sqlString.ToString(), parameters);
        }
    }
}
