using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Consolidati
{
    public class PartecipazioniDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(Partecipazioni);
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
            var ediEntity = context.ExecuteRead<Partecipazioni>(this.CercaTesta(), this.Parameters);

            if (ediEntity == null)
            {
                // Se non ho la testata, non può morire
                ediEntity = new Partecipazioni();
            }
            else
            {
                // Altrimenti leggo le righe
                ediEntity.SetRighe(context.ExecuteRead<List<PartecipazioniRighe>>(this.CercaRighe(), this.Parameters));
            }

            return ediEntity;
        }

        private string CercaTesta()
        {
            // Create the query
            var strRead = new StringBuilder();
            // TOP 1 keeps a single header despite one joined line per row. Because the join is
            // left, a header without rows is still found.
            strRead.Append("SELECT TOP 1 CNSPartecipazioniTeste.* ");
            strRead.Append("FROM CNSPartecipazioniTeste ");
            strRead.Append("LEFT JOIN CNSPartecipazioniRighe ON CNSPartecipazioniTeste.IdPartecipazione = CNSPartecipazioniRighe.IdPartecipazione ");
            strRead.Append("WHERE CNSPartecipazioniTeste.IdPartecipazione = @IdPartecipazione ");

            return strRead.ToString();
        }

        private string CercaRighe()
        {
            // Create the query
            var strRead = new StringBuilder();
            strRead.Append("SELECT *");
            strRead.Append("FROM CNSPartecipazioniRighe ");
            strRead.Append("WHERE IdPartecipazione = @IdPartecipazione ");
            strRead.Append("ORDER BY NrRiga");

            return strRead.ToString();
        }
    }
}
