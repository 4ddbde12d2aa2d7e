using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class AmmortamentiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Ammortamenti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }


        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Create the context
            var context = DataDBFactory.DBCreate();

            // Lettura della testata
            var ediEntity = context.ExecuteRead<Ammortamenti>(this.CercaTesta(), this.Parameters);

            if (ediEntity == null)
            {
                // Se non ho la testata, non può morire
                ediEntity = new Ammortamenti();
            }
            else
            {
                // Altrimenti leggo le righe
                ediEntity.SetRighe(context.ExecuteRead<List<AmmortamentiRighe>>(this.CercaRighe(), this.Parameters));
            }

            return ediEntity;
        }

        private string CercaTesta()
        {
            // Create the query
            var strRead = new StringBuilder();
            // TOP 1 keeps a single header even though the join yields one line per row. Because
            // the join is left, a header with no rows is still found.
            strRead.Append("SELECT TOP 1 CNSAmmortamentiTeste.* ");
            strRead.Append("FROM CNSAmmortamentiTeste ");
            strRead.Append("LEFT JOIN CNSAmmortamentiRighe ON CNSAmmortamentiTeste.IdCespite = CNSAmmortamentiRighe.IdCespite ");
            strRead.Append("WHERE CNSAmmortamentiTeste.IdCespite = @IdCespite ");

            return strRead.ToString();
        }

        private string CercaRighe()
        {
            // Create the query
            var strRead = new StringBuilder();
            // The left join keeps rows whose CodPeriodo has no match in CNSPeriodi; their period
            // type and dates come back NULL.
            strRead.Append("SELECT CNSAmmortamentiRighe.*, TipoPeriodo = CNSPeriodi.Tipo, InizioPeriodo = CNSPeriodi.DataInizio, FinePeriodo = CNSPeriodi.DataFine ");
            strRead.Append("FROM CNSAmmortamentiRighe ");
            strRead.Append("LEFT JOIN CNSPeriodi ");
            strRead.Append("ON CNSAmmortamentiRighe.CodPeriodo = CNSPeriodi.CodPeriodo ");
            strRead.Append("WHERE IdCespite = @IdCespite ");
            strRead.Append("ORDER BY NrRiga");

            return strRead.ToString();
        }
    }
}
