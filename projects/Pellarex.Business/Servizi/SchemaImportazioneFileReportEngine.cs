/*
 * Builds the record filters and the printed header for a report listing file-import schemas. Read
 * loads the selection entity through the base engine and resets the family, decoding and extension
 * choices to Tutti. GetRecordSelections turns the entity into DataParameters on
 * STDSchemiImportazioneFileTeste, and GetHeaderSelection describes the same choices as text lines.
 * Both read the entity through the Entity property, which casts the shared mEntity field, and
 * CheckEntity never adds a message to stop the print.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Lists file-import schemas, filtered by code range, family, decoding type, extension and
    /// option flags.
    /// </summary>
    public class SchemaImportazioneFileReportEngine : InvioMailBaseReportEngine
    {
        #region costruttore

        /// <summary>
        /// Protected, so only derived types can create this engine; the item name goes unchanged to
        /// InvioMailBaseReportEngine.
        /// </summary>
        protected SchemaImportazioneFileReportEngine(string itemName)
            : base(itemName)
        {

        }
        #endregion

        #region proprietà

        protected SchemaImportazioneFileReportEntity Entity
        {
            // The "as" cast gives null when mEntity is unset or of another type, and every
            // override here dereferences Entity without checking.
            get { return this.mEntity as SchemaImportazioneFileReportEntity; }
        }

        #endregion

        #region funzioni overridabili

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base return value is ignored; mEntity must already hold the entity when
            // base.Read returns.
            base.Read(param);
            // Every read resets these three filters to Tutti, so saved choices for them are never
            // reloaded.
            this.Entity.TipoDecodifica = TipoDecodificaProdottiFile.Tutti;
            // The resets run after base.Read, so they replace whatever the base loaded for these
            // fields on every read.
            this.Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.Tutti;
            this.Entity.Estensione = TipoEstensioneFileImportazione.Tutti;
            // Returns mEntity rather than Entity; it is the same object, exposed through the base
            // entity type.
            return this.mEntity;
        }

        /// <summary>
        /// Adds no messages, so every selection is accepted, including blank or reversed code
        /// bounds.
        /// </summary>
        protected override void CheckEntity(AbstractReportEntity entity, MessageList messageList)
        {

        }

        protected override DataParameters GetRecordSelections()
        {
            // Filters below are appended to whatever the base selection already holds.
            DataParameters parameters = base.GetRecordSelections();


            // The data layer is used here only to turn the two code bounds into an explicit list
            // of existing codes.
            UtilityGestionaleDataLayer dataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The length from the DalCodiceSchema attribute is used for both bounds.
            List<String> resultCode = dataLayer.CodBetween(this.Entity.DalCodiceSchema, this.Entity.AlCodiceSchema,
               EntityHelper.GetStringLenFromAttribute(this.Entity, "DalCodiceSchema"), false,
               "STDSchemiImportazioneFileTeste", "CodSchema");

            // With an empty list no code filter is added, so every schema is listed.
            if (resultCode.Count > 0)
            {
                // The codes are resolved once, when the selection is built, and are passed as a
                // single In list, not as a range.
                parameters.Add(new DataParameter("CodSchema", "CodSchema",
                  "STDSchemiImportazioneFileTeste", DataType.String, Operator.In, resultCode));
            }

            // Tutti adds no filter for family, decoding type or extension.
            if (this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.Tutti)
            {
                // Enum filters are sent as DataType.Int, so the column is compared with the enum's
                // numeric value.
                parameters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.TipoFamiglia));
            }
            if (this.Entity.TipoDecodifica != TipoDecodificaProdottiFile.Tutti)
            {
                // The entity field TipoDecodifica filters the TipoDecodificaArticoli column.
                parameters.Add(new DataParameter("TipoDecodificaArticoli", "TipoDecodificaArticoli",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.TipoDecodifica));
            }
            if (this.Entity.Estensione != TipoEstensioneFileImportazione.Tutti)
            {
                // The entity field Estensione filters the TipoFile column.
                parameters.Add(new DataParameter("TipoFile", "TipoFile",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.Estensione));
            }
            // Each flag filters only when true; false means any value, not false only.
            if (this.Entity.AggiornaDescrizione)
            {
                // The boolean is sent as DataType.Int with Equal; since this branch runs only when
                // it is true, only rows with the flag set match.
                parameters.Add(new DataParameter("AggiornaDescrizione", "AggiornaDescrizione",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.AggiornaDescrizione));
            }
            if (this.Entity.AggiornaArticoliNuovi)
            {
                // The entity flag AggiornaArticoliNuovi filters the AggiungiArticoliNuovi column.
                parameters.Add(new DataParameter("AggiungiArticoliNuovi", "AggiungiArticoliNuovi",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.AggiornaArticoliNuovi));
            }
            if (this.Entity.AggiungiDettagliNuovi)
            {
                // Same pattern as the other flags: added only when true, sent as an Int equality
                // filter.
                parameters.Add(new DataParameter("AggiungiDettagliNuovi", "AggiungiDettagliNuovi",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.AggiungiDettagliNuovi));
            }
            if (this.Entity.LunghezzaFissa)
            {
                // LunghezzaFissa follows the same true-only pattern.
                parameters.Add(new DataParameter("LunghezzaFissa", "LunghezzaFissa",
                "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, this.Entity.LunghezzaFissa));
            }            


            // The filter list may still equal the base parameters if no bound yields codes and
            // every option is Tutti or false.
            return parameters;
        }

        /// <summary>
        /// Describes the selection in words; it reads only entity fields and runs no queries.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // The list starts empty, so no header items from the base class are included.
            List<TextItem> values = new List<TextItem>();


            // Each bound is printed on its own, so a selection with only AlCodiceSchema shows just
            // "Allo Schema".
            if (!String.IsNullOrWhiteSpace(this.Entity.DalCodiceSchema))
            {
                values.Add(new TextItem("Dallo Schema: {0} ", -1, Entity.DalCodiceSchema));
            }

            // The bounds are printed as typed, not as the resolved code list used for filtering.
            if (!String.IsNullOrWhiteSpace(this.Entity.AlCodiceSchema))
            {
                values.Add(new TextItem("Allo Schema: {0} ", -1, Entity.AlCodiceSchema));
            }

            // A value outside the listed cases adds no header line.
            switch (this.Entity.TipoDecodifica)
            {
                case TipoDecodificaProdottiFile.AnagraficaProdotti:
                    values.Add(new TextItem("Tipo Decodifica Prodotti: Anagrafica Prodotti", -1));
                    break;
                case TipoDecodificaProdottiFile.ProdottiClienti:
                    values.Add(new TextItem("Tipo Decodifica Prodotti: Prodotti Clienti", -1));
                    break;
                case TipoDecodificaProdottiFile.ProdottiFornitori:
                    values.Add(new TextItem("Tipo Decodifica Prodotti: Prodotti Fornitori", -1));
                    break;
                // Unlike in GetRecordSelections, Tutti still produces a header line here.
                case TipoDecodificaProdottiFile.Tutti:
                    values.Add(new TextItem("Tipo Decodifica Prodotti: Tutti", -1));
                    break;
            }

            switch (this.Entity.Estensione)
            {
                case TipoEstensioneFileImportazione.Txt:
                    values.Add(new TextItem("Estensione File: TXT", -1));
                    break;
                case TipoEstensioneFileImportazione.Xml:
                    values.Add(new TextItem("Estensione File: XML", -1));
                    break;
                case TipoEstensioneFileImportazione.Xls:
                    values.Add(new TextItem("Estensione File: XLS", -1));
                    break;
                // For Tutti the fixed label is TXT/XML, while the record selection adds no
                // TipoFile filter in this case.
                case TipoEstensioneFileImportazione.Tutti:
                    values.Add(new TextItem("Estensione File: TXT/XML", -1));
                    break;

            }
            switch (this.Entity.TipoFamiglia)
            {
                // Listed here in enum-case order; a family value outside these cases prints
                // nothing.
                case TipoFamigliaSchemaImportazioneFile.Listino:
                    values.Add(new TextItem("Famiglia Documenti: Listino", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.CicloAttivo:
                    values.Add(new TextItem("Famiglia Documenti: Ciclo Attivo", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.CicloPassivo:
                    values.Add(new TextItem("Famiglia Documenti: Ciclo Passivo", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.MovimentoDiMagazzino:
                    values.Add(new TextItem("Famiglia Documenti: Magazzino", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino:
                    values.Add(new TextItem("Famiglia Documenti: Inventario Magazzino", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.Contabile:
                    values.Add(new TextItem("Famiglia Documenti: Contabile", -1));
                    break;
                case TipoFamigliaSchemaImportazioneFile.Tutti:
                    values.Add(new TextItem("Famiglia Documenti: Tutti", -1));
                    break;               

            }

            // The separator is only printed in the header; it adds no filter.
            if (!String.IsNullOrWhiteSpace(this.Entity.TipoSeparatore))
            {
                values.Add(new TextItem("Separatore: {0}", -1, this.Entity.TipoSeparatore));
            }

            // The four flag lines appear only when true, matching the filters built from the same
            // flags.
            if (this.Entity.LunghezzaFissa)
            {
                values.Add(new TextItem("A Lunghezza Fissa", -1));
            }

            // The entity flag AggiornaArticoliNuovi is labelled "Inserisci Nuovi Prodotti",
            // matching the AggiungiArticoliNuovi column it filters.
            if (this.Entity.AggiornaArticoliNuovi)
            {
                values.Add(new TextItem("Inserisci Nuovi Prodotti", -1));
            }
            if (this.Entity.AggiungiDettagliNuovi)
            {
                values.Add(new TextItem("Inserisci Nuovi Dettagli", -1));
            }
            if (this.Entity.AggiornaDescrizione)
            {
                values.Add(new TextItem("Aggiorna Descrizione Prodotti", -1));
            }

            // Lines are returned in the order added: code bounds, decoding type, extension,
            // family, separator, then flags.
            return values;

        }


        #endregion
    }
}
