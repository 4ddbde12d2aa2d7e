/*
 * Returns the default field-transformation criteria for a document family as an array rather than
 * as a single entity. CreateEDIArray takes the origin document type from Parameters and reduces it
 * to a family through UtilityGestionale.TipoFamiglia. It then queries STDCampiTrasformazione for
 * every row flagged IsDefault in that family.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Tabelle
{
    public class CampiDefaultCriteriTrasformazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CampiDefaultCriteriTrasformazione);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            // Both types start as Nessuno and keep that value when the matching parameter's value
            // is null, so the family is then worked out from Nessuno.
            Pellarex.Enum.TipologiaDocumento TipoDocumentoOrigine = Pellarex.Enum.TipologiaDocumento.Nessuno;
            Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione = Pellarex.Enum.TipologiaDocumento.Nessuno;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM STDCampiTrasformazione ");
            sb.Append("WHERE IsDefault = @IsDefault ");
            sb.Append("AND Famiglia = @Famiglia ");

            if (Parameters.FindByName("TipoDocumentoOrigine").Value != null)
                TipoDocumentoOrigine = (Pellarex.Enum.TipologiaDocumento)this.Parameters["TipoDocumentoOrigine"].Value;

            if (Parameters.FindByName("TipoDocumentoDestinazione").Value != null)
                TipoDocumentoDestinazione = (Pellarex.Enum.TipologiaDocumento)this.Parameters["TipoDocumentoDestinazione"].Value;

            // A ContoTerzi family is folded into CicloAttivo, so those documents get the same
            // defaults as CicloAttivo; any other family is used as TipoFamiglia returns it.
            Pellarex.Enum.TipoFamigliaDocumento famigliaDocumentoOrigine = UtilityGestionale.TipoFamiglia(TipoDocumentoOrigine) == Pellarex.Enum.TipoFamigliaDocumento.ContoTerzi ? Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo : UtilityGestionale.TipoFamiglia(TipoDocumentoOrigine);

            // A fresh parameter set is built instead of passing this.Parameters, so the query sees
            // only @IsDefault, fixed to true, and @Famiglia, bound as an int.
            DataParameters dataPars = new DataParameters();
            dataPars.Add(new DataParameter("@IsDefault", DataType.Boolean, true));
            dataPars.Add(new DataParameter("@Famiglia", DataType.Int, (object)famigliaDocumentoOrigine));

            // Reading into a List returns every matching row, and ToArray turns it into the array
            // shape CreateEDIArray returns.
            return dataDB.ExecuteRead<List<CampiDefaultCriteriTrasformazione>>(sb.ToString(), dataPars).ToArray();
        }
    }
}
