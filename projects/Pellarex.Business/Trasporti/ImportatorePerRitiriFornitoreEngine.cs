/*
 * Builds a supplier-order operative document from the rows chosen for import and returns it
 * serialized inside an ImportatoreResult. Read copies source, destination, target property and
 * pickup reason from an ImportatoreRitiriParamEntity into the modal entity, and picks a source
 * property code from the source type. Action copies those values into fields and creates the data
 * layer and the document entity through CreateImportatore. It then refreshes the candidate rows,
 * or on Save validates the selection and asks the data layer to fill an array of DataTables.
 * Header, rows, footer, movement and fulfilment details are then copied into the document through
 * FillEntityFromDataRow. The helpers share mDocumentoOperativoEntity and mSource, so
 * CreateImportatore must run before any Set* helper.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Importatore;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
namespace Pellarex.Trasporti
{
    public class ImportatorePerRitiriFornitoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Engine and document entity created by CreateImportatore; the Set* helpers fill this
        /// document in place, and Save serializes it at the end.
        /// </summary>
        private DocumentoOperativoEngine mDocumentoOperativoEngine;
        private DocumentoOperativoEntity mDocumentoOperativoEntity;

        /// <summary>
        /// Copies of entity values taken at the start of Action, so the helpers called during Save
        /// can read them without going through Entity.
        /// </summary>
        private Enum.TipologiaDocumento mSource;
        private Enum.TipologiaDocumento mDestination;
        private Enum.TipoFamigliaDocumento mFamiglia;
        private Enum.TipoFamigliaDocumento mFamigliaSource;
        private string mCodProprieta;
        private string mCausaleRitiro;
        private bool mSoloRighe;
        private bool mImportaTestaCoda;

        protected ImportatorePerRitiriFornitoreEntity Entity { get { return mEntity as ImportatorePerRitiriFornitoreEntity; } }

        /// <summary>
        /// Column names that FillEntityFromDataRow skips: a property mapped to one of these columns
        /// keeps whatever value the new entity already has instead of taking the source row's
        /// value.
        /// </summary>
        private List<string> mProprietaEscluse = new List<string>(new string[] { "TipoDocumento", "TipoAnagrafica",
                                                                "Protocollo", "StatoOfferta" , "NrRigaDettaglio" ,
                                                                "NrDettaglioMovOriginale" , "DettaglioSostituzione" ,
                                                                "IdDocDettaglioSostituzione" , "IdRigaDettaglioSostituzione" ,
                                                                "NrDettaglioMovSostituzione" , "RigaSostituita" ,
                                                                "DettaglioFittizioDaImportazione" , "IdDocumentoCollegato" ,
                                                                "IdRigaDocumentoCollegata" , "NrDettaglioCollegato" ,
                                                                "NrDettaglioMovCollegato" , "TipoDocumentoCollegato" ,
                                                                "IdFabbisognoProposta" ,"NumeroDocumentoCollegato", "DataDocumentoCollegato", "QtaProdotta", "QtaProdottaBase"});

        /// <summary>
        /// Only derived engines can be built; the item name is passed straight to ModalEngineBase.
        /// </summary>
        protected ImportatorePerRitiriFornitoreEngine(string itemName)
            : base(itemName)
        { }

        /// <summary>
        /// Starts from the base entity and fills it from the parameter, which is cast with as, so
        /// param must be an ImportatoreRitiriParamEntity for the copies below to work.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            ImportatoreRitiriParamEntity importatoreRitiriParamEntity = param as ImportatoreRitiriParamEntity;

            Entity.Source = importatoreRitiriParamEntity.Source;
            Entity.Destination = importatoreRitiriParamEntity.Destination;
            Entity.ProprietaDestinazione = importatoreRitiriParamEntity.ProprietaDestinazione;
            Entity.CausaleRitiro = importatoreRitiriParamEntity.CausaleRitiro;
            // With these defaults the two families differ, so the footer copy in Save runs only if
            // they are changed before Action.
            Entity.TipoFamiglia = Enum.TipoFamigliaDocumento.Magazzino;
            Entity.TipoFamigliaSource = Enum.TipoFamigliaDocumento.Commerciale;

            // Source property code: PDDT for DDTRicevuto, PFEM for ProgrammaFilatureEmissione,
            // empty for any other source.
            switch (Entity.Source)
            {
                case Enum.TipologiaDocumento.DDTRicevuto:
                    Entity.ProprietaSorgente = "PDDT";
                    break;

                case Enum.TipologiaDocumento.ProgrammaFilatureEmissione:
                    Entity.ProprietaSorgente = "PFEM";
                    break;

                default:
                    Entity.ProprietaSorgente = "";
                    break;
            }

            // A new request starts in full-document mode, with the combo at 0 and note links
            // reassigned.
            Entity.SoloRighe = false;
            Entity.SoloRigheCombo = 0;
            Entity.RiassegnaLinkNote = true;

            return Entity;
        }

        /// <summary>
        /// Only the Refresh and Save action names produce a result; either way the result is
        /// stamped with the source before it is returned.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            mSource = Entity.Source;
            mDestination = Entity.Destination;
            mFamiglia = Entity.TipoFamiglia;
            mFamigliaSource = Entity.TipoFamigliaSource;
            mCausaleRitiro = Entity.CausaleRitiro;
            mSoloRighe = Entity.SoloRighe;

            // Must run after the fields above are set, because CreateImportatore reads mSource; it
            // returns a data layer only for OrdineAFornitore.
            ImportatoreRitiriFornitoreDataLayerBase importatore = this.CreateImportatore(Entity);

            ImportatoreResult importatoreResult = null;
            switch (actionName)
            {
                case "Refresh":
                    #region IXVODEX
                    // RefreshData receives the entity's own row list when it has rows, otherwise a
                    // new empty list.
                    List<RigaDocumentoFornitoreImportatore> righeJson = new List<RigaDocumentoFornitoreImportatore>();
                    if (Entity.RigheDocumentoList.Count > 0)
                        righeJson = Entity.RigheDocumentoList;

                    importatoreResult = importatore.RefreshData(mSoloRighe, righeJson, mFamigliaSource);
                    #endregion
                    break;
                case "Save":
                    #region IXVODEX
                    // bStop covers both "nothing selected" cases, a missing TesteRighe pair or a
                    // missing Slave table; both return the same message with code -1.
                    bool bStop = false;
                    mCodProprieta = Entity.CodiceProprieta;
                    mImportaTestaCoda = !Entity.AggiornaSoloRighe;

                    if (Entity.TesteRighe == null)
                    {
                        importatoreResult = new ImportatoreResult();
                        importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                        bStop = true;
                    }
                    else if (Entity.TesteRighe.Slave == null)
                    {
                        importatoreResult = new ImportatoreResult();
                        importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                        bStop = true;
                    }

                    if (!bStop)
                    {
                        // Each step starts a fresh result, so only that step's messages decide
                        // whether the next step runs.
                        importatoreResult = new ImportatoreResult();
                        importatoreResult.MessageList.Add(importatore.ControlloTesteSelezionate(Entity.TesteRighe.Slave.TableName));
                        if (importatoreResult.MessageList.IsEmpty)
                        {
                            // GetSelezioneTeste fills this eight-slot array; the code below reads
                            // slot 0 as header, 1 as rows, 2 as footer, 5 as movement details and
                            // 6 as fulfilment details.
                            DataTable[] dtDettagli = new DataTable[8];
                            importatoreResult = new ImportatoreResult();
                            importatoreResult.MessageList.Add(importatore.GetSelezioneTeste(Entity.TesteRighe.Master, Entity.TesteRighe.Slave, Entity.RighePregresso, dtDettagli));

                            // Continues when there are no messages or only non-error ones, so
                            // warnings alone still let the document be built.
                            if (importatoreResult.MessageList.IsEmpty || !importatoreResult.MessageList.HasErrors)
                            {
                                // Company account parameters supply the reference numbering code
                                // and reference document date that are carried back on the result.
                                ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
                                importatoreResult.CodiceNumerazioneInRiferimento = parametriAziendaConti.CodiceNumerazioneInRiferimento;
                                importatoreResult.DataDocumentoInRiferimento = parametriAziendaConti.DataDocumentoInRiferimento;

                                //Setto l'entity DocumentoOperativo - Header
                                SetTestaEntity(mDocumentoOperativoEntity, dtDettagli[0], importatoreResult);

                                //Setto l'entity DocumentoOperativo - Corpo
                                foreach (DataRow r in dtDettagli[1].Rows)
                                {
                                    // Row numbers are 1-based positions in the rows table: the
                                    // third DataRow gets 3, which FillEntityFromDataRow writes
                                    // into the property mapped to NrRiga.
                                    SetRigheEntity(r, dtDettagli[1].Rows.IndexOf(r) + 1);
                                }

                                if (mFamiglia == mFamigliaSource)
                                {
                                    // The footer comes from the first row of slot 2, through the
                                    // customer engine's helper, and only when the source and
                                    // destination families match.
                                    Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(mDocumentoOperativoEntity.CodaDocumento, dtDettagli[2].Rows[0], 1, mProprietaEscluse);
                                }

                                //Setto l'entity DocumentoOperativo - DettaglioMovimentazione
                                List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
                                // Movement rows are collected into a list first and then handed to
                                // the document in a single SetDettagliMovimentazione call;
                                // fulfilment rows below follow the same pattern.
                                foreach (DataRow r in dtDettagli[5].Rows)
                                {
                                    SetRigheDettaglioMovimentazioneEntity(dettaglioMovimentazione, r, dtDettagli[5].Rows.IndexOf(r) + 1);
                                }
                                mDocumentoOperativoEntity.SetDettagliMovimentazione(dettaglioMovimentazione);

                                //Setto l'entity DocumentoOperativo - DettaglioEvasione
                                List<RigaDettaglioEvasioneCommon> dettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
                                foreach (DataRow r in dtDettagli[6].Rows)
                                {
                                    SetRigheDettaglioEvasioneEntity(dettaglioEvasione, r, dtDettagli[6].Rows.IndexOf(r) + 1);
                                }
                                mDocumentoOperativoEntity.SetDettaglioEvasione(dettaglioEvasione);

                                // The finished document is returned serialized with
                                // DataContractSerialize, not as an object reference.
                                importatoreResult.Entity = SerializeHelper.DataContractSerialize(mDocumentoOperativoEntity, false);
                            }
                        }
                    }

                    #endregion
                    break;
            }
            // The source is set on every result, including the results of failed Save validations.
            importatoreResult.Source = mSource;
            return importatoreResult;
        }

        /// <summary>
        /// Creates a DocumentoOperativoEngine named after the source for every source. Only
        /// OrdineAFornitore also reads an OrdineAFornitoreEntity into mDocumentoOperativoEntity and
        /// builds the orders data layer, initialised with the entity; any other source returns
        /// null.
        /// </summary>
        private ImportatoreRitiriFornitoreDataLayerBase CreateImportatore(ImportatorePerRitiriFornitoreEntity entity)
        {
            mDocumentoOperativoEngine = this.CreateEngine<DocumentoOperativoEngine>(ItemName.GetItemName(mSource));

            if (mSource == Enum.TipologiaDocumento.OrdineAFornitore)
            {
                mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<OrdineAFornitoreEntity>();

                ImportatoreRitiriOrdiniFornitoriDataLayer importatoreRitiriOrdiniFornitoriDataLayer = this.CreateDataLayer<ImportatoreRitiriOrdiniFornitoriDataLayer>("ImportatoreRitiriOrdiniFornitoriDataLayer");
                importatoreRitiriOrdiniFornitoriDataLayer.Init(entity);

                return importatoreRitiriOrdiniFornitoriDataLayer as ImportatoreRitiriFornitoreDataLayerBase;
            }

            return null;
        }

        /// <summary>
        /// Copies only the first header row into the document, passing 1 as the row number.
        /// </summary>
        private void SetTestaEntity(DocumentoOperativoEntity documentoOperativoEntity, DataTable dataTable, ImportatoreResult importatoreResult)
        {
            DataRow dataRow = dataTable.Rows[0];
            FillEntityFromDataRow(documentoOperativoEntity, dataRow, 1, mProprietaEscluse);
        }

        /// <summary>
        /// Creates a row already attached to the document and fills it from the DataRow. Packages,
        /// net and gross weight and volume are then recalculated from article, quantity to fulfil
        /// and unit, overwriting any copied values.
        /// </summary>
        private void SetRigheEntity(DataRow r, int indexOf)
        {
            RigaDocumentoOperativo rigaDocumentoOperativo = null;

            rigaDocumentoOperativo = CreaRigaEntity();

            FillEntityFromDataRow(rigaDocumentoOperativo, r, indexOf, mProprietaEscluse);

            ProdottiPesiColliResult prodottiPesiColliResult = AlbeTorCommon.GetProdottiPesiColliResult(AlbeTor, rigaDocumentoOperativo.Articolo, rigaDocumentoOperativo.QuantitaDaEvadere, rigaDocumentoOperativo.UnitaMisura);
            rigaDocumentoOperativo.NumeroColli = prodottiPesiColliResult.NumeroColli;
            rigaDocumentoOperativo.PesoNetto = prodottiPesiColliResult.PesoNetto;
            rigaDocumentoOperativo.PesoLordo = prodottiPesiColliResult.PesoLordo;
            rigaDocumentoOperativo.Cubaggio = prodottiPesiColliResult.Cubaggio;
        }

        private void SetRigheDettaglioEvasioneEntity(List<RigaDettaglioEvasioneCommon> dettaglioEvasione, DataRow r, int indexOf)
        {
            RigaDettaglioEvasioneCommon rigaDettaglioEvasioneCommon = new RigaDettaglioEvasioneCommon();
            FillEntityFromDataRow(rigaDettaglioEvasioneCommon, r, indexOf, mProprietaEscluse);
            dettaglioEvasione.Add(rigaDettaglioEvasioneCommon);
        }

        private void SetRigheDettaglioMovimentazioneEntity(List<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione, DataRow r, int indexOf)
        {
            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase = new RigaDettaglioMovimentazioneBase();
            FillEntityFromDataRow(rigaDettaglioMovimentazioneBase, r, indexOf, mProprietaEscluse);

            // FlagQtaDisponibile becomes Diverso only for DDTRicevuto into BollaReso or
            // BollaSostituzione, and for ProgrammaFilatureEmissione into BollaDiRealizzazione or
            // BollaDiConsumoRealizzazione; every other pair keeps the copied value.
            if ((mSource == Enum.TipologiaDocumento.DDTRicevuto && (mDestination == Enum.TipologiaDocumento.BollaReso || mDestination == Enum.TipologiaDocumento.BollaSostituzione))
                                                                || (mSource == Enum.TipologiaDocumento.ProgrammaFilatureEmissione && (mDestination == Enum.TipologiaDocumento.BollaDiRealizzazione || mDestination == Enum.TipologiaDocumento.BollaDiConsumoRealizzazione)))
            {
                rigaDettaglioMovimentazioneBase.FlagQtaDisponibile = Enum.Segno.Diverso;
            }

            dettaglioMovimentazione.Add(rigaDettaglioMovimentazioneBase);
        }

        /// <summary>
        /// New rows come from the document's typed row collection and are added to it at once, so
        /// their order in the document follows the order of dtDettagli[1]; sources other than
        /// OrdineAFornitore get null.
        /// </summary>
        private RigaDocumentoOperativo CreaRigaEntity()
        {
            RigaDocumentoOperativo rigaDocumentoOperativo = null;

            if (mSource == Enum.TipologiaDocumento.OrdineAFornitore)
            {
                rigaDocumentoOperativo = mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().CreateRow() as RigaDocumentoOrdineAFornitore;
                mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineAFornitore>().Add(rigaDocumentoOperativo as RigaDocumentoOrdineAFornitore);
            }
            else
            {
                return null;
            }

            return rigaDocumentoOperativo;
        }

        /// <summary>
        /// Copies by reflection. For each public or non-public instance property with a
        /// ColumnAttribute, it sets the value of the column with that name unless the name is in
        /// propertiesIgnored. DBNull becomes null for string columns and DBHelper's default for
        /// other column types. An exception, such as a missing column or a type that does not
        /// match, is swallowed, and the rest of that iteration is skipped.
        /// </summary>
        public static void FillEntityFromDataRow(object entity, DataRow row, int indexOf, List<string> propertiesIgnored)
        {
            string columnName = null;
            foreach (var item in entity.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                var attributes = item.GetCustomAttributes(typeof(ColumnAttribute), true);
                try
                {
                    if (attributes != null && attributes.Length > 0)
                    {
                        columnName = (attributes[0] as ColumnAttribute).Name;
                        if (!propertiesIgnored.Contains(columnName))
                        {
                            if (columnName != "NrRiga")
                            {
                                object value = row[columnName];
                                if (value == DBNull.Value || value == null)
                                {
                                    if (row.Table.Columns[columnName].DataType == typeof(string))
                                        item.SetValue(entity, null, null);
                                    else
                                    {
                                        value = DBHelper.GetDefaultValue(row.Table.Columns[columnName].DataType);
                                        item.SetValue(entity, value, null);
                                    }
                                }
                                else
                                {
                                    item.SetValue(entity, value, null);
                                }
                            }
                            else
                            {
                                // NrRiga is never taken from the row: the property gets indexOf
                                // cast to short, so the fifth row gets 5.
                                DataTableHelper.GetField<object>(row, columnName);
                                item.SetValue(entity, (short)indexOf, null);
                            }
                        }
                    }

                    // Extension values are copied by name for each definition whose column exists
                    // in the row, using the same DBNull rule. This step sits inside the property
                    // loop, so it repeats once per property. An entity that is not an
                    // AbstractBindableEntity makes it throw into the empty catch, so such an
                    // entity only gets its column values.
                    var entityIsReadable = (entity as AbstractBindableEntity);
                    if (entityIsReadable.Extensions != null)
                    {
                        foreach (var info in entityIsReadable.Extensions.Definitions)
                        {
                            if (row.Table.Columns.Contains(info.Name))
                            {
                                object value = row[info.Name];
                                if (value == DBNull.Value || value == null)
                                {
                                    if (row.Table.Columns[info.Name].DataType == typeof(string))
                                        entityIsReadable.Extensions[info.Name] = null;
                                    else
                                    {
                                        value = DBHelper.GetDefaultValue(row.Table.Columns[info.Name].DataType);
                                        entityIsReadable.Extensions[info.Name] = value;
                                    }
                                }
                                else
                                {
                                    entityIsReadable.Extensions[info.Name] = value;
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
