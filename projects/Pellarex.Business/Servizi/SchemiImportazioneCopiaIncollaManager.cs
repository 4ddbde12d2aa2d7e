/*
 * Configures the card for copy-paste import schemas. OnInit runs the base setup, attaches a delete
 * guard to the Righe grid and sets up the CodiceCampo lookup on the
 * "CampiSchemiImportCopiaIncolla" view. Changing a row's CodiceCampo refreshes its description
 * from the last lookup. Rows whose code is CodArt or TipoRiga cannot be deleted. The lookup is
 * filtered by the schema's TipoFamiglia and, for two families, also by the number of discounts the
 * schema uses.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Servizi;

namespace Pellarex.Servizi;

public class SchemiImportazioneCopiaIncollaManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    public GridControlDescriptor Righe { get; protected set; }

    public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }

    /// <summary>
    /// This uses "as", so an entity of another type gives null instead of throwing.
    /// </summary>
    public SchemiImportazioneCopiaIncollaEntity Entity => (object)mEntity as SchemiImportazioneCopiaIncollaEntity;

    public SchemiImportazioneCopiaIncollaManager()
    {
    }

    public override void OnInit()
    {
        base.OnInit();
        // The delete guard and lookup filter are attached only after the base setup has run.
        Righe.BeforeDelete = Righe_BeforeDelete;
        Righe_CodiceCampo.BrowserFilter = Righe_CodiceCampo_BrowserFilter;
        Righe_CodiceCampo.ViewName = "CampiSchemiImportCopiaIncolla";
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);
        // The base handling runs first. Unlike the barcode schema, this handler does not change
        // Obbligatorio.
        if (((DataChangedEventArgs)e).Property == "CodiceCampo")
        {
            RigaSchemaImportazione rigaSchemaImportazione = e.CurrentItem as RigaSchemaImportazione;
            // A blank or whitespace code clears the description. Otherwise the description is
            // copied from the last lookup result.
            if (string.IsNullOrWhiteSpace(rigaSchemaImportazione.CodiceCampo))
            {
                rigaSchemaImportazione.Descrizione = string.Empty;
            }
            else
            {
                rigaSchemaImportazione.Descrizione = Righe_CodiceCampo.LastBrowserResult.Description;
            }
        }
    }

    private void Righe_BeforeDelete(BeforeDeleteArg arg)
    {
        RigaSchemaImportazione rigaSchemaImportazione = ((Slave1NArgBase)arg).CurrentItem as RigaSchemaImportazione;
        // A null or non-matching item passes the guard. A row whose code is CodArt gets a cancel
        // message, which stops the delete.
        if (rigaSchemaImportazione != null && rigaSchemaImportazione.CodiceCampo == "CodArt")
        {
            arg.CancelMessage = new TextItem("Impossibile eliminare il codice prodotto, campo obbligatorio.", -1);
        }

        // This check is separate from the one above. A row has only one CodiceCampo, so at most
        // one of the two messages is set.
        if (rigaSchemaImportazione != null && rigaSchemaImportazione.CodiceCampo == "TipoRiga")
        {
            arg.CancelMessage = new TextItem("Impossibile eliminare il tipo riga, campo obbligatorio.", -1);
        }
    }

    protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
    {
        // The family filter is always added. The discount filters below are added only when the
        // schema's family is one of the two listed values.
        arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", (string)null, (DataType)4, (Operator)0, (object)((SchemiImportazioneBaseEntity)Entity).TipoFamiglia));
        if (((SchemiImportazioneBaseEntity)Entity).TipoFamiglia == (TipoFamigliaSchemaImportazioneFile)1 || ((SchemiImportazioneBaseEntity)Entity).TipoFamiglia == (TipoFamigliaSchemaImportazioneFile)2)
        {
            // For each discount slot above NumeroSconti, one Codice filter is added against the
            // matching PercentualeSconto code. For example, 1 adds filters for 2 to 4, 3 adds only
            // 4, and 0 adds all four. Any NumeroSconti outside 0 to 3 adds none.
            if (Entity.NumeroSconti == 1)
            {
                arg.Filters.Add(new DataParameter("Codice2", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto2"));
                arg.Filters.Add(new DataParameter("Codice3", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto3"));
                arg.Filters.Add(new DataParameter("Codice4", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto4"));
            }
            else if (Entity.NumeroSconti == 2)
            {
                arg.Filters.Add(new DataParameter("Codice3", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto3"));
                arg.Filters.Add(new DataParameter("Codice4", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto4"));
            }
            else if (Entity.NumeroSconti == 3)
            {
                arg.Filters.Add(new DataParameter("Codice4", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto4"));
            }
            else if (Entity.NumeroSconti == 0)
            {
                arg.Filters.Add(new DataParameter("Codice1", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto1"));
                arg.Filters.Add(new DataParameter("Codice2", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto2"));
                arg.Filters.Add(new DataParameter("Codice3", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto3"));
                arg.Filters.Add(new DataParameter("Codice4", "Codice", (string)null, (DataType)1, (Operator)1, (object)"PercentualeSconto4"));
            }
        }
    }
}
