/*
 * Reads a fixed-asset movement by joining the header in CSPCespitiMovTesta to its rows in
 * CSPCespitiMovRighe, and maps the result onto MovimentoCespite. The WHERE clause is chosen
 * according to which parameters the caller supplied.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{
    public class MovimentoCespiteDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(MovimentoCespite);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.EstroAF.DataDB dataDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Clear();
            sb.Append("SELECT MT.IdMovCespite, IdRiga, DataReg, CodCausale, Qta, Valore, ValoreBil, MT.Commento " + 
                        "FROM CSPCespitiMovTesta MT " + 
                        "INNER JOIN CSPCespitiMovRighe MR ON MT.IdMovCespite = MR.IdMovCespite ");

            // The movement id takes precedence, and the idDoc/codCespite pair is used only when
            // both are present. If neither case applies, no WHERE clause is appended and the query
            // runs over all joined movement rows.
            if (Parameters.FindByName("idMovCespite") != null)
                sb.Append("WHERE MT.IdMovCespite = @idMovCespite");
            else if(Parameters.FindByName("idDoc") != null && Parameters.FindByName("codCespite") != null)
                sb.Append("WHERE IdDoc = @idDoc AND CodCespite = @codCespite");
            
            return dataDB.ExecuteRead<MovimentoCespite>(sb.ToString(), this.Parameters);
        }
    }
}
