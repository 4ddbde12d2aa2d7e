/*
 * Configures the card for barcode import schemas. OnInit wires row-edit and field-lookup callbacks
 * into the Righe grid, hides the Obbligatorio column and replaces the hidden option sets of the
 * two combo boxes. When a row's CodiceCampo changes, the row is marked Obbligatorio and its
 * description is refreshed from the last lookup. Editing Lunghezza is blocked for two barcode
 * types. The field lookup is filtered by the entity's TipoFamiglia.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Servizi;

namespace Pellarex.Servizi;

public class SchemiImportazioneBarCodeManager : UIManagerBase
{
    protected CardCommand mServerCommand;

    public SchemiImportazioneBarCodeManager()
    {
    }

    /// <summary>
    /// This uses "as", so an entity of another type gives null instead of throwing.
    /// </summary>
    public SchemiImportazioneBarCodeEntity Entity => (object)mEntity as SchemiImportazioneBarCodeEntity;

    public ComboControlDescriptor TipoBarCode { get; protected set; }

    public ComboControlDescriptor TipoDecodifica { get; protected set; }

    public GridControlDescriptor Righe { get; protected set; }

    public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }

    public override void OnInit()
    {
        mServerCommand = CreateCommand<CardCommand>();
        // Editing cells in Righe is routed to Righe_BeforeDataEdit, and the lookup on CodiceCampo
        // is narrowed by Righe_CodiceCampo_BrowserFilter.
        Righe.BeforeDataEdit = Righe_BeforeDataEdit;
        Righe_CodiceCampo.BrowserFilter = Righe_CodiceCampo_BrowserFilter;
        Righe_CodiceCampo.ViewName = "CampiSchemiImportazioneFile";
        ((ListControlDescriptorBase)Righe).HiddenColumns.Add("Obbligatorio");
        ((EnumControlDescriptorBase<ComboItem>)TipoDecodifica).HiddenValues.Clear();
        ((EnumControlDescriptorBase<ComboItem>)TipoDecodifica).HiddenValues.Add(3);
        ((EnumControlDescriptorBase<ComboItem>)TipoBarCode).HiddenValues.Clear();
        ((EnumControlDescriptorBase<ComboItem>)TipoBarCode).HiddenValues.Add(2);
        ((EnumControlDescriptorBase<ComboItem>)TipoBarCode).HiddenValues.Add(1);
        ((EnumControlDescriptorBase<ComboItem>)TipoBarCode).HiddenValues.Add(3);
        ((EnumControlDescriptorBase<ComboItem>)TipoBarCode).HiddenValues.Add(4);
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);
        // The base handling runs first. Only changes to CodiceCampo are handled here.
        if (((DataChangedEventArgs)e).Property == "CodiceCampo")
        {
            RigaSchemaImportazione rigaSchemaImportazione = e.CurrentItem as RigaSchemaImportazione;
            // Any row whose field code changes is flagged as mandatory, whether the code was set
            // or cleared.
            rigaSchemaImportazione.Obbligatorio = true;
            // A blank or whitespace code clears the description. Otherwise the description is
            // copied from the last result chosen in the CodiceCampo lookup.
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

    protected virtual void Righe_BeforeDataEdit(BeforeDataEditArg args)
    {
        // The header's barcode type decides the rule. For the two listed types, an edit to
        // Lunghezza is cancelled with a message. Other properties, and other types, are left
        // editable.
        if (Entity.TipoBarCode == (TipoBarCode)2 || Entity.TipoBarCode == (TipoBarCode)1)
        {
            if (args.Property == "Lunghezza")
            {
                args.CancelMessage = new TextItem("Campo non Editabile", -1);
            }
        }
    }

    protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
    {
        // The lookup only offers fields whose TipoFamiglia matches the schema's own family, which
        // is read through the SchemiImportazioneBaseEntity base.
        arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", (string)null, (DataType)4, (Operator)0, (object)((SchemiImportazioneBaseEntity)Entity).TipoFamiglia));
    }
}
