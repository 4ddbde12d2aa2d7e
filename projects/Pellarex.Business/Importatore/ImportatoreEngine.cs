/*
 * Builds a new operational document from rows of existing source documents, for one pair of source
 * and destination document types. Read loads the import parameters and the transformation criteria
 * for that pair into the ImportatoreEntity. Action then runs either "Refresh", which asks the data
 * layer for fresh selectable data, or "Save", which checks the selection, has the data layer fill
 * the twelve-slot Tables array and copies those tables into mDocumentoOperativoEntity in a fixed
 * order. The source and destination types and their families decide which copy blocks run. The
 * finished entity is returned serialized inside an ImportatoreResult that is stamped with the
 * source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Agenti;
using Pellarex.Acquisti;

namespace Pellarex.Importatore
{
    public partial class ImportatoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Held by this class but never assigned or read in the code shown here.
        /// </summary>
        private DocumentoOperativoEngine mDocumentoOperativoEngine;
        /// <summary>
        /// The document being assembled during Save. It is used without being assigned here, so it
        /// must already hold a document of the right type before Save reaches the row and trailer
        /// copies. The SoloRighe path relies on this most, since it skips SetTestaEntity.
        /// </summary>
        protected DocumentoOperativoEntity mDocumentoOperativoEntity;
        /// <summary>
        /// Maps an int key to a single analytic movement of the Com type. The next field does the
        /// same for the Cdc type.
        /// </summary>
        private Dictionary<int, MovimentoAnaliticoCom> mIdDocToMovCom;
        private Dictionary<int, MovimentoAnaliticoCdc> mIdDocToMovCdcDettagli;
        /// <summary>
        /// Three analytic data layers, one each for Cdc movements, Com movements and Cdc detail
        /// rows.
        /// </summary>
        private MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDataLayer;
        private MovimentiAnaliticiComDataLayer mMovimentiAnaliticiComDataLayer;
        private MovimentiAnaliticiCDCDettagliDataLayer mMovimentiAnaliticiCdcDettagliDataLayer;
        private ParametriAziendaAnalitica mParametriAziendaAnalitica;
        /// <summary>
        /// Maps an int key to the DatiParcellaResult computed for it.
        /// </summary>
        private Dictionary<int, DatiParcellaResult> mIdDocToParcelle;
        /// <summary>
        /// Maps an int key to a list of linked analytic rows: Cdc detail rows in this field,
        /// commessa rows in the next.
        /// </summary>
        private Dictionary<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>> mRigheSpeseCdcDettagli;
        private Dictionary<int, List<RigaMovimentoAnaliticoComCollegatoEntity>> mRigheSpeseCommessa;
        /// <summary>
        /// Maps an int key to a linked Cdc movement held as a head with its list of rows.
        /// </summary>
        private Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>> mIdMovCdcToMovCdc;
        /// <summary>
        /// Snapshot of the entity's source type, copied at the start of every Action so the helper
        /// methods can read it without going back to the entity.
        /// </summary>
        private TipologiaDocumento mSource;
        private TipologiaDocumento mDestination;
        /// <summary>
        /// Document family of the destination (mFamiglia) and of the source (mFamigliaSource). Save
        /// compares the two to choose which trailer, PA and agent blocks run.
        /// </summary>
        private TipoFamigliaDocumento mFamiglia;
        private TipoFamigliaDocumento mFamigliaSource;
        /// <summary>
        /// Both are set only on the Save path: the property code comes from the entity, and
        /// mImportaTestaCoda is the inverse of AggiornaSoloRighe.
        /// </summary>
        private string mCodProprieta;
        /// <summary>
        /// True when the user picked bare rows instead of whole documents. It switches Save between
        /// the Righe table and the TesteRighe master/slave pair.
        /// </summary>
        private bool mSoloRighe;
        private bool mImportaTestaCoda;
        /// <summary>
        /// Property names listed for the Com analytic movement: the movement id, the row id and the
        /// two link fields.
        /// </summary>
        private List<string> propertiesIgnoredCom = new List<string> {
            "IdMovCommessa",
            "IdRiga",
            "LinkIdRiga",
            "LinkNrRiga"
        };
        /// <summary>
        /// Same four kinds of names as the Com list, but with IdMovCdc as the movement id.
        /// </summary>
        private List<string> propertiesIgnoredCdcDettagli = new List<string> {
            "IdMovCdc",
            "IdRiga",
            "LinkIdRiga",
            "LinkNrRiga"
        };
        /// <summary>
        /// Property names for the Cdc movement head: the relation id, both dates, the document type
        /// and the registration number.
        /// </summary>
        private List<string> propertiesIgnoredCdc = new List<string> {
            "IdRelation",
            "DataRegistrazione",
            "DataCompetenza",
            "TipoDocumento",
            "NrRegistrazione"
        };
        /// <summary>
        /// Variant of mProprietaEscluse without TipoAnagrafica and without the two
        /// IdDocumentoDdtRicevutoCollegato and IdRigaDdtRicevutoCollegato names.
        /// </summary>
        private List<string> mProprietaEscluseOfferta = new List<string>("TipoDocumento".ToEnumerable().Concat<string>("Protocollo".ToEnumerable()).Concat<string>("StatoOfferta".ToEnumerable()).Concat<string>("NrRigaDettaglio".ToEnumerable()).Concat<string>("NrDettaglioMovOriginale".ToEnumerable()).Concat<string>("DettaglioSostituzione".ToEnumerable()).Concat<string>("IdDocDettaglioSostituzione".ToEnumerable()).Concat<string>("IdRigaDettaglioSostituzione".ToEnumerable()).Concat<string>("NrDettaglioMovSostituzione".ToEnumerable()).Concat<string>("RigaSostituita".ToEnumerable()).Concat<string>("DettaglioFittizioDaImportazione".ToEnumerable()).Concat<string>("IdDocumentoCollegato".ToEnumerable()).Concat<string>("IdRigaDocumentoCollegata".ToEnumerable()).Concat<string>("NrDettaglioCollegato".ToEnumerable()).Concat<string>("NrDettaglioMovCollegato".ToEnumerable()).Concat<string>("TipoDocumentoCollegato".ToEnumerable()).Concat<string>("IdFabbisognoProposta".ToEnumerable()).Concat<string>("NumeroDocumentoCollegato".ToEnumerable()).Concat<string>("DataDocumentoCollegato".ToEnumerable()).Concat<string>("QtaProdotta".ToEnumerable()).Concat<string>("QtaProdottaBase".ToEnumerable()).Concat<string>("EseguiCollaudo".ToEnumerable()).Concat<string>("NumeroCampioni".ToEnumerable()).Concat<string>("AttText1".ToEnumerable()).Concat<string>("AttText2".ToEnumerable()).Concat<string>("AttText3".ToEnumerable()).Concat<string>("AttText4".ToEnumerable()).Concat<string>("AttText5".ToEnumerable()).Concat<string>("AttText6".ToEnumerable()).Concat<string>("AttText7".ToEnumerable()).Concat<string>("AttText8".ToEnumerable()).Concat<string>("AttText9".ToEnumerable()).Concat<string>("AttText10".ToEnumerable()).Concat<string>("AttNum1".ToEnumerable()).Concat<string>("AttNum2".ToEnumerable()).Concat<string>("AttNum3".ToEnumerable()).Concat<string>("AttNum4".ToEnumerable()).Concat<string>("AttNum5".ToEnumerable()).Concat<string>("AttDate1".ToEnumerable()).Concat<string>("AttDate2".ToEnumerable()).Concat<string>("AttDate3".ToEnumerable()).Concat<string>("AttDate4".ToEnumerable()).Concat<string>("AttDate5".ToEnumerable()).Concat<string>("AttBool1".ToEnumerable()).Concat<string>("AttBool2".ToEnumerable()).Concat<string>("AttBool3".ToEnumerable()).Concat<string>("AttBool4".ToEnumerable()).Concat<string>("AttBool5".ToEnumerable()).Concat<string>("AttBool6".ToEnumerable()).Concat<string>("AttBool7".ToEnumerable()).Concat<string>("AttBool8".ToEnumerable()).Concat<string>("AttBool9".ToEnumerable()).Concat<string>("AttBool10".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturata".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturataBase".ToEnumerable()).Concat<string>("QtaNetta".ToEnumerable()).Concat<string>("ControlloSottoscortaSalvataggio".ToEnumerable()));
        /// <summary>
        /// The only exclusion list that Save passes to FillEntityFromDataRow in this code, for the
        /// document trailer, the offer trailer and the PA trailer. Unlike the other lists, it also
        /// names IdDocumentoDdtRicevutoCollegato and IdRigaDdtRicevutoCollegato.
        /// </summary>
        private List<string> mProprietaEscluse = new List<string>("TipoDocumento".ToEnumerable().Concat<string>("TipoAnagrafica".ToEnumerable()).Concat<string>("Protocollo".ToEnumerable()).Concat<string>("StatoOfferta".ToEnumerable()).Concat<string>("NrRigaDettaglio".ToEnumerable()).Concat<string>("NrDettaglioMovOriginale".ToEnumerable()).Concat<string>("DettaglioSostituzione".ToEnumerable()).Concat<string>("IdDocDettaglioSostituzione".ToEnumerable()).Concat<string>("IdRigaDettaglioSostituzione".ToEnumerable()).Concat<string>("NrDettaglioMovSostituzione".ToEnumerable()).Concat<string>("RigaSostituita".ToEnumerable()).Concat<string>("DettaglioFittizioDaImportazione".ToEnumerable()).Concat<string>("IdDocumentoCollegato".ToEnumerable()).Concat<string>("IdRigaDocumentoCollegata".ToEnumerable()).Concat<string>("NrDettaglioCollegato".ToEnumerable()).Concat<string>("NrDettaglioMovCollegato".ToEnumerable()).Concat<string>("TipoDocumentoCollegato".ToEnumerable()).Concat<string>("IdFabbisognoProposta".ToEnumerable()).Concat<string>("NumeroDocumentoCollegato".ToEnumerable()).Concat<string>("DataDocumentoCollegato".ToEnumerable()).Concat<string>("QtaProdotta".ToEnumerable()).Concat<string>("QtaProdottaBase".ToEnumerable()).Concat<string>("EseguiCollaudo".ToEnumerable()).Concat<string>("NumeroCampioni".ToEnumerable()).Concat<string>("AttText1".ToEnumerable()).Concat<string>("AttText2".ToEnumerable()).Concat<string>("AttText3".ToEnumerable()).Concat<string>("AttText4".ToEnumerable()).Concat<string>("AttText5".ToEnumerable()).Concat<string>("AttText6".ToEnumerable()).Concat<string>("AttText7".ToEnumerable()).Concat<string>("AttText8".ToEnumerable()).Concat<string>("AttText9".ToEnumerable()).Concat<string>("AttText10".ToEnumerable()).Concat<string>("AttNum1".ToEnumerable()).Concat<string>("AttNum2".ToEnumerable()).Concat<string>("AttNum3".ToEnumerable()).Concat<string>("AttNum4".ToEnumerable()).Concat<string>("AttNum5".ToEnumerable()).Concat<string>("AttDate1".ToEnumerable()).Concat<string>("AttDate2".ToEnumerable()).Concat<string>("AttDate3".ToEnumerable()).Concat<string>("AttDate4".ToEnumerable()).Concat<string>("AttDate5".ToEnumerable()).Concat<string>("AttBool1".ToEnumerable()).Concat<string>("AttBool2".ToEnumerable()).Concat<string>("AttBool3".ToEnumerable()).Concat<string>("AttBool4".ToEnumerable()).Concat<string>("AttBool5".ToEnumerable()).Concat<string>("AttBool6".ToEnumerable()).Concat<string>("AttBool7".ToEnumerable()).Concat<string>("AttBool8".ToEnumerable()).Concat<string>("AttBool9".ToEnumerable()).Concat<string>("AttBool10".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturata".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturataBase".ToEnumerable()).Concat<string>("QtaNetta".ToEnumerable()).Concat<string>("IdDocumentoDdtRicevutoCollegato".ToEnumerable()).Concat<string>("IdRigaDdtRicevutoCollegato".ToEnumerable()).Concat<string>("ControlloSottoscortaSalvataggio".ToEnumerable()));
        /// <summary>
        /// Variant of mProprietaEscluse that adds Partita and drops the two DdtRicevuto link names.
        /// </summary>
        private List<string> mProprietaEscluseProvvisoria = new List<string>("TipoDocumento".ToEnumerable().Concat<string>("TipoAnagrafica".ToEnumerable()).Concat<string>("Protocollo".ToEnumerable()).Concat<string>("StatoOfferta".ToEnumerable()).Concat<string>("NrRigaDettaglio".ToEnumerable()).Concat<string>("NrDettaglioMovOriginale".ToEnumerable()).Concat<string>("DettaglioSostituzione".ToEnumerable()).Concat<string>("IdDocDettaglioSostituzione".ToEnumerable()).Concat<string>("IdRigaDettaglioSostituzione".ToEnumerable()).Concat<string>("NrDettaglioMovSostituzione".ToEnumerable()).Concat<string>("RigaSostituita".ToEnumerable()).Concat<string>("DettaglioFittizioDaImportazione".ToEnumerable()).Concat<string>("IdDocumentoCollegato".ToEnumerable()).Concat<string>("IdRigaDocumentoCollegata".ToEnumerable()).Concat<string>("NrDettaglioCollegato".ToEnumerable()).Concat<string>("NrDettaglioMovCollegato".ToEnumerable()).Concat<string>("TipoDocumentoCollegato".ToEnumerable()).Concat<string>("Partita".ToEnumerable()).Concat<string>("IdFabbisognoProposta".ToEnumerable()).Concat<string>("NumeroDocumentoCollegato".ToEnumerable()).Concat<string>("DataDocumentoCollegato".ToEnumerable()).Concat<string>("QtaProdotta".ToEnumerable()).Concat<string>("QtaProdottaBase".ToEnumerable()).Concat<string>("EseguiCollaudo".ToEnumerable()).Concat<string>("NumeroCampioni".ToEnumerable()).Concat<string>("AttText1".ToEnumerable()).Concat<string>("AttText2".ToEnumerable()).Concat<string>("AttText3".ToEnumerable()).Concat<string>("AttText4".ToEnumerable()).Concat<string>("AttText5".ToEnumerable()).Concat<string>("AttText6".ToEnumerable()).Concat<string>("AttText7".ToEnumerable()).Concat<string>("AttText8".ToEnumerable()).Concat<string>("AttText9".ToEnumerable()).Concat<string>("AttText10".ToEnumerable()).Concat<string>("AttNum1".ToEnumerable()).Concat<string>("AttNum2".ToEnumerable()).Concat<string>("AttNum3".ToEnumerable()).Concat<string>("AttNum4".ToEnumerable()).Concat<string>("AttNum5".ToEnumerable()).Concat<string>("AttDate1".ToEnumerable()).Concat<string>("AttDate2".ToEnumerable()).Concat<string>("AttDate3".ToEnumerable()).Concat<string>("AttDate4".ToEnumerable()).Concat<string>("AttDate5".ToEnumerable()).Concat<string>("AttBool1".ToEnumerable()).Concat<string>("AttBool2".ToEnumerable()).Concat<string>("AttBool3".ToEnumerable()).Concat<string>("AttBool4".ToEnumerable()).Concat<string>("AttBool5".ToEnumerable()).Concat<string>("AttBool6".ToEnumerable()).Concat<string>("AttBool7".ToEnumerable()).Concat<string>("AttBool8".ToEnumerable()).Concat<string>("AttBool9".ToEnumerable()).Concat<string>("AttBool10".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturata".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturataBase".ToEnumerable()).Concat<string>("QtaNetta".ToEnumerable()).Concat<string>("ControlloSottoscortaSalvataggio".ToEnumerable()));
        /// <summary>
        /// Variant of mProprietaEscluse without EseguiCollaudo, NumeroCampioni and the two
        /// DdtRicevuto link names.
        /// </summary>
        private List<string> mProprietaEscluseOrdLav = new List<string>("TipoDocumento".ToEnumerable().Concat<string>("TipoAnagrafica".ToEnumerable()).Concat<string>("Protocollo".ToEnumerable()).Concat<string>("StatoOfferta".ToEnumerable()).Concat<string>("NrRigaDettaglio".ToEnumerable()).Concat<string>("NrDettaglioMovOriginale".ToEnumerable()).Concat<string>("DettaglioSostituzione".ToEnumerable()).Concat<string>("IdDocDettaglioSostituzione".ToEnumerable()).Concat<string>("IdRigaDettaglioSostituzione".ToEnumerable()).Concat<string>("NrDettaglioMovSostituzione".ToEnumerable()).Concat<string>("RigaSostituita".ToEnumerable()).Concat<string>("DettaglioFittizioDaImportazione".ToEnumerable()).Concat<string>("IdDocumentoCollegato".ToEnumerable()).Concat<string>("IdRigaDocumentoCollegata".ToEnumerable()).Concat<string>("NrDettaglioCollegato".ToEnumerable()).Concat<string>("NrDettaglioMovCollegato".ToEnumerable()).Concat<string>("TipoDocumentoCollegato".ToEnumerable()).Concat<string>("IdFabbisognoProposta".ToEnumerable()).Concat<string>("NumeroDocumentoCollegato".ToEnumerable()).Concat<string>("DataDocumentoCollegato".ToEnumerable()).Concat<string>("QtaProdotta".ToEnumerable()).Concat<string>("QtaProdottaBase".ToEnumerable()).Concat<string>("AttText1".ToEnumerable()).Concat<string>("AttText2".ToEnumerable()).Concat<string>("AttText3".ToEnumerable()).Concat<string>("AttText4".ToEnumerable()).Concat<string>("AttText5".ToEnumerable()).Concat<string>("AttText6".ToEnumerable()).Concat<string>("AttText7".ToEnumerable()).Concat<string>("AttText8".ToEnumerable()).Concat<string>("AttText9".ToEnumerable()).Concat<string>("AttText10".ToEnumerable()).Concat<string>("AttNum1".ToEnumerable()).Concat<string>("AttNum2".ToEnumerable()).Concat<string>("AttNum3".ToEnumerable()).Concat<string>("AttNum4".ToEnumerable()).Concat<string>("AttNum5".ToEnumerable()).Concat<string>("AttDate1".ToEnumerable()).Concat<string>("AttDate2".ToEnumerable()).Concat<string>("AttDate3".ToEnumerable()).Concat<string>("AttDate4".ToEnumerable()).Concat<string>("AttDate5".ToEnumerable()).Concat<string>("AttBool1".ToEnumerable()).Concat<string>("AttBool2".ToEnumerable()).Concat<string>("AttBool3".ToEnumerable()).Concat<string>("AttBool4".ToEnumerable()).Concat<string>("AttBool5".ToEnumerable()).Concat<string>("AttBool6".ToEnumerable()).Concat<string>("AttBool7".ToEnumerable()).Concat<string>("AttBool8".ToEnumerable()).Concat<string>("AttBool9".ToEnumerable()).Concat<string>("AttBool10".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturata".ToEnumerable()).Concat<string>("QtaDisponibileNonFatturataBase".ToEnumerable()).Concat<string>("QtaNetta".ToEnumerable()).Concat<string>("ControlloSottoscortaSalvataggio".ToEnumerable()));

        /// <summary>
        /// Typed view of the base mEntity. Because it uses the as operator, it yields null rather
        /// than throwing when mEntity is some other entity type.
        /// </summary>
        protected ImportatoreEntity Entity
        {
            get
            {
                return this.mEntity as ImportatoreEntity;
            }
        }

        /// <summary>
        /// Filled on Save with a fresh twelve-slot array. The data layer's selection call fills the
        /// slots. By how Save reads them: 0 is the head, 1 the rows, 2 the trailer, 3 the offer
        /// trailer, 4 the agents, 5 the movement details, 6 the fulfilment details, 7 the PA
        /// trailer, 8 to 10 the subcontract processing rows with their extra movement and
        /// fulfilment rows, and 11 the transport services. Only slots 8 to 11 are checked for null
        /// before use.
        /// </summary>
        public DataTable[] Tables { get; set; }

        /// <summary>
        /// Protected, so only derived engines can be built. The item name goes unchanged to
        /// ModalEngineBase.
        /// </summary>
        protected ImportatoreEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Starts from the entity built by the base Read, then copies the import parameters onto it
        /// and attaches the transformation criteria for the chosen source, destination and
        /// destination property.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // Must be stored in mEntity first, because every Entity access below reads that field.
            this.mEntity = base.Read(param);
            ImportatoreParamEntity importatoreParamEntity = param as ImportatoreParamEntity;
            this.Entity.Source = importatoreParamEntity.Source;
            this.Entity.Destination = importatoreParamEntity.Destination;
            this.Entity.ProprietaDestinazione = importatoreParamEntity.ProprietaDestinazione;
            this.Entity.EntrataProdottiTerzista = importatoreParamEntity.EntrataProdottiTerzista;
            this.Entity.DDTProvenienteTerzista = importatoreParamEntity.DDTProvenienteTerzista;
            // Looked up from the source type, the destination type and the destination property
            // together. When the result is not IsValid, the criterion fields keep whatever the
            // base Read left in them.
            CriteriTrasformazione criteriTrasformazione = AlbeTorCommon.GetCriteriTrasformazione(this.AlbeTor, this.Entity.Source, this.Entity.Destination, this.Entity.ProprietaDestinazione);
            if (criteriTrasformazione.IsValid)
            {
                this.Entity.CriterioTrasformazione = criteriTrasformazione.IdCriterio;
                this.Entity.CriterioTrasformazioneEDI = criteriTrasformazione;
                // Only set when the destination is PackingList and the criteria have at least one
                // row. Otherwise PackingListNoAnagrafica is left as it was.
                if (this.Entity.Destination == TipologiaDocumento.PackingList && criteriTrasformazione.Righe.Count > 0)
                {
                    // For example, criteria rows with NomeCampo "Articolo" and "Quantita" give
                    // zero matches, so the flag becomes true. One row named exactly "IdAnagrafica"
                    // makes it false.
                    if (criteriTrasformazione.Righe.Where(a => a.NomeCampo == "IdAnagrafica").Count() == 0)
                    {
                        this.Entity.PackingListNoAnagrafica = true;
                    }
                    else
                    {
                        this.Entity.PackingListNoAnagrafica = false;
                    }
                }
            }
            // These four values are reset on every Read, whatever the previous state. Destination
            // handling follows the AnagraficheDestini license module.
            this.Entity.SoloRighe = false;
            this.Entity.SoloRigheCombo = 0;
            this.Entity.RiassegnaLinkNote = true;
            this.Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
            return this.Entity;
        }

        /// <summary>
        /// Runs one of two actions on the current selection and always returns an ImportatoreResult
        /// whose Source is the current source type.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // Snapshots the entity's settings into fields before any branch, because
            // SetRigheEntity, the Leggi methods and the other helpers read the fields, not the
            // entity.
            this.mSource = this.Entity.Source;
            this.mDestination = this.Entity.Destination;
            this.mSoloRighe = this.Entity.SoloRighe;
            this.mFamiglia = this.Entity.TipoFamiglia;
            this.mFamigliaSource = this.Entity.TipoFamigliaSource;
            // One data layer built from the current entity serves both actions.
            ImportatoreDataLayerBase importatoreDataLayerBase = this.CreateImportatore(this.Entity);
            ImportatoreResult importatoreResult = null;
            switch (actionName)
            {
                // Reloads the selectable data through the data layer.
                case "Refresh":
                    {
                        List<RigaDocumentoImportatore> list = new List<RigaDocumentoImportatore>();
                        // The entity's own row list is passed only when it has rows. Otherwise a
                        // new empty list is passed in its place.
                        if (this.Entity.RigheDocumentoList.Count > 0)
                        {
                            list = this.Entity.RigheDocumentoList;
                        }
                        importatoreResult = importatoreDataLayerBase.RefreshData(this.mSoloRighe, list, this.mFamigliaSource);
                        break;
                    }
                // Save runs as a chain of gates. The selection must exist, the head check must
                // return no message at all, and the selection call must report no errors. Only
                // then is the document built and serialized. Each gate replaces importatoreResult,
                // so the result returned carries only the messages of the last step that ran.
                case "Save":
                    {
                        // Marks that nothing usable was selected. It stops the rest of Save and
                        // leaves the message as the result.
                        bool flag = false;
                        this.mCodProprieta = this.Entity.CodiceProprieta;
                        this.mImportaTestaCoda = !this.Entity.AggiornaSoloRighe;
                        if (this.mSoloRighe)
                        {
                            // In rows-only mode only Righe is required. In whole-document mode,
                            // both TesteRighe and its Slave table must be present.
                            if (this.Entity.Righe == null)
                            {
                                importatoreResult = new ImportatoreResult();
                                importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                                flag = true;
                            }
                        }
                        else if (this.Entity.TesteRighe == null)
                        {
                            importatoreResult = new ImportatoreResult();
                            importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                            flag = true;
                        }
                        else if (this.Entity.TesteRighe.Slave == null)
                        {
                            importatoreResult = new ImportatoreResult();
                            importatoreResult.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
                            flag = true;
                        }
                        if (!flag)
                        {
                            if (this.mSoloRighe)
                            {
                                // Quantity-driven row selection applies only to these two pairs,
                                // OrdineDaCliente to DDTEmesso and OrdineLavorazione to
                                // DDTRicevuto, and only when QuantitaDaImportare is above zero. A
                                // value of 0 leaves the user's row selection unchanged.
                                if ((this.Entity.Source == TipologiaDocumento.OrdineDaCliente && this.Entity.Destination == TipologiaDocumento.DDTEmesso) || (this.Entity.Source == TipologiaDocumento.OrdineLavorazione && this.Entity.Destination == TipologiaDocumento.DDTRicevuto))
                                {
                                    if (this.Entity.QuantitaDaImportare > 0m)
                                    {
                                        importatoreDataLayerBase.SelezionaRigheDaQtaDaImportare(this.Entity.Righe);
                                    }
                                }
                                importatoreResult = new ImportatoreResult();
                                // The check is given the table name of the selection: Righe in
                                // rows-only mode, the Slave table otherwise.
                                importatoreResult.MessageList.Add(importatoreDataLayerBase.ControlloTesteSelezionate(this.Entity.Righe.TableName));
                            }
                            else
                            {
                                importatoreResult = new ImportatoreResult();
                                importatoreResult.MessageList.Add(importatoreDataLayerBase.ControlloTesteSelezionate(this.Entity.TesteRighe.Slave.TableName));
                            }
                            // Any message from the head check, even one that is not an error,
                            // stops the import here.
                            if (importatoreResult.MessageList.IsEmpty)
                            {
                                // A fresh array on every Save, so no table from an earlier import
                                // can leak in. Slots the selection call does not fill stay null.
                                this.Tables = new DataTable[12];
                                if (this.mSoloRighe)
                                {
                                    importatoreResult = new ImportatoreResult();
                                    importatoreResult.MessageList.Add(importatoreDataLayerBase.GetSelezioneRighe(this.Entity.Righe, this.Entity.RighePregresso, this.Tables));
                                }
                                else
                                {
                                    importatoreResult = new ImportatoreResult();
                                    importatoreResult.MessageList.Add(importatoreDataLayerBase.GetSelezioneTeste(this.Entity.TesteRighe.Master, this.Entity.TesteRighe.Slave, this.Entity.RighePregresso, this.Tables));
                                }
                                // More lenient than the head check. The import continues when the
                                // list is empty or when HasErrors is false, so messages that
                                // HasErrors does not count still let the document be built.
                                if (importatoreResult.MessageList.IsEmpty || !importatoreResult.MessageList.HasErrors)
                                {
                                    // The reference numbering code and the reference document date
                                    // come from the company account parameters and travel back to
                                    // the caller with the result.
                                    ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
                                    importatoreResult.CodiceNumerazioneInRiferimento = parametriAziendaConti.CodiceNumerazioneInRiferimento;
                                    importatoreResult.DataDocumentoInRiferimento = parametriAziendaConti.DataDocumentoInRiferimento;
                                    if (this.mSoloRighe)
                                    {
                                        // Rows-only mode skips SetTestaEntity and all the trailer
                                        // blocks. Only rows, analytic expense rows and the shared
                                        // detail steps below are applied.
                                        foreach (DataRow dataRow in this.Tables[1].Rows)
                                        {
                                            // Each row gets its 1-based position in Tables[1]. For
                                            // example, the third row receives 3. Both loops in
                                            // Save number rows the same way.
                                            this.SetRigheEntity(dataRow, this.Tables[1].Rows.IndexOf(dataRow) + 1);
                                        }
                                        // Runs after every row is set, so the analytic expense
                                        // rows can be attached to the finished row set.
                                        this.AggiungiRigheSpeseAnalitica();
                                        if (this.mSource == TipologiaDocumento.OrdineLavorazione)
                                        {
                                            // Adjusts the imported rows when the source is a work
                                            // order. This runs after the analytic rows in both
                                            // modes.
                                            this.ImpostaRigheOrdineLavorazione(this.mDocumentoOperativoEntity);
                                        }
                                    }
                                    else
                                    {
                                        // The head is copied from Tables[0]. It gets the result so
                                        // that it can add messages to it.
                                        this.SetTestaEntity(this.mDocumentoOperativoEntity, this.Tables[0], importatoreResult);
                                        foreach (DataRow dataRow in this.Tables[1].Rows)
                                        {
                                            this.SetRigheEntity(dataRow, this.Tables[1].Rows.IndexOf(dataRow) + 1);
                                        }
                                        this.AggiungiRigheSpeseAnalitica();
                                        if (this.mSource == TipologiaDocumento.OrdineLavorazione)
                                        {
                                            this.ImpostaRigheOrdineLavorazione(this.mDocumentoOperativoEntity);
                                        }
                                        // For ListinoFornitori the trailer is always copied,
                                        // through the else branch below. For every other
                                        // destination, whether it is copied depends on the
                                        // families and the document pair.
                                        if (this.mDestination != TipologiaDocumento.ListinoFornitori)
                                        {
                                            // Same family on both sides: the trailer is copied,
                                            // the invoicing account is refreshed, and, if the
                                            // Trasporti module is licensed, the transport services
                                            // and the carrier category are loaded.
                                            if (this.mFamiglia == this.mFamigliaSource)
                                            {
                                                // Fills CodaDocumento from the first row of
                                                // Tables[2], passing mProprietaEscluse as the list
                                                // of names. Tables[2] must therefore have at least
                                                // one row here.
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                                this.LeggiContoAnagraficaRiferimento(this.mDocumentoOperativoEntity);
                                                if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
                                                {
                                                    // Tables[11] may be left null by the selection call,
                                                    // so the transport rows are read only when it
                                                    // exists.
                                                    if (this.Tables[11] != null)
                                                    {
                                                        foreach (DataRow dataRow in this.Tables[11].Rows)
                                                        {
                                                            this.SetRigheServiziTrasportoEntity(dataRow, this.Tables[11].Rows.IndexOf(dataRow) + 1);
                                                        }
                                                    }
                                                    // Must run after the trailer is copied, since it
                                                    // reads Vettore1 from CodaDocumento.
                                                    this.LeggiCategoriaVettore(this.mDocumentoOperativoEntity);
                                                }
                                            }
                                            else if (this.mSource == TipologiaDocumento.Preventivo && this.mDestination == TipologiaDocumento.DocumentoVenditaImmediato)
                                            {
                                                // When the families differ, only the pairs in this
                                                // chain copy the trailer. Any other pair, such as
                                                // Preventivo to Fattura, leaves CodaDocumento as it
                                                // already was.
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mDestination == TipologiaDocumento.PackingList || this.mDestination == TipologiaDocumento.DocumentoTrasportoTerzista)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mSource == TipologiaDocumento.OrdineLavorazione && this.mDestination == TipologiaDocumento.DDTRicevuto)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mSource == TipologiaDocumento.Preventivo && this.mDestination == TipologiaDocumento.DDTEmesso)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mSource == TipologiaDocumento.Preventivo && this.mDestination == TipologiaDocumento.OrdineDaCliente)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mSource == TipologiaDocumento.OrdineDaCliente && this.mDestination == TipologiaDocumento.OrdineAFornitore)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                            else if (this.mSource == TipologiaDocumento.OffertaDiVendita && this.mDestination == TipologiaDocumento.OrdineProgramma)
                                            {
                                                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                            }
                                        }
                                        else
                                        {
                                            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(this.mDocumentoOperativoEntity.CodaDocumento, this.Tables[2].Rows[0], 1, this.mProprietaEscluse);
                                        }
                                        // Offer-to-offer imports also copy the offer-specific
                                        // trailer, from the first row of Tables[3]. The cast
                                        // requires the document to be an OffertaDiVenditaEntity.
                                        if (this.mSource == TipologiaDocumento.OffertaDiVendita && this.mDestination == TipologiaDocumento.OffertaDiVendita)
                                        {
                                            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(((OffertaDiVenditaEntity)this.mDocumentoOperativoEntity).CodaOfferta, this.Tables[3].Rows[0], 1, this.mProprietaEscluse);
                                        }
                                        // Imports within CicloAttivo copy the PA trailer from the
                                        // first row of Tables[7]. The cast requires a
                                        // DocumentoVenditaEntity.
                                        if (this.mFamiglia == TipoFamigliaDocumento.CicloAttivo && this.mFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
                                        {
                                            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(((DocumentoVenditaEntity)this.mDocumentoOperativoEntity).CodaPA, this.Tables[7].Rows[0], 1, this.mProprietaEscluse);
                                        }
                                    }
                                    // The steps from here run in both modes. They fill movement
                                    // details from Tables[5] and fulfilment details from
                                    // Tables[6], in that order.
                                    List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
                                    foreach (DataRow dataRow in this.Tables[5].Rows)
                                    {
                                        this.SetRigheDettaglioMovimentazioneEntity(dettagliMovimentazione, dataRow, this.Tables[5].Rows.IndexOf(dataRow) + 1);
                                    }
                                    // From OrdineAFornitore to BozzaOrdineFornitore, the supplier
                                    // order coordinates are removed from the movement details
                                    // before they reach the entity.
                                    if (this.mSource == TipologiaDocumento.OrdineAFornitore && this.mDestination == TipologiaDocumento.BozzaOrdineFornitore)
                                    {
                                        this.EliminaCoordinateOrdineFornitore(dettagliMovimentazione);
                                    }
                                    // From a work order to BozzaOrdineFornitore, the return detail
                                    // links are changed unless EntrataProdottiTerzista is set.
                                    if (this.mSource == TipologiaDocumento.OrdineLavorazione && this.mDestination == TipologiaDocumento.BozzaOrdineFornitore && !this.Entity.EntrataProdottiTerzista)
                                    {
                                        this.ModificaLinkDettagliReso(dettagliMovimentazione);
                                    }
                                    // The movement list is handed to the entity before the
                                    // subcontract block, which later appends rows from Tables[9]
                                    // to this same dettagliMovimentazione.
                                    this.mDocumentoOperativoEntity.SetDettagliMovimentazione(dettagliMovimentazione);
                                    // Fulfilment details are built and handed over the same way as
                                    // the movement details, before any subcontract rows.
                                    List<RigaDettaglioEvasioneCommon> dettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
                                    foreach (DataRow dataRow in this.Tables[6].Rows)
                                    {
                                        this.SetRigheDettaglioEvasioneEntity(dettaglioEvasione, dataRow, this.Tables[6].Rows.IndexOf(dataRow) + 1);
                                    }
                                    this.mDocumentoOperativoEntity.SetDettaglioEvasione(dettaglioEvasione);
                                    // Subcontract processing runs only when the
                                    // DDTProvenienteTerzista parameter was set and the data layer
                                    // filled Tables[8].
                                    if (this.Entity.DDTProvenienteTerzista && this.Tables[8] != null)
                                    {
                                        foreach (DataRow dataRow in this.Tables[8].Rows)
                                        {
                                            this.SetRigheEntityLavorazioni(dataRow, this.Tables[8].Rows.IndexOf(dataRow) + 1);
                                        }
                                        // The extra movement rows from Tables[9] and fulfilment
                                        // rows from Tables[10] are added only when at least one
                                        // processing row exists. Either table may be null and is
                                        // then skipped.
                                        if (this.Tables[8].Rows.Count > 0)
                                        {
                                            if (this.Tables[9] != null)
                                            {
                                                foreach (DataRow dataRow in this.Tables[9].Rows)
                                                {
                                                    this.SetRigheDettaglioMovimentazioneEntity(dettagliMovimentazione, dataRow, this.Tables[9].Rows.IndexOf(dataRow) + 1);
                                                }
                                            }
                                            if (this.Tables[10] != null)
                                            {
                                                foreach (DataRow dataRow in this.Tables[10].Rows)
                                                {
                                                    this.SetRigheDettaglioEvasioneEntity(dettaglioEvasione, dataRow, this.Tables[10].Rows.IndexOf(dataRow) + 1);
                                                }
                                            }
                                            // Runs last in this block, after the processing rows
                                            // and their detail rows are all set.
                                            this.ImpostaQtasuLavorazioni();
                                        }
                                    }
                                    // Takes the entity's current movement and fulfilment details,
                                    // including any subcontract additions, and stores the list
                                    // that CancellaDettagliMovimentazioneEvasi returns.
                                    this.mDocumentoOperativoEntity.SetDettagliMovimentazione(this.CancellaDettagliMovimentazioneEvasi(this.mDocumentoOperativoEntity.DettagliMovimentazione, this.mDocumentoOperativoEntity.DettaglioEvasione));
                                    // Agents are copied only when both source and destination are
                                    // CicloAttivo, from Tables[4]. The cast requires a
                                    // DocumentoVenditaEntity.
                                    if (this.mFamigliaSource == TipoFamigliaDocumento.CicloAttivo && this.mFamiglia == TipoFamigliaDocumento.CicloAttivo)
                                    {
                                        List<RigaDettaglioAgenti> dettaglioAgenti = new List<RigaDettaglioAgenti>();
                                        foreach (DataRow dataRow in this.Tables[4].Rows)
                                        {
                                            this.SetRigheAgentiEntity(dettaglioAgenti, dataRow, this.Tables[4].Rows.IndexOf(dataRow) + 1);
                                        }
                                        ((DocumentoVenditaEntity)this.mDocumentoOperativoEntity).SetDettaglioAgenti(dettaglioAgenti);
                                    }
                                    // The caller receives the built document as
                                    // DataContract-serialized content in Entity, not as the live
                                    // object.
                                    importatoreResult.Entity = SerializeHelper.DataContractSerialize(this.mDocumentoOperativoEntity, false);
                                }
                            }
                        }
                        break;
                    }
            }
            // Stamped on every result, including the early "nothing selected" results.
            importatoreResult.Source = this.mSource;
            return importatoreResult;
        }

        /// <summary>
        /// Replaces the customer account when a customer order or DDT is invoiced to a reference
        /// customer in the trailer. All of these must hold: the source is OrdineDaCliente or
        /// DDTEmesso, the destination is Fattura, destination handling is licensed, and
        /// IdAnagrafica differs from IdAnagraficaRiferimento. If the looked-up customer is not
        /// valid, the account is left unchanged. The cast means the document must be a
        /// DocumentoVenditaEntity.
        /// </summary>
        protected virtual void LeggiContoAnagraficaRiferimento(DocumentoOperativoEntity documentoOperativoEntity)
        {
            if (this.Entity.Source == TipologiaDocumento.OrdineDaCliente || this.Entity.Source == TipologiaDocumento.DDTEmesso)
            {
                if (this.Entity.Destination == TipologiaDocumento.Fattura && this.Entity.AbilitaGestioneDestini && documentoOperativoEntity.IdAnagrafica != ((DocumentoVenditaEntity)documentoOperativoEntity).CodaDocumento.IdAnagraficaRiferimento)
                {
                    AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, ((DocumentoVenditaEntity)documentoOperativoEntity).CodaDocumento.IdAnagraficaRiferimento);
                    if (anagraficaCliente.IsValid)
                    {
                        documentoOperativoEntity.ContoClienteFornitore = anagraficaCliente.Conto;
                    }
                }
            }
        }

        /// <summary>
        /// Sets IdCategoriaVettore from the first carrier in the trailer. A positive Vettore1 with
        /// a valid carrier gives that carrier's category. A positive Vettore1 with an invalid
        /// lookup gives 0. Zero or a negative value leaves the category untouched. Save calls this
        /// only when the Trasporti module is licensed.
        /// </summary>
        protected virtual void LeggiCategoriaVettore(DocumentoOperativoEntity documentoOperativoEntity)
        {
            if (documentoOperativoEntity.CodaDocumento.Vettore1 > 0)
            {
                AnagraficaVettore anagraficaVettore = AlbeTorCommon.GetAnagraficaVettore(this.AlbeTor, documentoOperativoEntity.CodaDocumento.Vettore1);
                if (anagraficaVettore.IsValid)
                {
                    documentoOperativoEntity.IdCategoriaVettore = anagraficaVettore.IdCategoriaVettore;
                    return;
                }
                documentoOperativoEntity.IdCategoriaVettore = 0;
            }
        }
    }
}
