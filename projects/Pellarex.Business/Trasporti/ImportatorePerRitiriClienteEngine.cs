/*
 * Builds a new outgoing document (a DDT emesso or a fattura emessa) from documents the user
 * selects, and returns it serialized in an ImportatoreResult. Read copies the import parameters
 * into the modal entity. Action copies that entity's state into private fields and creates a
 * matching data layer and an empty document through CreateImportatore. It then either refreshes
 * the selectable data or, on "Save", loads the selection as an array of DataTables and maps
 * header, rows, footer, movement and evasion details onto the document with the reflection helper
 * FillEntityFromDataRow. The private helpers read the fields Action sets, so they only work once
 * Action has assigned them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Data;
using Pellarex.Common;
using Pellarex.Importatore;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Vendite;

namespace Pellarex.Trasporti
{
    public class ImportatorePerRitiriClienteEngine : ModalEngineBase
    {
        /// <summary>
        /// Engine and empty document are created together in CreateImportatore; every Set* helper
        /// writes into this same document instance.
        /// </summary>
        private DocumentoOperativoEngine mDocumentoOperativoEngine;
        private DocumentoOperativoEntity mDocumentoOperativoEntity;
        /// <summary>
        /// Source and destination types decide which document and row classes are built and when
        /// the movement availability flag is cleared.
        /// </summary>
        private TipologiaDocumento mSource;
        private TipologiaDocumento mDestination;
        private TipoFamigliaDocumento mFamiglia;
        private TipoFamigliaDocumento mFamigliaSource;
        private string mCodProprieta;
        private string mCausaleRitiro;
        private string mDivisa;
        private bool mSoloRighe;

        /// <summary>
        /// Importa Testata e Coda
        /// E' falso quando si vogliono aggiornare soltanto le righe
        /// </summary>
        private bool mImportaTestaCoda;

        #region Entity Link
        /// <summary>
        /// Null until Read has replaced mEntity with the result of base.Read.
        /// </summary>
        protected ImportatorePerRitiriClienteEntity Entity
        {
            get { return this.mEntity as ImportatorePerRitiriClienteEntity; }
        }

        #endregion

        /// <summary>
        /// Column names (from ColumnAttribute) that FillEntityFromDataRow never copies from the
        /// selected rows, so these properties keep the values of the freshly created document or
        /// row.
        /// </summary>
        private List<string> mProprietaEscluse = new List<string>(new string[] {  "TipoDocumento", "TipoAnagrafica", "Protocollo",
                                                                            "StatoOfferta", "NrRigaDettaglio", "NrDettaglioMovOriginale",
                                                                            "DettaglioSostituzione", "IdDocDettaglioSostituzione", "IdRigaDettaglioSostituzione",
                                                                            "NrDettaglioMovSostituzione", "RigaSostituita", "DettaglioFittizioDaImportazione",
                                                                            "IdDocumentoCollegato","IdRigaDocumentoCollegata","NrDettaglioCollegato",
                                                                            "NrDettaglioMovCollegato","TipoDocumentoCollegato", "IdFabbisognoProposta",
                                                                            "NumeroDocumentoCollegato", "DataDocumentoCollegato","QtaProdotta", "QtaProdottaBase"});

        /// <summary>
        /// Protected, so instances come only through derived engines or the framework's creation
        /// path.
        /// </summary>
        protected ImportatorePerRitiriClienteEngine(string itemName)
            : base(itemName)
        { }

        /// <summary>
        /// Expects param to be an ImportatoreRitiriParamEntity; with any other type the as-cast
        /// gives null and the following property reads throw.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            ImportatoreRitiriParamEntity importatoreParamEntity = param as ImportatoreRitiriParamEntity;

            this.Entity.Source = importatoreParamEntity.Source;
            this.Entity.Destination = importatoreParamEntity.Destination;
            this.Entity.ProprietaDestinazione = importatoreParamEntity.ProprietaDestinazione;
            this.Entity.CausaleRitiro = importatoreParamEntity.CausaleRitiro;
            this.Entity.Divisa = importatoreParamEntity.Divisa;

            // Both families start as Causale, so by default the footer copy in Action runs,
            // because it requires the two families to be equal.
            this.Entity.TipoFamiglia = TipoFamigliaDocumento.Causale;
            this.Entity.TipoFamigliaSource = TipoFamigliaDocumento.Causale;

            // Only the two supported sources get a source property code; any other source gets an
            // empty string.
            switch (this.Entity.Source)
            {
                case TipologiaDocumento.DDTEmesso:
                    this.Entity.ProprietaSorgente = "PDDT";
                    break;
                case TipologiaDocumento.FatturaEmessa:
                    this.Entity.ProprietaSorgente = "PFEM";
                    break;
                default:
                    this.Entity.ProprietaSorgente = string.Empty;
                    break;
            }

            // Defaults for a new dialog: full import rather than rows only, and note links
            // reassigned.
            this.Entity.SoloRighe = false;
            this.Entity.SoloRigheCombo = 0;
            this.Entity.RiassegnaLinkNote = true;

            return this.Entity;
        }

        /// <summary>
        /// Only "Refresh" and "Save" produce a result; any other action name returns null before
        /// Source is stamped on the result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // These assignments must come first, because CreateImportatore and the row helpers
            // read mSource and the other fields rather than the entity.
            this.mSource = this.Entity.Source;
            this.mDestination = this.Entity.Destination;
            this.mFamiglia = this.Entity.TipoFamiglia;
            this.mFamigliaSource = this.Entity.TipoFamigliaSource;
            this.mCausaleRitiro = this.Entity.CausaleRitiro;
            this.mDivisa = this.Entity.Divisa;
            this.mSoloRighe = this.Entity.SoloRighe;

            // For a source other than DDTEmesso or FatturaEmessa this returns null, and calling a
            // method on it in either action would throw.
            ImportatoreRitiriClienteDataLayerBase importatore = this.CreateImportatore(this.Entity);

            ImportatoreResult importatoreResult = null;

            switch (actionName)
            {
                case "Refresh":
                List<RigaDocumentoClienteImportatore> righeList = new List<RigaDocumentoClienteImportatore>();
                // An empty selection is passed to the data layer as a new empty list, not as the
                // entity's list instance.
                if (this.Entity.RigheDocumentoList.Count > 0)
                {
                    righeList = this.Entity.RigheDocumentoList;
                }
                importatoreResult = importatore.RefreshData(this.mSoloRighe, righeList, this.mFamigliaSource);
                break;

                case "Save":
                // With AggiornaSoloRighe set, header and footer are not to be imported.
                this.mImportaTestaCoda = !this.Entity.AggiornaSoloRighe;
                this.mCodProprieta = this.Entity.CodiceProprieta;

                // Set when nothing is selected, so the later steps are skipped and the result
                // carries only the error message.
                bool control = false;
                if (this.Entity.TesteRighe == null)
                {
                    importatoreResult = new ImportatoreResult();
                    importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                    control = true;
                }
                if (!control)
                {
                    if (this.Entity.TesteRighe.Slave == null)
                    {
                        importatoreResult = new ImportatoreResult();
                        importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                        control = true;
                    }

                }

                if (!control)
                {
                    importatoreResult = new ImportatoreResult();
                    // First the selected headers are checked; the load only continues if that
                    // check leaves the message list empty.
                    importatoreResult.MessageList.Add(importatore.ControlloTesteSelezionate(this.Entity.TesteRighe.Slave.TableName));
                    if (importatoreResult.MessageList.IsEmpty)
                    {
                        // The data layer fills this array: index 0 header, 1 rows, 2 footer, 5
                        // movement details, 6 evasion details.
                        DataTable[] lDataTables = new DataTable[8];
                        importatoreResult = new ImportatoreResult();
                        importatoreResult.MessageList.Add(importatore.GetSelezioneTeste(this.Entity.TesteRighe.Master,
                                                                                        this.Entity.TesteRighe.Slave,
                                                                                        this.Entity.RighePregresso,
                                                                                        lDataTables));

                        // Messages that are not errors, such as warnings, do not stop the build.
                        if (importatoreResult.MessageList.IsEmpty || !importatoreResult.MessageList.HasErrors)
                        {
                            // The company's reference numbering code and reference date travel
                            // back with the result.
                            ParametriAziendaConti lParametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
                            importatoreResult.CodiceNumerazioneInRiferimento = lParametriAziendaConti.CodiceNumerazioneInRiferimento;
                            importatoreResult.DataDocumentoInRiferimento = lParametriAziendaConti.DataDocumentoInRiferimento;

                            // The header row is written onto the document created in
                            // CreateImportatore.
                            this.SetTestaEntity(this.mDocumentoOperativoEntity, lDataTables[0], importatoreResult);

                        // IndexOf + 1 gives a 1-based row number: the third row, at IndexOf 2,
                        // becomes NrRiga 3.
                        foreach (DataRow lRow in lDataTables[1].Rows)
                        {
                            SetRigheEntity(lRow, lDataTables[1].Rows.IndexOf(lRow) + 1);
                        }

                        // The footer comes from the first row of table 2 and is copied only when
                        // target and source families match.
                        if (this.mFamiglia == this.mFamigliaSource)
                        {
                            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, lDataTables[2].Rows[0],1, this.mProprietaEscluse);
                        }

                        // Movement details are collected into a new list and then handed to the
                        // document as a whole.
                        List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
                        foreach (DataRow lRow in lDataTables[5].Rows)
                        {
                            SetRigheDettaglioMovimentazioneEntity(dettaglioMovimentazione, lRow, lDataTables[5].Rows.IndexOf(lRow) + 1);
                        }
                        this.mDocumentoOperativoEntity.SetDettagliMovimentazione(dettaglioMovimentazione);

                        List<RigaDettaglioEvasioneCommon> dettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
                        foreach (DataRow lRow in lDataTables[6].Rows)
                        {
                            SetRigheDettaglioEvasioneEntity(dettaglioEvasione, lRow, lDataTables[6].Rows.IndexOf(lRow) + 1);
                        }
                        this.mDocumentoOperativoEntity.SetDettaglioEvasione(dettaglioEvasione);

                        // The document goes back serialized, not as the live object.
                        importatoreResult.Entity = SerializeHelper.DataContractSerialize(this.mDocumentoOperativoEntity, false);
                    }
                }
                }
                break;
                default:
                    return null;
            }

            // Reached only by "Refresh" and "Save", both of which leave importatoreResult
            // non-null.
            importatoreResult.Source = this.mSource;
            return importatoreResult;
        }

        /// <summary>
        /// Besides returning the data layer, this sets mDocumentoOperativoEngine and
        /// mDocumentoOperativoEntity, which the Save path needs.
        /// </summary>
        private ImportatoreRitiriClienteDataLayerBase CreateImportatore(ImportatorePerRitiriClienteEntity entity)
        {
            // The engine item name is derived from mSource, so Action must set mSource before this
            // call.
            this.mDocumentoOperativoEngine = this.CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(this.mSource));
            switch (this.mSource)
            {
                case TipologiaDocumento.DDTEmesso:
                    this.mDocumentoOperativoEntity = this.mDocumentoOperativoEngine.ExecuteRead<DDTEmessoEntity>();
                    ImportatoreRitiriDDTEmessiDataLayer lImportatoreRitiriDDTEmessiDataLayer = this.CreateDataLayer<ImportatoreRitiriDDTEmessiDataLayer>("ImportatoreRitiriDDTEmessiDataLayer");
                    lImportatoreRitiriDDTEmessiDataLayer.Init(entity);
                    return lImportatoreRitiriDDTEmessiDataLayer;
                case TipologiaDocumento.FatturaEmessa:
                    this.mDocumentoOperativoEntity = this.mDocumentoOperativoEngine.ExecuteRead<FatturaEmessaEntity>();
                    ImportatoreRitiriFattureEmesseDataLayer lImportatoreRitiriFattureEmesseDataLayer = this.CreateDataLayer<ImportatoreRitiriFattureEmesseDataLayer>("ImportatoreRitiriFattureEmesseDataLayer");
                    lImportatoreRitiriFattureEmesseDataLayer.Init(entity);
                    return lImportatoreRitiriFattureEmesseDataLayer;
                // Other sources get neither a data layer nor a document.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the first row is used, always with row number 1.
        /// </summary>
        private void SetTestaEntity(DocumentoOperativoEntity documentoOperativoEntity, DataTable dataTable, ImportatoreResult importatoreResult)
        {
            DataRow lRow = dataTable.Rows[0];
            FillEntityFromDataRow(documentoOperativoEntity, lRow,1, this.mProprietaEscluse);
        }

        /// <summary>
        /// The new row is already in the document's row collection before it is filled, so the
        /// filled values end up in the document.
        /// </summary>
        private void SetRigheEntity(DataRow r, int indexOf)
        {
            RigaDocumentoOperativo lRigaDocumentoOperativo = null;

            lRigaDocumentoOperativo = this.CreaRigaEntity();

            FillEntityFromDataRow(lRigaDocumentoOperativo, r, indexOf, this.mProprietaEscluse);
            // Packages, net and gross weight and volume are recalculated from article, quantity to
            // deliver and unit of measure, replacing whatever the copy set for those properties.
            ProdottiPesiColliResult result = AlbeTorCommon.GetProdottiPesiColliResult(this.AlbeTor, lRigaDocumentoOperativo.Articolo, lRigaDocumentoOperativo.QuantitaDaEvadere, lRigaDocumentoOperativo.UnitaMisura);
            lRigaDocumentoOperativo.NumeroColli = result.NumeroColli;
            lRigaDocumentoOperativo.PesoNetto = result.PesoNetto;
            lRigaDocumentoOperativo.PesoLordo = result.PesoLordo;
            lRigaDocumentoOperativo.Cubaggio = result.Cubaggio;
        }

        /// <summary>
        /// Each evasion row is a new object filled from the data row and appended in table order.
        /// </summary>
        private void SetRigheDettaglioEvasioneEntity(List<RigaDettaglioEvasioneCommon> dettaglioEvasione, DataRow r, int indexOf)
        {
            RigaDettaglioEvasioneCommon lRigaDettaglioEvasioneEntity = new RigaDettaglioEvasioneCommon();
            FillEntityFromDataRow(lRigaDettaglioEvasioneEntity, r, indexOf, this.mProprietaEscluse);

            dettaglioEvasione.Add(lRigaDettaglioEvasioneEntity);
        }

        /// <summary>
        /// The movement row is filled first; the flag below then overrides the copied value for
        /// certain source and destination pairs.
        /// </summary>
        private void SetRigheDettaglioMovimentazioneEntity(List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione, DataRow r, int indexOf)
        {
            RigaDettaglioMovimentazioneBase lRigaDettaglioMovimentazioneEntity = new RigaDettaglioMovimentazioneBase();
            FillEntityFromDataRow(lRigaDettaglioMovimentazioneEntity, r, indexOf, this.mProprietaEscluse);
            // For DDTInterno to BollaUscitaInterna or CaricoSuPostazioneInterna, and DDTEmesso to
            // FatturaEmessa or NotaDiDebito, FlagQtaDisponibile becomes Segno.Nessuno; other pairs
            // keep the copied flag.
            if ((this.mSource == TipologiaDocumento.DDTInterno && (this.mDestination == TipologiaDocumento.BollaUscitaInterna || this.mDestination == TipologiaDocumento.CaricoSuPostazioneInterna))
                || (this.mSource == TipologiaDocumento.DDTEmesso && (this.mDestination == TipologiaDocumento.FatturaEmessa || this.mDestination == TipologiaDocumento.NotaDiDebito)))
            {
                lRigaDettaglioMovimentazioneEntity.FlagQtaDisponibile = Segno.Nessuno;
            }
            dettaglioMovimentazione.Add(lRigaDettaglioMovimentazioneEntity);
        }

        /// <summary>
        /// Creates a row of the source's row type and adds it to the document; any other source
        /// returns null, and filling that null row would throw.
        /// </summary>
        private RigaDocumentoOperativo CreaRigaEntity()
        {
            switch (this.mSource)
            {
                case TipologiaDocumento.DDTEmesso:
                    RigaDocumentoDDTEmesso lRigaDDTEmesso = (RigaDocumentoDDTEmesso)((DDTEmessoEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>().CreateRow();
                    ((DDTEmessoEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoDDTEmesso>().Add(lRigaDDTEmesso);
                    return lRigaDDTEmesso;
                case TipologiaDocumento.FatturaEmessa:
                    RigaDocumentoFatturaEmessa lRigaFatturaEmessa = (RigaDocumentoFatturaEmessa)((FatturaEmessaEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoFatturaEmessa>().CreateRow();
                    ((FatturaEmessaEntity)mDocumentoOperativoEntity).GetRigheDocumento<RigaDocumentoFatturaEmessa>().Add(lRigaFatturaEmessa);
                    return lRigaFatturaEmessa;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Copies a DataRow onto an object by reflection: each property with a ColumnAttribute
        /// takes the column of that name, except names in propertiesIgnored and NrRiga, which takes
        /// indexOf. Extension fields are then copied from columns of the same name.
        /// </summary>
        public static void FillEntityFromDataRow(object entity, DataRow row, int indexOf, List<string> propertiesIgnored)
        {
            string lFieldInDb = null;
            // Non-public properties are included, so mapped private or protected properties are
            // filled too.
            PropertyInfo[] lFieldsEntity = entity.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (PropertyInfo lInfo in lFieldsEntity)
            {
                object[] lAttributes = lInfo.GetCustomAttributes(typeof(ColumnAttribute), true);
                // Any exception for a property, such as a missing column or a type mismatch in
                // SetValue, is swallowed, and that property keeps its value.
                try
                {
                    AbstractBindableEntity lEntity;
                    if (lAttributes != null && lAttributes.Length > 0)
                    {
                        // Only the first ColumnAttribute is used when several are present.
                        lFieldInDb = ((ColumnAttribute)lAttributes[0]).Name;

                        if (!propertiesIgnored.Contains(lFieldInDb))
                        {
                            // NrRiga is never read from the row; the property gets indexOf cast to
                            // Int16.
                            if (lFieldInDb != "NrRiga")
                            {
                                object lData = row[lFieldInDb];
                                // DBNull gives null for string columns and otherwise the column
                                // type's default from DBHelper, so value-type properties are not
                                // set to null.
                                if (lData == System.DBNull.Value || lData == null)
                                {
                                    if (row.Table.Columns[lFieldInDb].DataType == typeof(string))
                                    {
                                        lInfo.SetValue(entity, null, null);
                                    }
                                    else
                                    {
                                        lData = DBHelper.GetDefaultValue(row.Table.Columns[lFieldInDb].DataType);
                                        lInfo.SetValue(entity, lData, null);
                                    }
                                }
                                else
                                {
                                    lInfo.SetValue(entity, lData, null);
                                }
                            }
                            else
                            {
                                DataTableHelper.GetField<object>(row, lFieldInDb);
                                lInfo.SetValue(entity, (Int16)indexOf, null);
                            }
                        }
                    }

                    // This extension copy sits inside the per-property try, so it runs once for
                    // each property. If the column part throws first, or the object is not an
                    // AbstractBindableEntity, it is skipped for that pass only.
                    lEntity = (AbstractBindableEntity)entity;
                    if (lEntity.Extensions != null)
                    {
                        foreach (FieldColumnInfo lExtension in lEntity.Extensions.Definitions)
                        {
                            // Extensions without a matching column are left unchanged; null values
                            // follow the same string-versus-default rule as the properties.
                            if (row.Table.Columns.Contains(lExtension.Name))
                            {
                                object lData = row[lExtension.Name];
                                if (lData == System.DBNull.Value || lData == null)
                                {
                                    if (row.Table.Columns[lExtension.Name].DataType == typeof(string))
                                    {
                                        lEntity.Extensions[lExtension.Name] = null;
                                    }
                                    else
                                    {
                                        lData = DBHelper.GetDefaultValue(row.Table.Columns[lExtension.Name].DataType);
                                        lEntity.Extensions[lExtension.Name] = lData;
                                    }
                                }
                                else
                                {
                                    lEntity.Extensions[lExtension.Name] = lData;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }
    }
}
