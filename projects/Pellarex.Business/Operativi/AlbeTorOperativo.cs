/*
 * Extension methods on EDIAbstractFactoryBase that turn an operational document, one of its rows
 * or loose arguments into a parameter object and ask the factory for data under a string key such
 * as FornitoreResult, ClienteResult, ContributiRAEE, PrezziScontiProdottoRigaDocumento,
 * CastellettoIva or DefaultAnaliticaCdcCom. Each method copies fields into a typed param entity or
 * a DataParameters list and returns what GetEntityDataInfo or GetEntityDataInfoArray gives back
 * for that key. The class holds no state, so calls need no set order. Logic such as the price-list
 * date fallback and the supplier/customer key choice is repeated inside each overload rather than
 * shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Stateless static class, so every method here is an extension on the factory. The key string
    /// passed to the factory picks which data is built, and the param entity carries the inputs.
    /// Overloads of one name differ only in which fields they fill and where they read them from,
    /// so a change to one overload does not reach the others.
    /// </summary>
    public  static class AlbeTorOperativo
    {
        
           


        /// <summary>
        /// Base overload for the counterpart lookup. It builds ControparteParamEntity from ten
        /// document fields and picks the key from the document's own counterpart type.
        /// documentoEntity and its ProprietaEDI must be non-null, or the member access throws a
        /// NullReferenceException before the factory is reached.
        /// </summary>
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity documentoEntity)
        {

            // The constructor arguments are positional, so their order must match the
            // ControparteParamEntity constructor. Swapping DataRegistrazione and DataDocumento,
            // which share a type, would still compile but would send the dates the wrong way
            // round.
            var parametri = new ControparteParamEntity(documentoEntity.IdAnagrafica,
                                                       documentoEntity.TipoDocumento,
                                                       documentoEntity.Divisa,
                                                       documentoEntity.SezionaleIva,
                                                       documentoEntity.DataRegistrazione,
                                                       documentoEntity.DataDocumento,
                                                       documentoEntity.TipoFamiglia,
                                                       documentoEntity.TipoRegistro,
                                                       documentoEntity.ProprietaEDI.TipoValoreUnitario,
                                                       documentoEntity.EntityState);
            // Only Fornitore is routed to the supplier key. Every other value of
            // TipologiaAnagrafica, Lead included, falls to the else branch and asks for
            // ClienteResult.
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
              return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", parametri);
            }
            else
            {
                return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", parametri);
            }
          

        }

        /// <summary>
        /// Same as the base overload, but warningOff goes in as an eleventh constructor argument.
        /// That selects a different ControparteParamEntity constructor, while the key choice stays
        /// the same.
        /// </summary>
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity documentoEntity,bool warningOff)
        {

            var parametri = new ControparteParamEntity(documentoEntity.IdAnagrafica,
                                                       documentoEntity.TipoDocumento,
                                                       documentoEntity.Divisa,
                                                       documentoEntity.SezionaleIva,
                                                       documentoEntity.DataRegistrazione,
                                                       documentoEntity.DataDocumento,
                                                       documentoEntity.TipoFamiglia,
                                                       documentoEntity.TipoRegistro,
                                                       documentoEntity.ProprietaEDI.TipoValoreUnitario,
                                                       documentoEntity.EntityState,warningOff);
            // Same two-way choice as the base overload: Fornitore gets FornitoreResult and every
            // other counterpart type gets ClienteResult.
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", parametri);
            }
            else
            {
                return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", parametri);
            }


        }


          /// <summary>
          /// Adds includiClientiFidoBloccante, passed to the constructor in place of a warning
          /// flag, and a separate tipoAnagrafica argument. The argument only sets the Leads flag;
          /// the supplier/customer key is still chosen from documentoEntity.TipologiaAnagrafica.
          /// </summary>
          public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, bool includiClientiFidoBloccante, DocumentoOperativoEntity documentoEntity, TipoAnagrafica tipoAnagrafica)
        {

            var parametri = new ControparteParamEntity(documentoEntity.IdAnagrafica,
                                                       documentoEntity.TipoDocumento,
                                                       documentoEntity.Divisa,
                                                       documentoEntity.SezionaleIva,
                                                       documentoEntity.DataRegistrazione,
                                                       documentoEntity.DataDocumento,
                                                       documentoEntity.TipoFamiglia,
                                                       documentoEntity.TipoRegistro,
                                                       documentoEntity.ProprietaEDI.TipoValoreUnitario,
                                                       includiClientiFidoBloccante,
                                                       documentoEntity.EntityState);
            // Leads is true only when the caller passes TipoAnagrafica.Lead. For example, with a
            // document whose TipologiaAnagrafica is Cliente and tipoAnagrafica = Lead, the request
            // goes to ClienteResult with Leads = true.
            parametri.Leads = TipoAnagrafica.Lead == tipoAnagrafica;

            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", parametri);
            }
            else
            {
                return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", parametri);
            }


        }

        /// <summary>
        /// Widest overload. It uses the same constructor as the previous one and then sets
        /// WarningOff, FromMorphing and Leads as properties afterwards, so all three flags reach
        /// the factory without another constructor.
        /// </summary>
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, bool includiClientiFidoBloccante, DocumentoOperativoEntity documentoEntity, TipoAnagrafica tipoAnagrafica,bool warningOff,bool fromMorphing)
        {

            var parametri = new ControparteParamEntity(documentoEntity.IdAnagrafica,
                                                       documentoEntity.TipoDocumento,
                                                       documentoEntity.Divisa,
                                                       documentoEntity.SezionaleIva,
                                                       documentoEntity.DataRegistrazione,
                                                       documentoEntity.DataDocumento,
                                                       documentoEntity.TipoFamiglia,
                                                       documentoEntity.TipoRegistro,
                                                       documentoEntity.ProprietaEDI.TipoValoreUnitario,
                                                       includiClientiFidoBloccante,
                                                       documentoEntity.EntityState);

            // These assignments happen after construction, so they overwrite any default the
            // constructor may have put on WarningOff or FromMorphing.
            parametri.WarningOff = warningOff;
            parametri.FromMorphing = fromMorphing;
            parametri.Leads = TipoAnagrafica.Lead == tipoAnagrafica;
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", parametri);
            }
            else
            {
                return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", parametri);
            }


        }


        /// <summary>
        /// Overload for callers with no document entity, where each constructor field is passed on
        /// its own. Unlike the entity-based overloads it does not branch on a counterpart type: it
        /// always requests FornitoreResult.
        /// </summary>
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, int idAnagrafica, TipologiaDocumento tipoDocumento, string divisa,
                                                             string sezionaleIva, DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro, TipoValoreUnitario tipoValoreUnitario, CardEntityState cardEntityState)
        {
            var parametri = new ControparteParamEntity(idAnagrafica,
                                                                   tipoDocumento,
                                                                   divisa,
                                                                   sezionaleIva,
                                                                   dataRegistrazione,
                                                                   dataDocumento,
                                                                   tipoFamiglia,
                                                                   tipoRegistro,
                                                                   tipoValoreUnitario,
                                                                   cardEntityState);
            // The key is fixed here, so the result is always built through the supplier key
            // whatever the idAnagrafica refers to.
            return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", parametri);


        }
        /// <summary>
        /// Fetches notes for several documents in one call. The list reference is handed to the
        /// param entity as it is, and the factory receives whatever it holds at call time, an empty
        /// list included.
        /// </summary>
        public static NoteDocumentiResult GetNoteDocumenti(this EDIAbstractFactoryBase instance, List<int> elencoIdDocumenti, TipoFamigliaDocumento tipoFamiglia)
        {
            var parametri = new NoteDocumentiParamEntity();
            parametri.IdDocumentoList = elencoIdDocumenti;
            parametri.TipoFamiglia = tipoFamiglia;
            return instance.GetEntityDataInfo<NoteDocumentiResult>("NoteDocumentiResult", parametri);


        }

        /// <summary>
        /// Check asked before deleting a document row. It uses an untyped DataParameters list
        /// instead of a param entity, so each parameter name string must match what the provider
        /// behind the CancellaRigaDocumentoCheck key reads.
        /// </summary>
        public static CancellaRigaDocumentoCheck GetCancellaRigaDocumentoCheck(this EDIAbstractFactoryBase instance, TipoFamigliaDocumento tipoFamiglia, TipologiaDocumento tipoDocumento, int idDocumento, int idRiga)
        {

            var parteramentri = new DataParameters();
            // Both enums are tagged DataType.Int, so they are passed as their underlying integer
            // values under the names TipoFamiglia and TipoDocumento.
            parteramentri.Add(new DataParameter("TipoFamiglia", DataType.Int, tipoFamiglia));
            parteramentri.Add(new DataParameter("TipoDocumento", DataType.Int, tipoDocumento));
            parteramentri.Add(new DataParameter("IdDocumento", DataType.Int, idDocumento));
            parteramentri.Add(new DataParameter("IdRiga", DataType.Int, idRiga));


            return instance.GetEntityDataInfo<CancellaRigaDocumentoCheck>("CancellaRigaDocumentoCheck", parteramentri);


        }




        /// <summary>
        /// Single-row version of the RAEE contribution lookup. It copies the document header
        /// settings and then registers just the given row, so the factory computes contribution
        /// rows for one article only.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetContributoRAEE(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity, RigaDocumentoOperativo riga)
        {
            // The header fields below are the same set copied by GetContributiRAEE. A field added
            // to one method must be added to the other as well, or the two paths will compute
            // contributions from different inputs.
            var parametri = new GenerazioneRigheRaeeParamEntity();
            parametri.Categoria = entity.Impostazioni.Categoria;
            parametri.DataCompetenza = entity.DataCompetenza;
            parametri.DataDocumento = entity.DataDocumento;
            parametri.DataRegistrazione = entity.DataRegistrazione;
            parametri.Divisa = entity.Divisa;
            parametri.EsplosioneAutomaticaRAEE = entity.ProprietaEDI.EsplosioneAutomaticaRAEE;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.IdAnagrafica = entity.IdAnagrafica;
            parametri.Proprieta = entity.CodiceProprieta;
            parametri.TipoAnagrafica = entity.TipologiaAnagrafica;
            parametri.TipoDocumento = entity.TipoDocumento;
            parametri.NoScontoSuOmaggio = entity.Impostazioni.NoScontoSuOmaggio;
            parametri.CambioDocumentoEDI = entity.CambioDocumentoEDI;
            parametri.QuadraImpostaInValuta = entity.QuadraImpostaInValuta;
            parametri.NumeroSconti = entity.Impostazioni.NumeroSconti;


            // The article code is added under the plain name Articolo, with no index. The
            // multi-row version names its entries Articolo0, Articolo1 and so on.
            var codiceArticoloParameter = new DataParameters();
            codiceArticoloParameter.Add(new DataParameter("Articolo", 
                                                        DataType.String, 
                                                        riga.Articolo));
            // Registers the row with its quantity, row type, row id, price list and the two
            // analytic-movement flags. The five empty strings fill positional parameters of
            // AddParametroRiga.
            parametri.AddParametroRiga(riga.Articolo, "", "", "", "", "", riga.Quantita, riga.TipoRiga, riga.IdRiga, riga.IdListino,
                                            riga.GeneraMovimentoAnaliticoCom,
                                            riga.GeneraMovimentoAnaliticoCDC);

            parametri.CodiciArticolo = codiceArticoloParameter;
            // Returns null instead of calling the factory when no article code was collected, so
            // callers must handle a null list.
            if (parametri.CodiciArticolo.Count == 0)
            {
                return null;
            }
            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("ContributiRAEE", parametri).ToList();

        }


        /// <summary>
        /// Multi-row RAEE contribution lookup. It copies the header settings, collects every
        /// eligible row of the document, and makes one factory call for all of them.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetContributiRAEE(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity)
        {
            var parametri = new GenerazioneRigheRaeeParamEntity();
            parametri.Categoria = entity.Impostazioni.Categoria;
            parametri.DataCompetenza = entity.DataCompetenza;
            parametri.DataDocumento = entity.DataDocumento;
            parametri.DataRegistrazione = entity.DataRegistrazione;
            parametri.Divisa = entity.Divisa;
            parametri.EsplosioneAutomaticaRAEE = entity.ProprietaEDI.EsplosioneAutomaticaRAEE;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.IdAnagrafica = entity.IdAnagrafica;
            parametri.Proprieta = entity.CodiceProprieta;
            parametri.TipoAnagrafica = entity.TipologiaAnagrafica;
            parametri.TipoDocumento = entity.TipoDocumento;
            parametri.NoScontoSuOmaggio = entity.Impostazioni.NoScontoSuOmaggio;
            parametri.CambioDocumentoEDI = entity.CambioDocumentoEDI;
            parametri.QuadraImpostaInValuta = entity.QuadraImpostaInValuta;
            parametri.NumeroSconti = entity.Impostazioni.NumeroSconti;
           
           
            var codiceArticoloParameter = new DataParameters();

            // Only Articolo and Omaggio rows flagged SoggettoRAEE are kept. The Cast requires
            // every row returned by GetRigheDocumento to be a RigaDocumentoOperativo, otherwise
            // enumerating it throws InvalidCastException.
            var righeSoggetteASpeseTrasporto = entity.GetRigheDocumento().Cast<RigaDocumentoOperativo>().Where(righeDocumento =>
                                                                                        
                                                                                        ((righeDocumento.TipoRiga == TipoRigaDocumento.Articolo || righeDocumento.TipoRiga == TipoRigaDocumento.Omaggio) && righeDocumento.SoggettoRAEE)
                                                                                        );
            // The counter gives each article parameter a unique name, because DataParameters
            // entries are keyed by name here. For example, two eligible rows with articles A and B
            // become Articolo0 = A and Articolo1 = B, each with its own row parameter.
            int i = 0;
            foreach(var r in righeSoggetteASpeseTrasporto)
            {
                codiceArticoloParameter.Add(new DataParameter("Articolo"+i.ToString(), DataType.String, r.Articolo));
                parametri.AddParametroRiga(r.Articolo, "", "", "", "", "", r.Quantita, r.TipoRiga, r.IdRiga, r.IdListino,
                                            r.GeneraMovimentoAnaliticoCom,
                                            r.GeneraMovimentoAnaliticoCDC);
                i++;
            }
            
            

            parametri.CodiciArticolo = codiceArticoloParameter;
            // A document with no eligible rows yields null, not an empty list, and no factory call
            // is made.
            if (parametri.CodiciArticolo.Count == 0)
            {
                return null;
            }
            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("ContributiRAEE", parametri).ToList();

        }


        /// <summary>
        /// Pass-through for callers that have already built the parameters. The as cast gives null
        /// when entityParam is some other GenericParamEntity subtype, and that null is what reaches
        /// the factory.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetContributiRAEE(this EDIAbstractFactoryBase instance, GenericParamEntity entityParam)
        {
            var result = instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("ContributiRAEE", entityParam as GenerazioneRigheRaeeParamEntity).ToList();
           
            return result;

        }





        /// <summary>
        /// Direct wrapper: the caller's param entity goes to the RigaDocumentoResult key unchanged.
        /// </summary>
        public static RigaDocumentoOperativoResult GetRigaDocumentoResult(this EDIAbstractFactoryBase instance, RigaDocumentoOperativoParamEntity parametriRigaDocumentoOperativoResult)
        {
            return instance.GetEntityDataInfo<RigaDocumentoOperativoResult>("RigaDocumentoResult", parametriRigaDocumentoOperativoResult);
        }

        /// <summary>
        /// Builds the price and discount request for one row of a document. The counterpart comes
        /// from the document, Dettaglio is false, and the price-list date is derived from delivery
        /// or document dates.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumento(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity,
                                                                                              RigaDocumentoOperativo riga)
        {
            // The timer is stopped before the factory call, so the measured span covers only
            // building the parameters, not the lookup.
            var id = Logger.StartTime("GetPrezziScontiProdottoRigaDocumento");
            var parametri = new PrezziScontiProdottoRigaDocumentoParamEntity();

            // The VAT rate is read from the document's VAT summary using the row's VAT code, so
            // CastellettoIvaEDI must already be populated before prices are requested.
            parametri.Aliquota = entity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
            parametri.CambioDocumento = entity.CambioDocumentoEDI;
            parametri.Categoria = entity.Impostazioni.Categoria;
            parametri.CausaleMagazzino = string.Empty;

            // When the document property asks for it, the price-list date is the first date that
            // DBHelper.IsNullDate does not treat as empty, in this order: row confirmed delivery,
            // row requested delivery, document confirmed delivery, document requested delivery,
            // document date. For example, a row with no confirmed date but a requested date uses
            // the requested date, and the document-level dates are never checked.
            if (entity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                var dataListino = riga.DataPresConsegnaConfermata;
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = riga.DataPresConsegnaRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsConfermata;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    // The document date is the last fallback and is not tested itself, so if it is
                    // empty the empty value becomes the price-list date.
                    dataListino = entity.DataDocumento;
                }
                parametri.DataListino = dataListino;
            }
            else
            {
                // Without delivery-based pricing the document date is used, or the registration
                // date when the document date is empty.
                var dataRiferitmento = !DBHelper.IsNullDate(entity.DataDocumento)
                                                       ? entity.DataDocumento
                                                       : entity.DataRegistrazione;

                // Sales offers ignore that choice and always price at the registration date.
                parametri.DataListino = entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita ? entity.DataRegistrazione : dataRiferitmento;
            }

            parametri.Deposito = riga.Deposito1;
            parametri.Dettaglio = false;
            parametri.Divisa = entity.Divisa;
            // Leads are sent with IdAnagrafica 0 instead of their id, while the Leads flag and
            // TipoAnagrafica still mark the request as a lead.
            parametri.IdAnagrafica = entity.TipologiaAnagrafica == TipoAnagrafica.Lead ? 0 : entity.IdAnagrafica;
            parametri.IdListino = riga.IdListino;
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Prodotto = riga.Articolo;
            parametri.Proprieta = entity.CodiceProprieta;
            parametri.Quantita = riga.Quantita;
            parametri.TipoAnagrafica = entity.TipologiaAnagrafica;
            parametri.Leads = entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.TipoListino = riga.TipoListino;
            parametri.UnitaMisura = riga.UnitaMisura;
            parametri.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            parametri.NumeroSconti = entity.Impostazioni.NumeroSconti;
            parametri.FattoreConversione = riga.FattoreConversione;
            Logger.StopTime(id);
            // The factory call uses the parameters exactly as built above; nothing between the
            // last assignment and this call changes them.
            return  instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parametri);

        }
       
        
        /// <summary>
        /// Variant of the row price lookup where the counterpart id and type come from the caller.
        /// It differs from the plain version in two ways: Dettaglio is set to true and
        /// TipoDocumento is also sent.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumentoRDAArticolo(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity,
                                                                                              RigaDocumentoOperativo riga, int idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            // It uses the same timer label as GetPrezziScontiProdottoRigaDocumento, so its timings
            // are logged under that name.
            var id = Logger.StartTime("GetPrezziScontiProdottoRigaDocumento");

            var parametri = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parametri.Aliquota = entity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
            parametri.CambioDocumento = entity.CambioDocumentoEDI;
            parametri.Categoria = entity.Impostazioni.Categoria;
            parametri.CausaleMagazzino = string.Empty;

            // Same five-step price-list date fallback as the plain row lookup, ending at the
            // document date.
            if (entity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                var dataListino = riga.DataPresConsegnaConfermata;
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = riga.DataPresConsegnaRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsConfermata;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataDocumento;
                }
                parametri.DataListino = dataListino;
            }
            else
            {
                var dataRiferitmento = !DBHelper.IsNullDate(entity.DataDocumento)
                                                       ? entity.DataDocumento
                                                       : entity.DataRegistrazione;

                parametri.DataListino = entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita ? entity.DataRegistrazione : dataRiferitmento;
            }

            parametri.Deposito = riga.Deposito1;
            parametri.Dettaglio = true;
            parametri.Divisa = entity.Divisa;
            // The lead test reads the document's counterpart type, not the tipoAnagrafica
            // argument. A lead document therefore sends id 0 even when the caller passes another
            // type, and TipoAnagrafica is still set from the argument.
            parametri.IdAnagrafica = entity.TipologiaAnagrafica == TipoAnagrafica.Lead ? 0 : idAnagrafica;
            parametri.IdListino = riga.IdListino;
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Prodotto = riga.Articolo;
            parametri.Proprieta = entity.CodiceProprieta;
            parametri.Quantita = riga.Quantita;
            parametri.TipoAnagrafica = tipoAnagrafica;
            parametri.Leads = entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.TipoListino = riga.TipoListino;
            parametri.UnitaMisura = riga.UnitaMisura;
            parametri.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            parametri.NumeroSconti = entity.Impostazioni.NumeroSconti;
            parametri.FattoreConversione = riga.FattoreConversione;
            parametri.TipoDocumento = entity.TipoDocumento;
            Logger.StopTime(id);
            return  instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parametri);

        }
        /// <summary>
        /// Same as the detailed variant but with Dettaglio false and no TipoDocumento. The
        /// counterpart id and type still come from the arguments.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumento(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity,
                                                                                              RigaDocumentoOperativo riga, int idAnagrafica, TipoAnagrafica tipoAnagrafica)
        {
            var id = Logger.StartTime("GetPrezziScontiProdottoRigaDocumento");

            var parametri = new PrezziScontiProdottoRigaDocumentoParamEntity();

            parametri.Aliquota = entity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
            parametri.CambioDocumento = entity.CambioDocumentoEDI;
            parametri.Categoria = entity.Impostazioni.Categoria;
            parametri.CausaleMagazzino = string.Empty;

            // Same five-step price-list date fallback as the other row lookups.
            if (entity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                var dataListino = riga.DataPresConsegnaConfermata;
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = riga.DataPresConsegnaRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsConfermata;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataPresConsRichiesta;
                }
                if (DBHelper.IsNullDate(dataListino))
                {
                    dataListino = entity.DataDocumento;
                }
                parametri.DataListino = dataListino;
            }
            else
            {
                var dataRiferitmento = !DBHelper.IsNullDate(entity.DataDocumento)
                                                       ? entity.DataDocumento
                                                       : entity.DataRegistrazione;

                parametri.DataListino = entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita ? entity.DataRegistrazione : dataRiferitmento;
            }

            parametri.Deposito = riga.Deposito1;
            parametri.Dettaglio = false;
            parametri.Divisa = entity.Divisa;
            // As above, the lead check uses the document's own counterpart type, so a lead
            // document gets id 0 whatever idAnagrafica holds.
            parametri.IdAnagrafica = entity.TipologiaAnagrafica == TipoAnagrafica.Lead ? 0 : idAnagrafica;
            parametri.IdListino = riga.IdListino;
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Prodotto = riga.Articolo;
            parametri.Proprieta = entity.CodiceProprieta;
            parametri.Quantita = riga.Quantita;
            parametri.TipoAnagrafica = tipoAnagrafica;
            parametri.Leads = entity.TipologiaAnagrafica == TipoAnagrafica.Lead;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.TipoListino = riga.TipoListino;
            parametri.UnitaMisura = riga.UnitaMisura;
            parametri.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            parametri.NumeroSconti = entity.Impostazioni.NumeroSconti;
            parametri.FattoreConversione = riga.FattoreConversione;
            Logger.StopTime(id);
            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parametri);

        }


        /// <summary>
        /// Overload for callers that work with a row param entity and a row result instead of a
        /// document. The VAT rate is supplied directly, and there is no delivery-date fallback.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumento(this EDIAbstractFactoryBase instance, 
                                                                                             RigaDocumentoOperativoParamEntity entity,
                                                                                             RigaDocumentoOperativoResult riga,
                                                                                             decimal aliquota)
        {

            var id = Logger.StartTime("GetPrezziScontiProdottoRigaDocumento");

            var parametri = new PrezziScontiProdottoRigaDocumentoParamEntity();




            parametri.Aliquota = aliquota;
            parametri.CambioDocumento = entity.CambioDocumentoEDI;
            parametri.Categoria = entity.Categoria;
            parametri.CausaleMagazzino = string.Empty;
            parametri.CausaleMagazzino = string.Empty;
            // The price-list date is the param entity's DataListino, or the registration date when
            // that is empty. There is no special case for offers here.
            parametri.DataListino = !DBHelper.IsNullDate(entity.DataListino) ? entity.DataListino : entity.DataRegistrazione;
            parametri.Deposito = riga.Deposito1;
            parametri.Dettaglio = false;
            parametri.Divisa = entity.Divisa;
            parametri.IdAnagrafica = entity.IdAnagrafica;
            // The price-list id comes from the param entity, not from the row result, unlike the
            // document-based overloads, which read riga.IdListino.
            parametri.IdListino = entity.IdListino;
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Prodotto = riga.Articolo;
            parametri.Proprieta = entity.Proprieta;
            parametri.Quantita = riga.Quantita;
            parametri.TipoAnagrafica = entity.TipoAnagrafica;
            parametri.Leads = entity.TipoAnagrafica == TipoAnagrafica.Lead;
            parametri.TipoFamiglia = entity.TipoFamiglia;
            // TipoListino is set only for leads, which are forced to the base price list. For any
            // other counterpart it keeps whatever value a new
            // PrezziScontiProdottoRigaDocumentoParamEntity starts with.
            if (entity.TipoAnagrafica == TipoAnagrafica.Lead)
            {
                parametri.TipoListino = TipoListino.ListinoBase;
            }
            parametri.FattoreConversione = riga.FattoreConversione;
            parametri.UnitaMisura = riga.UnitaMisura;
            parametri.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            parametri.NumeroSconti = entity.NumeroSconti;
            Logger.StopTime(id);
            return  instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", parametri);

        }

       



        /// <summary>
        /// Asks the factory for the VAT summary. The document tail goes in as a data-contract
        /// serialized string, so anything the factory needs from CodaDocumento must survive that
        /// serialization.
        /// </summary>
        public static CastellettoIva GetCastellettoIva(this EDIAbstractFactoryBase instance, DocumentoOperativoEntity entity)
        {
            var parametri = new CastellettoIvaParamEntity();
            parametri.TipoFamiglia = entity.TipoFamiglia;
            parametri.CambioDocumentoEDI = entity.CambioDocumentoEDI;
            parametri.CodaDocumento = SerializeHelper.DataContractSerialize(entity.CodaDocumento, false);

            return  instance.GetEntityDataInfo<CastellettoIva>("CastellettoIva", parametri);

        }
        /// <summary>
        /// Requests default analytic cost-centre and job assignments for a row described by a param
        /// entity, with operational products as the product base. It is the only overload that also
        /// sends TipoDocumento.
        /// </summary>
        public static DefaultAnaliticaCdcCom GetDefaultCDC(this EDIAbstractFactoryBase instance, RigaDocumentoOperativoParamEntity riga,
                                                           ProdottiOperativi prodottiOperativi,
                                                           string contoContabile)
        {
            var parametri = new ParametriDefaultAnaliticaEntity();
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Commessa = riga.Commessa;
            parametri.SottoCommessa = riga.Sottocommessa;
            parametri.CdcRiga = riga.CentroDiCosto;
            parametri.SottoCdcRiga = riga.Sottocentro;
            // The ledger account comes from the argument, not from the row.
            parametri.ContoContabile = contoContabile;
            parametri.DettagliCdc = riga.DettagliCdc;
            parametri.CausaleAnalitica = riga.CausaleAnalitica;
            parametri.ProdottiBase = prodottiOperativi;
            parametri.Articolo = riga.Articolo;
            parametri.TipoDocumento = riga.TipoDocumento;
            return  instance.GetEntityDataInfo<DefaultAnaliticaCdcCom>("DefaultAnaliticaCdcCom", parametri);

        }


        /// <summary>
        /// Same request with fixed-asset products as the product base. No TipoDocumento or
        /// DataDocumento is sent.
        /// </summary>
        public static DefaultAnaliticaCdcCom GetDefaultCDC(this EDIAbstractFactoryBase instance, RigaDocumentoOperativoParamEntity riga,
                                                          ProdottiCespiti prodottiCespiti,
                                                          string contoContabile)
        {
            var parametri = new ParametriDefaultAnaliticaEntity();
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Commessa = riga.Commessa;
            parametri.SottoCommessa = riga.Sottocommessa;
            parametri.CdcRiga = riga.CentroDiCosto;
            parametri.SottoCdcRiga = riga.Sottocentro;
            parametri.ContoContabile = riga.ContoContabile;
            // The ledger account that reaches the factory is the contoContabile argument, because
            // this assignment comes last.
            parametri.ContoContabile = contoContabile;
            parametri.DettagliCdc = riga.DettagliCdc;
            parametri.CausaleAnalitica = riga.CausaleAnalitica;
            parametri.ProdottiBase = prodottiCespiti;
            parametri.Articolo = riga.Articolo;
            return instance.GetEntityDataInfo<DefaultAnaliticaCdcCom>("DefaultAnaliticaCdcCom", parametri);
        }

        /// <summary>
        /// Overload for a RigaDocumentoOperativo where the analytic values come in as arguments.
        /// Only the row type and ledger account are read from the row, no product base is set, and
        /// DataDocumento is sent.
        /// </summary>
        public static DefaultAnaliticaCdcCom GetDefaultCDC(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga,
                                                          string causaleAnalitica, bool dettagliCdc, string articolo, DateTime dataDocumento, string commessa, string sottoCommessa, string centroDiCosto, string sottoCentroDiCosto)
        {
            var parametri = new ParametriDefaultAnaliticaEntity();
            parametri.TipoRiga = riga.TipoRiga;
            parametri.Commessa = commessa;
            parametri.SottoCommessa = sottoCommessa;
            parametri.CdcRiga = centroDiCosto;
            parametri.SottoCdcRiga = sottoCentroDiCosto;
            parametri.ContoContabile = riga.ContoContabile;
            parametri.DettagliCdc = dettagliCdc;
            parametri.CausaleAnalitica = causaleAnalitica;
            parametri.Articolo = articolo;
            parametri.DataDocumento = dataDocumento;
            return instance.GetEntityDataInfo<DefaultAnaliticaCdcCom>("DefaultAnaliticaCdcCom", parametri);
        }


        /// <summary>
        /// Overload for callers with no document row. The row type is fixed to Nessuno, the ledger
        /// account comes from riga.CodConto, and the other values come from the arguments.
        /// </summary>
        public static DefaultAnaliticaCdcCom GetDefaultCDC(this EDIAbstractFactoryBase instance, ParametriDefaultRigaPerCDC riga,
                                                          string causaleAnalitica, bool dettagliCdc, string articolo, DateTime dataDocumento, string commessa, string sottoCommessa, string centroDiCosto, string sottoCentroDiCosto)
        {
            var parametri = new ParametriDefaultAnaliticaEntity();
            parametri.TipoRiga = TipoRigaDocumento.Nessuno;
            parametri.Commessa = commessa;
            parametri.SottoCommessa = sottoCommessa;
            parametri.CdcRiga = centroDiCosto;
            parametri.SottoCdcRiga = sottoCentroDiCosto;
            parametri.ContoContabile = riga.CodConto;
            parametri.DettagliCdc = dettagliCdc;
            parametri.CausaleAnalitica = causaleAnalitica;
            parametri.Articolo = articolo;
            parametri.DataDocumento = dataDocumento;
            return instance.GetEntityDataInfo<DefaultAnaliticaCdcCom>("DefaultAnaliticaCdcCom", parametri);
        }

        /// <summary>
        /// Fetches the ListaPeldero data for a document family and type. The request travels in an
        /// AllegatoPDFParamEntity that carries only those two fields.
        /// </summary>
        public static ListaPelderoResult GetListaPeldero(this EDIAbstractFactoryBase instance, TipoFamigliaDocumento tipoFamigliaDocumento, TipologiaDocumento tipoDocumento)
        {
            var parametri = new AllegatoPDFParamEntity();
            parametri.TipoFamigliaDocumento = tipoFamigliaDocumento;
            parametri.TipoDocumento = tipoDocumento;
          
            return instance.GetEntityDataInfo<ListaPelderoResult>("ListaPeldero", parametri);

        }


    }
}
