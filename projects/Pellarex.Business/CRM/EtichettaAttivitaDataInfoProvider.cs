/*
 * Reads one activity label from CRMCalendarioEtichette and returns it as an EtichettaAttivita. The
 * label can be looked up either by CodEtichetta or by the numeric LabelID.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class EtichettaAttivitaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(EtichettaAttivita);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT CodEtichetta, Descrizione, Colore, LabelID, EtichettaCalendario ");
            sqlString.Append("FROM CRMCalendarioEtichette ");
            // Two lookup modes are possible. With CodEtichetta 'A' and LabelID 0, the first branch
            // matches code 'A'. With an empty code and LabelID 7, the second branch matches
            // LabelID 7. When both are set, neither branch matches.
            sqlString.Append("WHERE (CodEtichetta = @CodEtichetta AND @LabelID = 0) OR (@CodEtichetta = '' AND LabelID = @LabelID)");

            return DataDBFactory.DBCreate().ExecuteRead<EtichettaAttivita>(sqlString.ToString(), parameters);
        }
    }
}
