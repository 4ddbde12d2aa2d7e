/*
 * Fetches the job numbering row for one class code and year from ANAProgressivoCommessa, including
 * the last progressive number and date, the separator character and the prefix.
 */
using System;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    public class NumerazioneCommesseDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return (typeof(NumerazioneCommesse));
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {   
            StringBuilder sb = new StringBuilder();
            // Both @CodClasse and @Anno must come from Parameters, since the row is selected by
            // class and year together.
            sb.Append("SELECT IdClasse, Anno, CodClasse, Descrizione, UltimoProgressivo,UltimaData, CarattereSeparatore, Prefisso FROM ANAProgressivoCommessa WHERE CodClasse = @CodClasse And Anno = @Anno ");
            return DataDBFactory.DBCreate().ExecuteRead<NumerazioneCommesse>(sb.ToString(), Parameters);
        }
    }
}
