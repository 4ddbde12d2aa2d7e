/*
 * Loads one STDClassiOrdini row by order type, year and class code, returning its numbering state:
 * last number and date, prefix, suffix and manual-numbering flag.
 */
using System;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class ClasseOrdineDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ClasseOrdine);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder Sql = new StringBuilder();
            Sql.Append("SELECT IdClasse, TipoOrdine, Anno, CodClasse, Descrizione, UltimoNumero, UltimaData, Prefisso, Suffisso, NumerazioneManuale ");
            Sql.Append("FROM STDClassiOrdini ");
            // All three of @tipoOrdine, @anno and @codClasse must be in Parameters. Because Anno
            // is part of the key, the same class code in another year is a different row.
            Sql.Append("WHERE TipoOrdine = @tipoOrdine AND Anno = @anno AND CodClasse = @codClasse ");
            return DataDBFactory.DBCreate().ExecuteRead<ClasseOrdine>(Sql.ToString(), Parameters);
        }
    }
}
