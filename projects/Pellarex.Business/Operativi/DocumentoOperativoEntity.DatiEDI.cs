/*
 * Holds the EDI-side state of an operational document and derives numbering, warehouse and
 * linked-entity decisions from it. Most data objects (exchange rate, properties, VAT summaries,
 * opening and closing payment deadlines, numbering, Intrastat header, agent detail) have protected
 * setters, so outside serialization only this class hierarchy replaces them. Members carry short
 * DataMember names. NumerazioneDaAssegnare first consults NumerazioneGiaAssegnata, and the
 * currency properties read straight through CambioDocumentoEDI, so that object must be assigned
 * before they are read. TipoDocumentoEntitaCollegate and IdDocumentoEntitaCollegate redirect to
 * the accounting entry for the same set of document types and must be edited together.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Pellarex.Intrastat;
using Pellarex.Scadenziario;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Agenti;
using Pellarex.Tabelle;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        #region Properties

        /// <summary>
        /// ValutaBase and ValutaDocumento dereference this field without a null check, so it must
        /// be assigned before either is read.
        /// </summary>
        private Cambio mCambioDocumentoEDI;

        /// <summary>
        /// The setter is protected, so callers outside the hierarchy can read the exchange data but
        /// cannot swap it.
        /// </summary>
        [DataMember(Name = "TO82")]
        public Cambio CambioDocumentoEDI
        {
            get
            {
                return mCambioDocumentoEDI;
            }
            protected set
            {
                mCambioDocumentoEDI = value;
            }
        }

        private ProprietaDocumentoOperativo mProprietaEDI;
        [DataMember(Name = "TO83")]
        public ProprietaDocumentoOperativo ProprietaEDI
        {
            get
            {
                return mProprietaEDI;
            }
            protected set
            {
                mProprietaEDI = value;
            }
        }

        private CastellettoIva mCastellettoIvaEDI;

        [DataMember(Name = "TO84")]
        public CastellettoIva CastellettoIvaEDI
        {
            get
            {
                return mCastellettoIvaEDI;
            }
            protected set
            {
                mCastellettoIvaEDI = value;
            }
        }

        /// <summary>
        /// A second VAT summary with its own data member, so both it and CastellettoIvaEDI are
        /// serialized side by side as distinct objects.
        /// </summary>
        private CastellettoIva mCastellettoIvaCheckEDI;

        [DataMember(Name = "TO85")]
        public CastellettoIva CastellettoIvaCheckEDI
        {
            get
            {
                return mCastellettoIvaCheckEDI;
            }
            protected set
            {
                mCastellettoIvaCheckEDI = value;
            }
        }


        /// <summary>
        /// Despite the field-style name this is a public auto-property; unlike its neighbours it
        /// has no DataMember attribute.
        /// </summary>
        public CastellettoIva mCastellettoIvaInternal
        {
            get;
            protected set;
        }

        /// <summary>
        /// Starts as an empty list so IdScadenzaCollegata can read Count directly; assigning null
        /// through the protected setter would make that property throw.
        /// </summary>
        private List<RigaScadenza> listaScadAp = new List<RigaScadenza>();

        [DataMember(Name = "TO86")]
        public List<RigaScadenza> ScadenzeApertura
        {
            get
            {
                return listaScadAp;
            }
            protected set
            {
                listaScadAp = value;
            }
        }

        /// <summary>
        /// Same rule as the opening list: empty by default, and IdScadenzaCollegata consults it
        /// only when the opening list is empty.
        /// </summary>
        private List<RigaScadenza> listaScadCh = new List<RigaScadenza>();
        [DataMember(Name = "TO87")]
        public List<RigaScadenza> ScadenzeChiusura
        {
            get
            {
                return listaScadCh;
            }
            protected set
            {
                listaScadCh = value;
            }
        }

        private NumerazioneDocumento mNumerazioneDocumentoEDI;
        [DataMember(Name = "TO88")]
        public NumerazioneDocumento NumerazioneDocumentoEDI
        {
            get
            {
                return mNumerazioneDocumentoEDI;
            }
            protected set
            {
                mNumerazioneDocumentoEDI = value;
            }
        }

        private TestaIntrastat mTestaIntrastat;
        [DataMember(Name = "TO89")]
        public TestaIntrastat TestaIntrastat
        {
            get
            {
                return mTestaIntrastat;
            }
            protected set
            {
                mTestaIntrastat = value;
            }
        }

        private DatiFiscalitaAgevolata mDatiFiscalitaAgevolata;
        [DataMember(Name = "TO90")]
        public DatiFiscalitaAgevolata DatiFiscalitaAgevolata
        {
            get
            {
                return mDatiFiscalitaAgevolata;
            }
            protected set
            {
                mDatiFiscalitaAgevolata = value;
            }
        }

        /// <summary>
        /// Unlike the deadline lists, this has no initializer and stays null until a derived type
        /// assigns it.
        /// </summary>
        List<RigaDettaglioAgenti> mDettaglioAgentiDoc;
        [DataMember(Name = "TO91")]
        public List<RigaDettaglioAgenti> DettaglioAgentiEDI
        {
            get
            {
                return mDettaglioAgentiDoc;
            }
            protected set
            {
                mDettaglioAgentiDoc = value;
            }
        }

        [DataMember(Name = "TO95")]
        public TipoControlloDisponibilita TipoControlloDisponibilita
        {
            get
            {
                return mTipoControlloDisponibilita;
            }
            // Notifications fire only on a real change, with Changing raised before the assignment
            // so listeners can still read the old value, and Changed after it.
            set
            {
                if (mTipoControlloDisponibilita != value)
                {
                    RaiseNotifyPropertyChanging("TipoControlloDisponibilita");
                    mTipoControlloDisponibilita = value;
                    RaiseNotifyPropertyChanged("TipoControlloDisponibilita");
                }
            }
        }

        [DataMember(Name = "TO96")]
        public bool DataListinoDaDataConsegna
        {
            get
            {
                return mDataListinoDaDataConsegna;
            }
            // Same change-guarded notify pattern as TipoControlloDisponibilita; assigning the
            // current value raises nothing.
            set
            {
                if (mDataListinoDaDataConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataListinoDaDataConsegna");
                    mDataListinoDaDataConsegna = value;
                    RaiseNotifyPropertyChanged("DataListinoDaDataConsegna");
                }
            }
        }

        /// <summary>
        /// A private auto-property marked DataMember; data contract serialization still reads and
        /// writes it although no outside code can reach it.
        /// </summary>
        [DataMember(Name = "T132")]
        private MovimentoAnaliticoCdc mMovimentoAnaliticoCdcDettagli
        {
            get;
            set;
        }


        /// <summary>
        /// Carries a DataMember with no explicit Name plus a Column mapping, so its serialized name
        /// is the property name rather than a short code.
        /// </summary>
        [DataMember]
        [Column(Name = "ControlloSottoscortaSalvataggio")]
        public bool ControlloSottoscortaSalvataggio
        {
            get
            {
                return mControlloSottoscortaSalvataggio;
            }
            set
            {

                if (mControlloSottoscortaSalvataggio != value)
                {
                    RaiseNotifyPropertyChanging("ControlloSottoscortaSalvataggio");
                    mControlloSottoscortaSalvataggio = value;
                    RaiseNotifyPropertyChanged("ControlloSottoscortaSalvataggio");
                }
            }
        }

        /// <summary>
        /// Id del movimento CDC dei dettagli da cancellare
        /// </summary>
        [DataMember(Name = "T133")]
        public int IdMovCdcDettagliDaCancellare { get; set; }

        [DataMember(Name = "T134")]
        public bool EsistonoScadenzeInDistinta { get; set; }

        [DataMember(Name = "T135")]
        public SchemaImportazioneFile SchemaImportazioneCopiaIncolla { get; set; }

        [DataMember(Name = "T136")]
        public bool AbilitaEditingQuantitaNonFatturata { get; set; }

        /// <summary>
        /// No initializer: this list is null until something assigns it, so readers must check
        /// before enumerating.
        /// </summary>
        [DataMember(Name = "T138")]
        public ObservableList<RegistrazioniMargineGlobale> RegistrazioniModificate { get; set; }

        [DataMember(Name = "T139")]
        public bool SezionaleAlMargine { get; set; }

        [DataMember(Name = "T140")]
        public bool GestioneAttivitaSeparate { get; set; }

        [DataMember(Name = "T141")]
        public bool RigheDocumentoModificate { get; set; }

        [DataMember(Name = "T163")]
        public string OperatoreDaLogin { get; set; }

        [DataMember(Name = "T164")]
        public ClasseAutorizzazione ClasseAutorizzazione { get; protected set; }

        [DataMember(Name = "T165")]
        public bool IsScadenzePregresseAutorizzazioni { get; set; }

        [DataMember(Name = "T166")]
        public decimal SogliaAutorizzazioneSingolaRata { get; set; }

        [DataMember(Name = "T167")]
        public bool AnagraficaScaduta { get; set; }

        /// <summary>
        /// The protected setter keeps these previous base-currency totals writable only inside the
        /// hierarchy.
        /// </summary>
        [DataMember(Name = "T169")]
        public decimal OldTotImponibileVB { get; protected set; }

        [DataMember(Name = "T170")]
        public decimal OldTotDocumentoVB { get; protected set; }


        public override bool NumerazioneGiaAssegnata
        {
            get
            {
                // Deferred purchase invoices and credit notes, and the accompanying, foreign,
                // proto and regolazione group, all count as numbered once Registrato; every other
                // type follows Emesso.
                switch (this.TipoDocumento)
                {
                    case TipologiaDocumento.AcquistoFatturaDifferita:
                    case TipologiaDocumento.AcquistoNotaCreditoDifferita:
                        return Registrato;
                    case TipologiaDocumento.AcquisitoFatturaAccompagnatoria:
                    case TipologiaDocumento.AcquistoBollaEstera:
                    case TipologiaDocumento.ProtoDocumento:
                    case TipologiaDocumento.RegolazioneVendita:
                        return Registrato;
                    case TipologiaDocumento.OrdineAFornitore:
                        // A supplier order counts as already numbered before emission when it is
                        // in the authorization flow (to authorize or authorized) and already has a
                        // non-empty number.
                        if ((StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                            && !string.IsNullOrEmpty(NumeroDocumento))
                        {
                            return true;
                        }
                        return Emesso;
                    default:
                        return Emesso;
                }
            }
        }

        public override bool NumerazioneDaAssegnare
        {
            get
            {
                // Checked first so that no branch below can ask for a new number on a document
                // that already has one.
                if (NumerazioneGiaAssegnata)
                {
                    return false;
                }

                switch (this.TipoDocumento)
                {
                    case TipologiaDocumento.AcquistoFatturaDifferita:
                    case TipologiaDocumento.AcquistoNotaCreditoDifferita:
                        // Reaching this branch means NumerazioneGiaAssegnata returned Registrato
                        // as false, so the result effectively follows the RegistraDocumento
                        // option.
                        return OpzioniDocumento.RegistraDocumento && !Registrato;
                    case TipologiaDocumento.AcquisitoFatturaAccompagnatoria:
                    case TipologiaDocumento.AcquistoBollaEstera:
                    case TipologiaDocumento.ProtoDocumento:
                    case TipologiaDocumento.RegolazioneVendita:
                        return !Registrato && OpzioniDocumento.RegistraDocumento;
                    case TipologiaDocumento.OrdineAFornitore:
                        if ((StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
                            && !string.IsNullOrEmpty(NumeroDocumento))
                        {
                            return false;
                        }
                        // A null numbering setup makes the order count as needing a number;
                        // otherwise all four conditions must hold, e.g. not emitted,
                        // NumeraDocumento on, automatic numbering and an untouched number gives
                        // true, while a hand-edited number gives false.
                        if (NumerazioneDocumentoEDI == null)
                        {
                            return true;
                        }
                        return !Emesso && OpzioniDocumento.NumeraDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale && !NumeroDocumentoModificato;
                    default:
                        // For every other type, a missing numbering setup means a number is still
                        // needed, and a present one allows it only for unemitted documents with
                        // automatic numbering and an unmodified number.
                        if (NumerazioneDocumentoEDI == null)
                        {
                            return true;
                        }
                        return !Emesso && OpzioniDocumento.NumeraDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale && !NumeroDocumentoModificato;
                }
            }
        }

        public Valuta ValutaBase
        {
            get
            {
                // Throws if CambioDocumentoEDI has not been assigned yet.
                return CambioDocumentoEDI.ValutaBase;
            }
        }

        public Valuta ValutaDocumento
        {
            get
            {
                return CambioDocumentoEDI.ValutaDocumento;
            }
        }

        /// <summary>
        /// The base implementation always returns the default value and discards assignments;
        /// derived document types override it to expose a real party type.
        /// </summary>
        [DataMember(Name = "TO93")]
        public virtual TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return default(TipoAnagrafica);
            }
            set
            {
            }
        }

        public bool GeneraMagazzino
        {
            get
            {
                // Both the RegistraMagazzino option and the warehouse license must be on before
                // any row is enumerated; if either is off the answer is false without touching the
                // rows.
                if (OpzioniDocumento.RegistraMagazzino && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
                {
                    // Counts article, free-gift and return rows flagged as warehouse rows, leaving
                    // out kit and virtual bills of materials; e.g. one stocked article plus one
                    // kit row gives a count of 1 and so true, while only the kit row gives 0 and
                    // false.
                    int righeMagazzino = GetRigheDocumento<RigaDocumentoOperativo>()
                        .Cast<RigaDocumentoOperativo>()
                        .Where(righeDocumento =>
                            (righeDocumento.TipoRiga == TipoRigaDocumento.Articolo
                             || righeDocumento.TipoRiga == TipoRigaDocumento.Omaggio
                             || righeDocumento.TipoRiga == TipoRigaDocumento.Reso)
                            && righeDocumento.IsRigaDiMagazzino
                            && (!righeDocumento.IsDistintaBase
                                || (righeDocumento.TipoDistinta != TipoDistintaBase.DistintaBaseKit && righeDocumento.TipoDistinta != TipoDistintaBase.Virtuale)))
                        .Count();
                    return righeMagazzino > 0;
                }
                return false;
            }
        }

        public bool AliquoteSuperate { get; protected set; }

        public decimal TotaleImportoperBolli { get; protected set; }

        public virtual TipologiaDocumento TipoDocumentoEntitaCollegate
        {
            get
            {
                // Redirection happens only when an accounting entry is generated and its id is
                // non-zero; with IdPrimaNota at 0 the document's own type is returned.
                if (GeneraPrimaNota && IdPrimaNota != 0)
                {
                    // Received invoices and credit notes, accompanying invoices, foreign delivery
                    // notes and internal cost transfers map to the purchase accounting type; the
                    // type list below maps to the sales one.
                    if (this.TipoDocumento == TipologiaDocumento.FatturaRicevuta || this.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta
                        || this.TipoDocumento == TipologiaDocumento.AcquisitoFatturaAccompagnatoria || this.TipoDocumento == TipologiaDocumento.AcquistoBollaEstera
                        || this.TipoDocumento == TipologiaDocumento.AcquistoTrasferimentoCostiInterni)
                        return TipologiaDocumento.AcquistoFatturaPrimaNota;
                    else if(this.TipoDocumento == TipologiaDocumento.RegolazioneFTT || this.TipoDocumento == TipologiaDocumento.CaricoIniziale || this.TipoDocumento == TipologiaDocumento.ProtoDocumento
                        || this.TipoDocumento == TipologiaDocumento.RegolazioneVendita || this.TipoDocumento == TipologiaDocumento.InvenCarico)
                        return TipologiaDocumento.VenditaFatturaPrimaNota;
                    else
                        return this.TipoDocumento;
                }
                else
                {
                    return this.TipoDocumento;
                }
            }
        }

        public virtual int IdDocumentoEntitaCollegate
        {
            get
            {
                if (GeneraPrimaNota && IdPrimaNota != 0)
                {
                    // These ten types must match the ones remapped in
                    // TipoDocumentoEntitaCollegate, so type and id point at the same entity; e.g.
                    // a received invoice with GeneraPrimaNota and IdPrimaNota 57 yields
                    // AcquistoFatturaPrimaNota and 57.
                    if (this.TipoDocumento == TipologiaDocumento.FatturaRicevuta || this.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta
                        || this.TipoDocumento == TipologiaDocumento.AcquisitoFatturaAccompagnatoria || this.TipoDocumento == TipologiaDocumento.AcquistoBollaEstera
                        || this.TipoDocumento == TipologiaDocumento.AcquistoTrasferimentoCostiInterni || this.TipoDocumento == TipologiaDocumento.RegolazioneFTT || this.TipoDocumento == TipologiaDocumento.CaricoIniziale
                        || this.TipoDocumento == TipologiaDocumento.ProtoDocumento || this.TipoDocumento == TipologiaDocumento.RegolazioneVendita || this.TipoDocumento == TipologiaDocumento.InvenCarico)
                    {
                        return IdPrimaNota;
                    }
                }
                // Any other type, or no generated entry, falls back to the document's own id,
                // paired with its own type above.
                return this.IdDocumento;
            }
        }

        public int IdScadenzaCollegata
        {
            get
            {
                // The first opening deadline takes precedence; the closing list is read only when
                // there are no opening deadlines, and 0 means neither list has entries.
                if (ScadenzeApertura.Count > 0)
                {
                    return ScadenzeApertura[0].IdScadenza;
                }
                if (ScadenzeChiusura.Count > 0)
                {
                    return ScadenzeChiusura[0].IdScadenza;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// These flags use DataMember without a Name, so they are serialized under their property
        /// names rather than short codes.
        /// </summary>
        [DataMember]
        public bool MovimentiCDCGenerati { get; set; }

        [DataMember]
        public bool MovimentiComGenerati { get; set; }

        [DataMember]
        public bool FromMorphing { get; set; }

        [DataMember]
        public string IvaDichiarazionePrincipale { get; set; }

        [DataMember]
        public TipoDichiarazioneIntento TipoDichiarazionePrincipale { get; set; }
  

        [DataMember]
        public int IdCategoriaVettore { get; set; }
        #endregion

    }
}
