/*
 * Explodes a product's bill of materials through the PRDDistintaBaseStruttura stored procedure and
 * turns the exploded component and phase rows into rows for sales, purchase, warehouse, production
 * or bill-of-materials documents. PreparaDefaultEsplosioneDistintaBase fills missing values on the
 * parameter entity. EsplodiDistintaBase then picks the valued or unvalued explosion, and each
 * returns the temporary tables of component links and phases in ResultEntity.Data. RiempiResult
 * reads rows back from the tables named on the entity and builds the typed result. The kit and
 * bundle explosions run the same procedure with fixed flags. One EsplosioneDistintaBaseParamEntity
 * passes through all of these methods, and PreparaDefaultEsplosioneDistintaBase and RiempiResult
 * change it in place, including its nested ParametriResultProdottoFinito row parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Engines;
using Pellarex.Common;
using Pellarex.Acquisti;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using Pellarex.Analitica;
using Pellarex.Produzione;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.DistintaBase
{
    public partial class EsplosioneDistintaBaseDataLayer : DataLayerBase
    {

        /// <summary>
        /// Protected, so only this class and classes derived from it can create an instance
        /// directly; the item name goes to DataLayerBase unchanged.
        /// </summary>
        protected EsplosioneDistintaBaseDataLayer(string itemName) : base(itemName) { }

        /// <summary>
        /// Fills defaults in place on the given entity; nothing is returned. When ProdottoFinito is
        /// blank, the revision lookup and the quantity default are skipped. Company parameters,
        /// explosion parameters and ValorizzaProdottoFinito are still set in that case.
        /// EsplodiDistintaBase branches on ValorizzaProdottoFinito, and the explosions read
        /// ParametriEsplosioneDistintaBase, so what this method leaves in both fields decides how
        /// the later explosion runs.
        /// </summary>
        public void PreparaDefaultEsplosioneDistintaBase(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            if (!string.IsNullOrWhiteSpace(esplosioneDistintaBaseParamEntity.ProdottoFinito))
            {
                // The lookup uses the requested IdRevisione as it stands, which may be 0. For
                // standard and neutral bills, the revision number returned here replaces a 0
                // below.
                DistintaBaseInfo revisioneInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.IdRevisione);
                // Nothing is copied from an invalid lookup. The entity then keeps its own
                // IdRevisione, TipoValorizzazione and UnitaMisura, including a revision of 0 or a
                // valuation of Nessuno.
                if (revisioneInfo.IsValid)
                {
                    // Revision and valuation type are defaulted only for standard and neutral
                    // bills. Kit and bundle bills keep what the caller set, while the unit of
                    // measure below is defaulted for any bill type once the revision is valid.
                    if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
                    {
                        // A revision of 0 means none was chosen. The revision found by the lookup
                        // is adopted, so the stored procedure and GetValoreSemilavorato later
                        // receive a concrete revision number.
                        if (esplosioneDistintaBaseParamEntity.IdRevisione == 0)
                        {
                            esplosioneDistintaBaseParamEntity.IdRevisione = revisioneInfo.IdRevisione;
                        }
                        // Nessuno counts as "not chosen". The revision's own valuation type is
                        // cast from its enum into the report enum, so the two enums must keep
                        // matching underlying values for the cast to land on the same criterion.
                        if (esplosioneDistintaBaseParamEntity.TipoValorizzazione == TipoValorizzazioneProdottoFinitoSemilavoratiReport.Nessuno)
                        {
                            esplosioneDistintaBaseParamEntity.TipoValorizzazione = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport)revisioneInfo.TipoValorizzazioneProdottoFinito;
                        }
                    }
                    // A blank unit falls back to the revision's unit. Every explosion passes this
                    // unit to FattConvUnMis to turn the quantity into base units.
                    if (string.IsNullOrWhiteSpace(esplosioneDistintaBaseParamEntity.UnitaMisura))
                    {
                        esplosioneDistintaBaseParamEntity.UnitaMisura = revisioneInfo.UnitaMisura;
                    }
                }

                // A zero quantity becomes 1, so a request with no quantity sizes the components
                // for one finished product. It also keeps the later divisions by Quantita from
                // meeting zero when a product was given.
                if (esplosioneDistintaBaseParamEntity.Quantita == 0)
                {
                    esplosioneDistintaBaseParamEntity.Quantita = 1;
                }
                else
                {
                    esplosioneDistintaBaseParamEntity.Quantita = esplosioneDistintaBaseParamEntity.Quantita;

                }
            }

            // Company bill-of-materials settings are read on every call, whether or not a product
            // code was supplied; only GestioneRevisioni is taken from them here.
            ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            esplosioneDistintaBaseParamEntity.TipoDocumento=esplosioneDistintaBaseParamEntity.TipoDocumento;
            esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento = esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento;
            esplosioneDistintaBaseParamEntity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;
            // Callers that have already adjusted the explosion parameters set
            // MantieniParametriEsplosioneDistintaBase to keep them. Otherwise the parameters are
            // reloaded for the document property and document family, replacing whatever object
            // was there.
            if (!esplosioneDistintaBaseParamEntity.MantieniParametriEsplosioneDistintaBase)
            {
                esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase = AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(AlbeTor, esplosioneDistintaBaseParamEntity.Proprieta, esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento);
            }

            // By default, valuation follows the explosion parameters just loaded or kept.
            esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito = esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ValorizzaProdottoFinito;
            // Scrap documents and supplier orders turn valuation on whatever the parameters say.
            // EsplodiDistintaBase then takes the valued path for them, and RiempiResult copies
            // unit values onto their rows.
            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.Sfrido || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
            {
                esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito = true;
            }
        }

        /// <summary>
        /// Dispatcher on ValorizzaProdottoFinito. The valued path runs the plain explosion first
        /// and then adds a keyed ValoreProdottoFinito entry to Data. In both paths Data starts with
        /// the component-links table followed by the phases table.
        /// </summary>
        public ResultEntity EsplodiDistintaBase(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
            {
                return EsplodiDistintaBaseConValorizzazione(esplosioneDistintaBaseParamEntity);
            }
            else
            {
                return EsplodiDistintaBaseSenzaValorizzazione(esplosioneDistintaBaseParamEntity);
            }
        }

        /// <summary> 
        /// Metodo per l'esplosione di una distinta base kit
        /// </summary>
        /// <param name="esplosioneDistintaBaseParamEntity"></param>
        /// <returns></returns>
        public virtual ResultEntity EsplodiDistintaBaseKit(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            // The result carries only the component-links table, not the phases table that the
            // standard explosion also returns.
            ResultEntity resultEntity = new ResultEntity();

            // Used only for the conversion factor between the requested unit and the product's
            // base unit.
            ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // The kit explosion ignores most of the caller's explosion parameters. The revision is
            // fixed at 1 and the configuration at 0. Scrap percentages, costs and phases are off,
            // and the explosion stops at the first level. Only ConsideraDateValidita, Note,
            // DataElaborazione and TipoDocumento come from the entity.
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("Distinta", DataType.String, esplosioneDistintaBaseParamEntity.ProdottoFinito));
            p.Add(new DataParameter("IdRevisione", DataType.Int, 1));
            p.Add(new DataParameter("IdConfigurazione", DataType.Int, 0));
            // The procedure receives the quantity in base units. For example, Quantita 3 in a unit
            // whose factor is 12 sends 36.
            p.Add(new DataParameter("QtaDistinta", DataType.Decimal, esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura)));
            p.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, false));
            p.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraDateValidita));
            p.Add(new DataParameter("DataElaborazione", DataType.Date, esplosioneDistintaBaseParamEntity.DataElaborazione));
            // ProdottoFinito false keeps the kit itself out of the rows, while semi-finished
            // items, raw materials and services are all included.
            p.Add(new DataParameter("ProdottoFinito", DataType.Boolean, false));
            p.Add(new DataParameter("Semilavorati", DataType.Boolean, true));
            p.Add(new DataParameter("MateriePrime", DataType.Boolean, true));
            p.Add(new DataParameter("Servizi", DataType.Boolean, true));
            p.Add(new DataParameter("Note", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Note));
            p.Add(new DataParameter("Costi", DataType.Boolean, false));
            p.Add(new DataParameter("Fasi", DataType.Boolean, false));

            p.Add(new DataParameter("StopEsplosione", DataType.Boolean, false));
            // ConsideraLivelli true together with LivelloDiEsplosione 1 limits the structure to
            // the components directly below the kit, and StopEsplosione is not used.
            p.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, true));
            p.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, 1));


            p.Add(new DataParameter("TrasformaSemilavoratoNota", DataType.Boolean, false));
            p.Add(new DataParameter("TrasformaMateriaPrimaNota", DataType.Boolean, false));
            p.Add(new DataParameter("InternalCall", DataType.Boolean, false));

            // The document type is passed as its integer enum value.
            p.Add(new DataParameter("TipoDocumento", DataType.Int, (int)esplosioneDistintaBaseParamEntity.TipoDocumento));

            // The call creates two temporary tables, RigheLegami and RigheFasi, each given the
            // column list NrDistinta, OrdId. Index 0, the component links, is the only one kept,
            // matching Fasi being false above.
            TempTable result = CreateTempTableSP<EsplosioneDistintaBaseRigheLegami, EsplosioneDistintaBaseRigheFasi>(new[] { "RigheLegami", "RigheFasi" }, "PRDDistintaBaseStruttura", p, new[] { "NrDistinta, OrdId", "NrDistinta, OrdId" })[0];


            // Data ends up with one table. Code written for the standard explosion that reads a
            // second entry will not find one here.
            resultEntity.Data.Add(result);

            return resultEntity;
        }

        /// <summary> 
        /// Metodo per l'esplosione di una distinta base bundle
        /// </summary>
        /// <param name="esplosioneDistintaBaseParamEntity"></param>
        /// <returns></returns>
        public virtual ResultEntity EsplodiDistintaBaseBundle(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            // Builds the same parameter set as the kit explosion: revision 1, configuration 0,
            // first level only, and no costs, phases or scrap percentages. Bundle-specific
            // handling, such as the ElementoDiBundle flag and spreading the bundle value, happens
            // later in RiempiResult.
            ResultEntity resultEntity = new ResultEntity();

            ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            DataParameters p = new DataParameters();
            p.Add(new DataParameter("Distinta", DataType.String, esplosioneDistintaBaseParamEntity.ProdottoFinito));
            p.Add(new DataParameter("IdRevisione", DataType.Int, 1));
            p.Add(new DataParameter("IdConfigurazione", DataType.Int, 0));
            // Same base-unit conversion as the kit: the quantity times the factor for the
            // requested unit.
            p.Add(new DataParameter("QtaDistinta", DataType.Decimal, esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura)));
            p.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, false));
            p.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraDateValidita));
            p.Add(new DataParameter("DataElaborazione", DataType.Date, esplosioneDistintaBaseParamEntity.DataElaborazione));
            p.Add(new DataParameter("ProdottoFinito", DataType.Boolean, false));
            p.Add(new DataParameter("Semilavorati", DataType.Boolean, true));
            p.Add(new DataParameter("MateriePrime", DataType.Boolean, true));
            p.Add(new DataParameter("Servizi", DataType.Boolean, true));
            p.Add(new DataParameter("Note", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Note));
            p.Add(new DataParameter("Costi", DataType.Boolean, false));
            p.Add(new DataParameter("Fasi", DataType.Boolean, false));

            p.Add(new DataParameter("StopEsplosione", DataType.Boolean, false));
            p.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, true));
            p.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, 1));


            p.Add(new DataParameter("TrasformaSemilavoratoNota", DataType.Boolean, false));
            p.Add(new DataParameter("TrasformaMateriaPrimaNota", DataType.Boolean, false));
            p.Add(new DataParameter("InternalCall", DataType.Boolean, false));

            p.Add(new DataParameter("TipoDocumento", DataType.Int, (int)esplosioneDistintaBaseParamEntity.TipoDocumento));

            // As for the kit, only the RigheLegami table goes into Data.
            TempTable result = CreateTempTableSP<EsplosioneDistintaBaseRigheLegami, EsplosioneDistintaBaseRigheFasi>(new[] { "RigheLegami", "RigheFasi" }, "PRDDistintaBaseStruttura", p, new[] { "NrDistinta, OrdId", "NrDistinta, OrdId" })[0];


            resultEntity.Data.Add(result);

            return resultEntity;
        }

        /// <summary>
        /// Metodo per riempire HeaderResult e RigheResult sulla base dei parametri passati.
        /// </summary>
        /// <param name="esplosioneDistintaBaseParamEntity"></param>
        /// <returns></returns>
        public EsplosioneDistintaBaseResult RiempiResult(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {

            // Links are read back from the temporary table named by LegamiDistintaBase.TableName,
            // ordered by OrdId. The generated document rows therefore follow the order the
            // procedure numbered them in. Each read opens its own database object from
            // DataDBFactory.
            List<RigaEsplosioneLegamiDistintaBaseEntity> righeEsplosioneLegamiDistintaBaseEntities = DataDBFactory.DBCreate().ExecuteRead<List<RigaEsplosioneLegamiDistintaBaseEntity>>(string.Format("SELECT * FROM {0} Order By OrdId", esplosioneDistintaBaseParamEntity.LegamiDistintaBase.TableName));
            // Starts empty, so the phase loops further down do nothing for bill types that read no
            // phases.
            List<RigaEsplosioneFasiDistintaBaseEntity> righeEsplosioneFasiDistintaBaseEntities = new List<RigaEsplosioneFasiDistintaBaseEntity>();

            // Phases are read only for standard and neutral bills. FasiDistintaBase is not touched
            // for kit and bundle bills, whose explosion methods put no phases table in Data.
            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
            {
                righeEsplosioneFasiDistintaBaseEntities = DataDBFactory.DBCreate().ExecuteRead<List<RigaEsplosioneFasiDistintaBaseEntity>>(string.Format("SELECT * FROM {0} Order By OrdId", esplosioneDistintaBaseParamEntity.FasiDistintaBase.TableName));
            }


            List<RigaDocumentoBaseResult> righeResult = null;
            RigaDocumentoBaseResult rigaResult = null;
            RigaDocumentoBaseParamEntity parameterResult = null;
            EsplosioneDistintaBaseResult result = null;


            // Chooses the result class for each document family. In each case the row list is
            // typed with the base row class and built from an empty list, so it starts empty and
            // accepts any row subtype. The concrete row types are recovered by casts when each row
            // is filled.
            switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
            {
                case (TipoFamigliaDocumento.CicloAttivo):
                    righeResult = (List<RigaDocumentoBaseResult>)new List<RigaDocumentoVenditaResult>().Cast<RigaDocumentoBaseResult>().ToList();
                    result = new EsplosioneDistintaBaseResultVendite();
                    break;
                case (TipoFamigliaDocumento.CicloPassivo):
                    righeResult = (List<RigaDocumentoBaseResult>)new List<RigaDocumentoAcquistoResult>().Cast<RigaDocumentoBaseResult>().ToList();
                    result = new EsplosioneDistintaBaseResultAcquisto();
                    break;
                case (TipoFamigliaDocumento.Magazzino):
                    righeResult = (List<RigaDocumentoBaseResult>)new List<RigaMovimentoResult>().Cast<RigaDocumentoBaseResult>().ToList();
                    result = new EsplosioneDistintaBaseResultMovimento();
                    break;
                case (TipoFamigliaDocumento.Produzione):
                    righeResult = (List<RigaDocumentoBaseResult>)new List<RigaDocumentoOrdineProduzioneLegamiResult>().Cast<RigaDocumentoBaseResult>().ToList();
                    result = new EsplosioneDistintaBaseResultProduzione();
                    break;
                case (TipoFamigliaDocumento.DistintaBase):
                    righeResult = (List<RigaDocumentoBaseResult>)new List<RigaDocumentoBaseResult>().Cast<RigaDocumentoBaseResult>().ToList();
                    result = new Pellarex.DistintaBase.EsplosioneDistintaBaseResultDistintaBase();
                    break;
            }

            // Id of the parent row. Every child row built in the loops below gets it as
            // RigaCollegata.
            int idRiga = esplosioneDistintaBaseParamEntity.IdRiga;

            // Two precisions are used. Document and production quantities round with the general
            // precision; warehouse movement quantities use precisioneQm.
            int precisioneQ = AlbeTorCommon.GetParametriAzienda(AlbeTor).PrecisioneQuantita;
            int precisioneQm = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).PrecisioneQuantitaMagazzino;

            // RigaNuova means the finished product is being inserted now. For sales, purchase and
            // warehouse documents its own row is built and added before the children. Production
            // and bill-of-materials results carry the product on the result header instead. When
            // RigaNuova is false, the parent row already exists and only header values are set.
            if (esplosioneDistintaBaseParamEntity.RigaNuova)
            {
                ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

                switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                {
                    case (TipoFamigliaDocumento.CicloAttivo):

                        // The product row is built from the caller's
                        // ParametriResultProdottoFinito. The same object is later rewritten as the
                        // template for every child row.
                        parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;
                        ((RigaDocumentoVenditeParamEntity)parameterResult).TipoDocumentoPrepagati = esplosioneDistintaBaseParamEntity.TipoDocumentoPrepagati;
                        rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, (RigaDocumentoVenditeParamEntity)parameterResult);

                        // When the explosion parameters ask for it, the product row of a standard,
                        // neutral or bundle bill becomes a note row. Kit product rows keep the
                        // type returned by the lookup.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                        {
                            if (esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota)
                            {
                                ((RigaDocumentoVenditaResult)rigaResult).TipoRiga = TipoRigaDocumento.Nota;
                            }
                        }

                        ((RigaDocumentoVenditaResult)rigaResult).IdRevisioneSemilavorato = esplosioneDistintaBaseParamEntity.IdRevisione;

                        // Kit and bundle product rows are flagged as not moving stock; standard
                        // and neutral product rows are flagged as moving stock.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                        {
                            ((RigaDocumentoVenditaResult)rigaResult).IsRigaDiMagazzino = false;
                        }
                        else
                        {
                            ((RigaDocumentoVenditaResult)rigaResult).IsRigaDiMagazzino = true;
                        }

                        // Bundle product rows keep whatever RigaChiusaManuale the lookup returned.
                        // Rows for any other bill type are set open.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase != TipoDistintaBase.DistintaBaseBundle)
                        {
                            ((RigaDocumentoVenditaResult)rigaResult).RigaChiusaManuale = false;
                        }

                        ((RigaDocumentoVenditaResult)rigaResult).Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita, precisioneQ);
                        ((RigaDocumentoVenditaResult)rigaResult).UnitaMisura = esplosioneDistintaBaseParamEntity.UnitaMisura;
                        ((RigaDocumentoVenditaResult)rigaResult).FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura);
                        ((RigaDocumentoVenditaResult)rigaResult).Commessa = esplosioneDistintaBaseParamEntity.Commessa;
                        ((RigaDocumentoVenditaResult)rigaResult).SottoCommessa = esplosioneDistintaBaseParamEntity.SottoCommessa;
                        ((RigaDocumentoVenditaResult)rigaResult).CausaleAnalitica = esplosioneDistintaBaseParamEntity.CausaleAnalitica;

                        break;
                    case (TipoFamigliaDocumento.CicloPassivo):

                        // For purchases, the row parameters carry the bill code, revision and
                        // explosion flag before the lookup, so GetRigaDocumentoAcquistoResult
                        // receives them along with the rest of the row.
                        parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;
                        ((RigaDocumentoAcquistiParamEntity)parameterResult).CodiceDistintaBase = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                        ((RigaDocumentoAcquistiParamEntity)parameterResult).IdRevisioneDistintaBase = esplosioneDistintaBaseParamEntity.IdRevisione;
                        ((RigaDocumentoAcquistiParamEntity)parameterResult).EsplosioneDistintaBase = true;
                        rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, (RigaDocumentoAcquistiParamEntity)parameterResult);

                        // The same note conversion as for sales applies: standard, neutral and
                        // bundle bills only, and only when TrasformaProdottoFinitoComeNota is set.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                        {
                            if (esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota)
                            {
                                ((RigaDocumentoAcquistoResult)rigaResult).TipoRiga = TipoRigaDocumento.Nota;
                            }
                        }

                        ((RigaDocumentoAcquistoResult)rigaResult).IdRevisioneSemilavorato = esplosioneDistintaBaseParamEntity.IdRevisione;

                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                        {
                            ((RigaDocumentoAcquistoResult)rigaResult).IsRigaDiMagazzino = false;
                        }
                        else
                        {
                            ((RigaDocumentoAcquistoResult)rigaResult).IsRigaDiMagazzino = true;
                        }

                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase != TipoDistintaBase.DistintaBaseBundle)
                        {
                            ((RigaDocumentoAcquistoResult)rigaResult).RigaChiusaManuale = false;
                        }

                        ((RigaDocumentoAcquistoResult)rigaResult).Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita, precisioneQ);
                        ((RigaDocumentoAcquistoResult)rigaResult).Commessa = esplosioneDistintaBaseParamEntity.Commessa;
                        ((RigaDocumentoAcquistoResult)rigaResult).SottoCommessa = esplosioneDistintaBaseParamEntity.SottoCommessa;
                        ((RigaDocumentoAcquistoResult)rigaResult).CausaleAnalitica = esplosioneDistintaBaseParamEntity.CausaleAnalitica;

                        // For valued standard and neutral bills, the product row's unit value is
                        // the total value divided by the quantity. For example,
                        // ValoreProdottoFinito 180 with Quantita 3 gives 60. With a quantity of 0
                        // the total is used unchanged, which avoids a division by zero.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase)
                        {
                            if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                            {
                                if (esplosioneDistintaBaseParamEntity.Quantita != 0)
                                {
                                    ((RigaDocumentoAcquistoResult)rigaResult).ValoreUnitario = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito / esplosioneDistintaBaseParamEntity.Quantita;
                                }
                                else
                                {
                                    ((RigaDocumentoAcquistoResult)rigaResult).ValoreUnitario = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito;
                                }
                            }
                        }

                        ((RigaDocumentoAcquistoResult)rigaResult).UnitaMisura = esplosioneDistintaBaseParamEntity.UnitaMisura;
                        ((RigaDocumentoAcquistoResult)rigaResult).FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura);

                        // The valuation type is copied only for valued standard and neutral bills,
                        // cast from the report enum to the document enum.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase)
                        {
                            if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                            {
                                ((RigaDocumentoAcquistoResult)rigaResult).TipoValorizzazioneCosto = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione;
                            }
                        }


                        break;
                    case (TipoFamigliaDocumento.Magazzino):

                        // Warehouse movements use the same caller parameters, cast to
                        // RigaMovimentoParamEntity, with no extra fields set before the lookup.
                        parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;

                        rigaResult = Pellarex.Common.AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, (RigaMovimentoParamEntity)parameterResult);

                        // Warehouse quantities round with the warehouse precision instead of the
                        // general one used for sales and purchases.
                        rigaResult.Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita, precisioneQm);
                        rigaResult.UnitaMisura = esplosioneDistintaBaseParamEntity.UnitaMisura;
                        rigaResult.FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura);

                        ((RigaMovimentoResult)rigaResult).Commessa = esplosioneDistintaBaseParamEntity.Commessa;
                        ((RigaMovimentoResult)rigaResult).SottoCommessa = esplosioneDistintaBaseParamEntity.SottoCommessa;
                        ((RigaMovimentoResult)rigaResult).CausaleAnalitica = esplosioneDistintaBaseParamEntity.CausaleAnalitica;

                        // Same unit-value rule as for purchases: total value divided by quantity,
                        // or the total itself when the quantity is 0.
                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase)
                        {
                            if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                            {
                                if (esplosioneDistintaBaseParamEntity.Quantita != 0)
                                {
                                    rigaResult.ValoreUnitario = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito / esplosioneDistintaBaseParamEntity.Quantita;
                                }
                                else
                                {
                                    rigaResult.ValoreUnitario = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito;
                                }
                            }
                        }

                        break;
                    // Production builds no product row. The result header takes the product code,
                    // the quantity converted to base units and rounded, the valuation type and
                    // value, and the revision. For example, Quantita 3 with factor 12 gives 36.
                    case (TipoFamigliaDocumento.Produzione):

                        ((EsplosioneDistintaBaseResultProduzione)result).ProdottoFinito = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                        ((EsplosioneDistintaBaseResultProduzione)result).Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura), precisioneQ);
                        ((EsplosioneDistintaBaseResultProduzione)result).TipoValorizzazioneProdottoFinito = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione;
                        ((EsplosioneDistintaBaseResultProduzione)result).ValoreProdottoFinito = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito;
                        ((EsplosioneDistintaBaseResultProduzione)result).IdRevisione = esplosioneDistintaBaseParamEntity.IdRevisione;
                        // Lot, serial-number and variant settings come from a lookup made without
                        // a revision number, unlike the exact-revision lookup used for later
                        // explosions. They are copied only when the lookup is valid; otherwise the
                        // header keeps its initial values.
                        DistintaBaseInfo radInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, esplosioneDistintaBaseParamEntity.ProdottoFinito);
                        if (radInfo.IsValid)
                        {
                            ((EsplosioneDistintaBaseResultProduzione)result).GestitoLotti = radInfo.GestitoLotti;
                            ((EsplosioneDistintaBaseResultProduzione)result).LottiAutomatici = radInfo.LottiAutomatici;
                            ((EsplosioneDistintaBaseResultProduzione)result).GeneraCodiceLottoPreSalvataggio = radInfo.GeneraCodiceLottoPreSalvataggio;
                            ((EsplosioneDistintaBaseResultProduzione)result).ClasseNumerazioneLotti = radInfo.ClasseNumerazioneLotti;
                            ((EsplosioneDistintaBaseResultProduzione)result).GestitoMatricole = radInfo.GestitoMatricole;
                            ((EsplosioneDistintaBaseResultProduzione)result).MatricoleAutomatiche = radInfo.MatricoleAutomatiche;
                            ((EsplosioneDistintaBaseResultProduzione)result).GeneraCodiceMatricolaPreSalvataggio = radInfo.GeneraCodiceMatricolaPreSalvataggio;
                            ((EsplosioneDistintaBaseResultProduzione)result).ClasseNumerazioneMatricole = radInfo.ClasseNumerazioneMatricole;
                            ((EsplosioneDistintaBaseResultProduzione)result).GestitoVarianti = radInfo.GestitoVarianti;
                            ((EsplosioneDistintaBaseResultProduzione)result).NumeroVarianti = radInfo.NumeroVarianti;
                            ((EsplosioneDistintaBaseResultProduzione)result).LottiCaricoAutomatico = radInfo.LottiCaricoAutomatico;
                            ((EsplosioneDistintaBaseResultProduzione)result).LottiScaricoAutomatico = radInfo.LottiScaricoAutomatico;
                            ((EsplosioneDistintaBaseResultProduzione)result).MatricoleCaricoAutomatico = radInfo.MatricoleCaricoAutomatico;
                            ((EsplosioneDistintaBaseResultProduzione)result).MatricoleScaricoAutomatico = radInfo.MatricoleScaricoAutomatico;
                            ((EsplosioneDistintaBaseResultProduzione)result).QuantitaRapportoDistinta = radInfo.QuantitaRapportoDistinta;
                        }
                        break;
                    // The bill-of-materials family fills its header exactly like production, with
                    // the base-unit quantity and the revision-level lot, serial and variant
                    // settings.
                    case (TipoFamigliaDocumento.DistintaBase):
                        ((EsplosioneDistintaBaseResultDistintaBase)result).ProdottoFinito = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                        ((EsplosioneDistintaBaseResultDistintaBase)result).Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura), precisioneQ);
                        ((EsplosioneDistintaBaseResultDistintaBase)result).TipoValorizzazioneProdottoFinito = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione;
                        ((EsplosioneDistintaBaseResultDistintaBase)result).ValoreProdottoFinito = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito;
                        ((EsplosioneDistintaBaseResultDistintaBase)result).IdRevisione = esplosioneDistintaBaseParamEntity.IdRevisione;
                        // Again looked up without a revision number, and copied only when valid.
                        DistintaBaseInfo ddbInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, esplosioneDistintaBaseParamEntity.ProdottoFinito);
                        if (ddbInfo.IsValid)
                        {
                            ((EsplosioneDistintaBaseResultDistintaBase)result).GestitoLotti = ddbInfo.GestitoLotti;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).LottiAutomatici = ddbInfo.LottiAutomatici;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).GeneraCodiceLottoPreSalvataggio = ddbInfo.GeneraCodiceLottoPreSalvataggio;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).ClasseNumerazioneLotti = ddbInfo.ClasseNumerazioneLotti;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).GestitoMatricole = ddbInfo.GestitoMatricole;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).MatricoleAutomatiche = ddbInfo.MatricoleAutomatiche;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).GeneraCodiceMatricolaPreSalvataggio = ddbInfo.GeneraCodiceMatricolaPreSalvataggio;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).ClasseNumerazioneMatricole = ddbInfo.ClasseNumerazioneMatricole;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).GestitoVarianti = ddbInfo.GestitoVarianti;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).NumeroVarianti = ddbInfo.NumeroVarianti;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).LottiCaricoAutomatico = ddbInfo.LottiCaricoAutomatico;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).LottiScaricoAutomatico = ddbInfo.LottiScaricoAutomatico;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).MatricoleCaricoAutomatico = ddbInfo.MatricoleCaricoAutomatico;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).MatricoleScaricoAutomatico = ddbInfo.MatricoleScaricoAutomatico;
                            ((EsplosioneDistintaBaseResultDistintaBase)result).QuantitaRapportoDistinta = ddbInfo.QuantitaRapportoDistinta;
                        }
                        break;
                }

                // The product row is appended first, so it comes before every component and phase
                // row in the final list.
                righeResult.Add(rigaResult);
            }
            else // quando ci sono ulteriori esplosioni, hanno la riga collegata preimpostata
            {
                // Later explosions work on an existing parent row, so only the result header
                // receives the quantity, unit, valuation and revision.
                ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

                ((EsplosioneDistintaBaseResult)result).Quantita = esplosioneDistintaBaseParamEntity.Quantita;

                // Production headers skip the unit and factor here. Their quantity is rewritten in
                // base units below when the bill is valued.
                if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento != TipoFamigliaDocumento.Produzione)
                {
                    ((EsplosioneDistintaBaseResult)result).UnitaMisura = esplosioneDistintaBaseParamEntity.UnitaMisura;
                    ((EsplosioneDistintaBaseResult)result).FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura);
                }


                // Valuation data reaches the header only for valued standard and neutral bills.
                // The revision is set for these two bill types whether or not they are valued.
                if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase)
                {
                    if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                    {
                        ((EsplosioneDistintaBaseResult)result).TipoValorizzazioneProdottoFinito = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione;

                        // Production headers also get the product code and a base-unit quantity,
                        // rounded with the general precision. Their lot and serial settings come
                        // from the exact revision passed in, not from the revision-less lookup
                        // used when RigaNuova is set.
                        if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento == TipoFamigliaDocumento.Produzione)
                        {
                            ((EsplosioneDistintaBaseResultProduzione)result).ProdottoFinito = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                            ((EsplosioneDistintaBaseResultProduzione)result).TipoValorizzazioneProdottoFinito = (Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione;
                            //Viene riscritta la quantità con l'articolo trovato e non quello in input
                            ((EsplosioneDistintaBaseResultProduzione)result).Quantita = Decimal.Round(esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura), precisioneQ);

                            // Copied only when the lookup is valid, field by field as in the
                            // RigaNuova branch.
                            DistintaBaseInfo distintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.IdRevisione);
                            if (distintaBaseInfo.IsValid)
                            {
                                ((EsplosioneDistintaBaseResultProduzione)result).GestitoLotti = distintaBaseInfo.GestitoLotti;
                                ((EsplosioneDistintaBaseResultProduzione)result).LottiAutomatici = distintaBaseInfo.LottiAutomatici;
                                ((EsplosioneDistintaBaseResultProduzione)result).GeneraCodiceLottoPreSalvataggio = distintaBaseInfo.GeneraCodiceLottoPreSalvataggio;
                                ((EsplosioneDistintaBaseResultProduzione)result).ClasseNumerazioneLotti = distintaBaseInfo.ClasseNumerazioneLotti;
                                ((EsplosioneDistintaBaseResultProduzione)result).GestitoMatricole = distintaBaseInfo.GestitoMatricole;
                                ((EsplosioneDistintaBaseResultProduzione)result).MatricoleAutomatiche = distintaBaseInfo.MatricoleAutomatiche;
                                ((EsplosioneDistintaBaseResultProduzione)result).GeneraCodiceMatricolaPreSalvataggio = distintaBaseInfo.GeneraCodiceMatricolaPreSalvataggio;
                                ((EsplosioneDistintaBaseResultProduzione)result).ClasseNumerazioneMatricole = distintaBaseInfo.ClasseNumerazioneMatricole;
                                ((EsplosioneDistintaBaseResultProduzione)result).GestitoVarianti = distintaBaseInfo.GestitoVarianti;
                                ((EsplosioneDistintaBaseResultProduzione)result).NumeroVarianti = distintaBaseInfo.NumeroVarianti;
                                ((EsplosioneDistintaBaseResultProduzione)result).LottiCaricoAutomatico = distintaBaseInfo.LottiCaricoAutomatico;
                                ((EsplosioneDistintaBaseResultProduzione)result).LottiScaricoAutomatico = distintaBaseInfo.LottiScaricoAutomatico;
                                ((EsplosioneDistintaBaseResultProduzione)result).MatricoleCaricoAutomatico = distintaBaseInfo.MatricoleCaricoAutomatico;
                                ((EsplosioneDistintaBaseResultProduzione)result).MatricoleScaricoAutomatico = distintaBaseInfo.MatricoleScaricoAutomatico;
                                ((EsplosioneDistintaBaseResultProduzione)result).QuantitaRapportoDistinta = distintaBaseInfo.QuantitaRapportoDistinta;
                            }
                        }


                        //Bisogna controllare se la quantità è zero perchè potrebbe creare una divisione per zero
                        //Ad es può succedere su articoli a CONSUMO
                        if (esplosioneDistintaBaseParamEntity.Quantita != 0)
                        {
                            ((EsplosioneDistintaBaseResult)result).ValoreProdottoFinito = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito / esplosioneDistintaBaseParamEntity.Quantita;
                        }
                        else
                        {
                            ((EsplosioneDistintaBaseResult)result).ValoreProdottoFinito = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito;
                        }
                    }

                    ((EsplosioneDistintaBaseResult)result).IdRevisione = esplosioneDistintaBaseParamEntity.IdRevisione;
                }

            }


            // Picks the no-print setting for each bill type and stores it on the entity. The sales
            // and purchase loops then copy it onto each component and phase row they build. Any
            // other bill type leaves NonStampa as it was.
            switch (esplosioneDistintaBaseParamEntity.TipoDistintaBase)
            {
                case TipoDistintaBase.DistintaBase:
                case TipoDistintaBase.DistintaBaseNeutra:
                    esplosioneDistintaBaseParamEntity.NonStampa = esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.NonStampaElementiDistintaBase;
                    break;
                case TipoDistintaBase.DistintaBaseKit:
                    esplosioneDistintaBaseParamEntity.NonStampa = esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.NonStampaElementiKit;
                    break;
                case TipoDistintaBase.DistintaBaseBundle:
                    esplosioneDistintaBaseParamEntity.NonStampa = esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.NonStampaElementiBundle;
                    break;
            }

            // parameterResult again refers to the caller's ParametriResultProdottoFinito. From
            // here on it is the template that each loop pass overwrites before calling the row
            // service. A field not set in a given pass keeps the value from the previous child row
            // or from the product row.
            parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;
            // Replaced only for purchase documents. There its ContoLavoro flag decides
            // FaseContoLavoro rows and the phase filter.
            ProprietaDocumentoOperativo proprieta = new ProprietaDocumentoOperativo();

            AnagraficaCliente anagraficaCliente = new AnagraficaCliente();
            Deposito depositoC = new Deposito();
            if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento == TipoFamigliaDocumento.CicloPassivo)
            {
                // The purchase property is read by the entity's Proprieta code; the loops below
                // cast it to ProprietaDocumentoAcquisto, which only this branch provides.
                proprieta = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, esplosioneDistintaBaseParamEntity.Proprieta);
                if (((RigaDocumentoAcquistiParamEntity)parameterResult).IdAnagrafica != 0)
                {
                    anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, ((RigaDocumentoAcquistiParamEntity)parameterResult).IdAnagrafica);
                }
                if (anagraficaCliente.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(anagraficaCliente.DepositoContoTerzi))
                    {
                        depositoC = AlbeTorCommon.GetDeposito(AlbeTor, anagraficaCliente.DepositoContoTerzi);
                    }
                }
            }
            // The bill-of-materials family gets no document rows. Its raw link and phase rows are
            // handed to the result in the final else branch.
            if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento != TipoFamigliaDocumento.DistintaBase)
            {

                // One document row per exploded link, in OrdId order.
                foreach (RigaEsplosioneLegamiDistintaBaseEntity righe in righeEsplosioneLegamiDistintaBaseEntities)
                {
                    switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                    {
                        // Row type comes from the link. Account, VAT, both causals and the second
                        // deposit are cleared, and the first deposit comes from the link. The
                        // shared template therefore carries nothing from the product row or from
                        // the previous component into the lookup.
                        case (TipoFamigliaDocumento.CicloAttivo):

                            ((RigaDocumentoVenditeParamEntity)parameterResult).TipoRiga = righe.TipoRigaDocumento;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).TipoDocumentoPrepagati = esplosioneDistintaBaseParamEntity.TipoDocumentoPrepagati;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).ContoContabile = string.Empty;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Iva = string.Empty;
                            parameterResult.Articolo = righe.CodiceFiglio;
                            parameterResult.UnitaMisura = righe.UnitaMisura;
                            parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQ);
                            parameterResult.Descrizione = righe.Descrizione;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale1 = "";
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale1_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale1_MovimentoAValore = false;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale1_MovimentoDaDepositoADeposito = false;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale2 = "";
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale2_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Causale2_MovimentoDaDepositoADeposito = false;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Deposito1 = righe.Deposito;
                            ((RigaDocumentoVenditeParamEntity)parameterResult).Deposito2 = "";

                            // The sales row service builds the component row from the template
                            // just prepared.
                            rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, (RigaDocumentoVenditeParamEntity)parameterResult);

                            // Weights, volume and package count come from the component article
                            // for the rounded quantity just placed on the template.
                            ImpostaPesiColliArticolo(rigaResult, parameterResult);

                            // Kit components get a zero unit value, all four discounts and the
                            // discount amount set to zero, and the kit-element flag.
                            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit)
                            {
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.ValoreUnitario = 0;
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.Sconto1 = 0;
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.Sconto2 = 0;
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.Sconto3 = 0;
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.Sconto4 = 0;
                                ((RigaDocumentoVenditaResult)rigaResult).PrezziProdotto.ImportoSconto = 0;


                                ((RigaDocumentoVenditaResult)rigaResult).ElementoDiKit = true;

                                // In customer orders and quotes, kit components are also marked as
                                // manually closed.
                                if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.Preventivo)
                                {
                                    ((RigaDocumentoVenditaResult)rigaResult).RigaChiusaManuale = true;
                                }
                            }

                            // Bundle components are only flagged here. Their prices stay as the
                            // lookup returned them until RipartizioneValoreBundle may spread the
                            // bundle value over them.
                            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                            {
                                ((RigaDocumentoVenditaResult)rigaResult).ElementoDiBundle = true;
                            }

                            ((RigaDocumentoVenditaResult)rigaResult).NonStampa = esplosioneDistintaBaseParamEntity.NonStampa;
                            break;
                        case (TipoFamigliaDocumento.CicloPassivo):

                            // In a work-order progressive with a conto-lavoro purchase property,
                            // components with external provenance become FaseContoLavoro rows.
                            // Otherwise the row type comes from the link.
                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.ProgressivoOrdineDiLavoro && ((ProprietaDocumentoAcquisto)proprieta).ContoLavoro && righe.TipoProvenienza == TipoProvenienza.Esterna)
                            {
                                ((RigaDocumentoAcquistiParamEntity)parameterResult).TipoRiga = TipoRigaDocumento.FaseContoLavoro;
                            }
                            else
                            {
                                ((RigaDocumentoAcquistiParamEntity)parameterResult).TipoRiga = righe.TipoRigaDocumento;
                            }

                            ((RigaDocumentoAcquistiParamEntity)parameterResult).ContoContabile = string.Empty;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Iva = string.Empty;
                            parameterResult.Articolo = righe.CodiceFiglio;
                            parameterResult.UnitaMisura = righe.UnitaMisura;
                            parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQ);

                            // For supplier orders of standard or neutral bills, the template
                            // carries the parent bill and revision, the component's semi-finished
                            // revision and the explosion flag. When valued, it also carries the
                            // link's unit value before the lookup.
                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                            {
                                if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
                                {
                                    ((RigaDocumentoAcquistiParamEntity)parameterResult).IdRevisioneDistintaBase = esplosioneDistintaBaseParamEntity.IdRevisione;
                                    ((RigaDocumentoAcquistiParamEntity)parameterResult).IdRevisioneSemilavorato = righe.IdRevisioneSemilavorato;
                                    ((RigaDocumentoAcquistiParamEntity)parameterResult).EsplosioneDistintaBase = true;
                                    ((RigaDocumentoAcquistiParamEntity)parameterResult).CodiceDistintaBase = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                                    if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                                    {
                                        parameterResult.ValoreUnitario = righe.ValoreLegameUnitario;
                                    }
                                }
                            }

                            // Causals and deposits are reset as in the sales branch, with the
                            // first deposit taken from the link.
                            parameterResult.Descrizione = righe.Descrizione;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale1 = "";
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale1_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale1_MovimentoAValore = false;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale1_MovimentoDaDepositoADeposito = false;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale2 = "";
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale2_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Causale2_MovimentoDaDepositoADeposito = false;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Deposito1 = righe.Deposito;
                            ((RigaDocumentoAcquistiParamEntity)parameterResult).Deposito2 = "";

                            rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, (RigaDocumentoAcquistiParamEntity)parameterResult);

                            // Same weight, volume and package calculation as for sales rows.
                            ImpostaPesiColliArticolo(rigaResult, parameterResult);

                            // For supplier orders, the link's valuation type and unit value
                            // overwrite the values the row service produced, for any bill type.
                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                            {
                                ((RigaDocumentoAcquistoResult)rigaResult).TipoValorizzazioneCosto = righe.TipoValorizzazione;
                                ((RigaDocumentoAcquistoResult)rigaResult).ValoreUnitario = righe.ValoreLegameUnitario;
                            }

                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                            {
                                if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
                                {
                                    // In supplier orders of standard or neutral bills, internally
                                    // produced components are marked to be invoiced.
                                    if (righe.TipoProvenienza == TipoProvenienza.ProduzioneInterna)
                                    {
                                        ((RigaDocumentoAcquistoResult)rigaResult).DaFatturare = true;

                                        // When analytic movements are generated at invoicing, the
                                        // job-cost movement flag is recomputed. It is true only if
                                        // the analytic causal and the row's chart-of-accounts
                                        // entry both enable it, the row is an article row, and
                                        // DaFatturare is set; DaFatturare has just been set to
                                        // true.
                                        if (esplosioneDistintaBaseParamEntity.TipoGenerazioneAnalitica == TipoGenerazioneMovimentoAna.AllaFatturazione)
                                        {
                                            CausaleMovimentoAnalitico causaleMovAna = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, ((RigaDocumentoAcquistoResult)rigaResult).CausaleAnalitica);
                                            PianoDeiConti pianoDeiconti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, ((RigaDocumentoOperativoResult)rigaResult).ContoContabile);
                                            ((RigaDocumentoOperativoResult)rigaResult).GeneraMovimentoAnaliticoCom = causaleMovAna.GeneraMovimentoCommessa && pianoDeiconti.GeneraMovimentoAnaliticoCom && ((RigaDocumentoOperativoResult)rigaResult).TipoRiga == TipoRigaDocumento.Articolo && ((RigaDocumentoAcquistoResult)rigaResult).DaFatturare;
                                        }
                                    }
                                }
                            }

                            // Kit components in purchases get the kit-element flag and are
                            // manually closed in supplier orders and order requests. Unlike sales,
                            // their prices are not zeroed.
                            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit)
                            {
                                ((RigaDocumentoAcquistoResult)rigaResult).ElementoDiKit = true;

                                if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.RichiestaOrdineAlFornitore)
                                {
                                    ((RigaDocumentoAcquistoResult)rigaResult).RigaChiusaManuale = true;
                                }
                            }

                            // Bundle components in purchases are flagged, and their prices are
                            // left for RipartizioneValoreBundle.
                            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                            {
                                ((RigaDocumentoAcquistoResult)rigaResult).ElementoDiBundle = true;
                            }

                            ((RigaDocumentoAcquistoResult)rigaResult).NonStampa = esplosioneDistintaBaseParamEntity.NonStampa;

                            break;
                        case (TipoFamigliaDocumento.Magazzino):

                            // Company bill-of-materials settings are read for each warehouse row.
                            // They supply the causals and default deposits used for semi-finished
                            // and raw-material movements below.
                            ParametriAziendaDistintaBase parAzL = null;
                            parAzL = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);

                            parameterResult.Articolo = righe.CodiceFiglio;
                            parameterResult.UnitaMisura = righe.UnitaMisura;
                            // Warehouse quantities use the warehouse precision.
                            parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQm);

                            // The link's unit value goes onto the template only for valued
                            // standard and neutral bills; otherwise ValoreUnitario is not set in
                            // this branch.
                            if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase)
                            {
                                if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                                {
                                    parameterResult.ValoreUnitario = righe.ValoreLegameUnitario;
                                }
                            }
                            // Causals and the second deposit are cleared, and the first deposit
                            // comes from the link. Job, sub-job and analytic causal are copied
                            // from the entity for each row.
                            parameterResult.Descrizione = righe.Descrizione;
                            ((RigaMovimentoParamEntity)parameterResult).Causale1 = "";
                            ((RigaMovimentoParamEntity)parameterResult).Causale1_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaMovimentoParamEntity)parameterResult).Causale1_MovimentoAValore = false;
                            ((RigaMovimentoParamEntity)parameterResult).Causale1_MovimentoDaDepositoADeposito = false;
                            ((RigaMovimentoParamEntity)parameterResult).Causale2 = "";
                            ((RigaMovimentoParamEntity)parameterResult).Causale2_FlagQtaDisponibile = Segno.Positivo;
                            ((RigaMovimentoParamEntity)parameterResult).Causale2_MovimentoDaDepositoADeposito = false;
                            ((RigaMovimentoParamEntity)parameterResult).Deposito1 = righe.Deposito;
                            ((RigaMovimentoParamEntity)parameterResult).Deposito2 = "";
                            ((RigaMovimentoParamEntity)parameterResult).Commessa = esplosioneDistintaBaseParamEntity.Commessa;
                            ((RigaMovimentoParamEntity)parameterResult).Sottocommessa = esplosioneDistintaBaseParamEntity.SottoCommessa;
                            ((RigaMovimentoParamEntity)parameterResult).CausaleAnalitica = esplosioneDistintaBaseParamEntity.CausaleAnalitica;

                            // The movement row service builds the row. The link's child type is
                            // then recorded on it, and this type selects the movement settings
                            // below.
                            rigaResult = Pellarex.Common.AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, (RigaMovimentoParamEntity)parameterResult);

                            ((RigaMovimentoResult)rigaResult).TipoRigaLegameDistintaBase = righe.TipoFiglio;

                            // Semi-finished components carry their movement kind. Carico sets the
                            // load causal and deposit, Scarico the unload ones, Storno both and
                            // Nessuna neither. Each deposit is the company default when one is
                            // set, otherwise the link's own deposit.
                            if (righe.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                ((RigaMovimentoResult)rigaResult).TipoMovimentazioneSemilavorati = righe.TipoMovimentazione;

                                switch (((RigaMovimentoResult)rigaResult).TipoMovimentazioneSemilavorati)
                                {
                                    case TipoMovimentazioneSemilavorati.Nessuna:
                                        break;
                                    case TipoMovimentazioneSemilavorati.Carico:
                                        ((RigaMovimentoResult)rigaResult).CausaliMagazzinoCaricoSemilavorato = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parAzL.CausaleCaricoSL);
                                        ((RigaMovimentoResult)rigaResult).DepositoCaricoSemilavorato = string.IsNullOrWhiteSpace(parAzL.DepositoCaricoSL) ? AlbeTorCommon.GetDeposito(AlbeTor, righe.Deposito) : AlbeTorCommon.GetDeposito(AlbeTor, parAzL.DepositoCaricoSL);
                                        break;
                                    case TipoMovimentazioneSemilavorati.Storno:
                                        ((RigaMovimentoResult)rigaResult).CausaliMagazzinoCaricoSemilavorato = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parAzL.CausaleCaricoSL);
                                        ((RigaMovimentoResult)rigaResult).DepositoCaricoSemilavorato = string.IsNullOrWhiteSpace(parAzL.DepositoCaricoSL) ? AlbeTorCommon.GetDeposito(AlbeTor, righe.Deposito) : AlbeTorCommon.GetDeposito(AlbeTor, parAzL.DepositoCaricoSL);
                                        ((RigaMovimentoResult)rigaResult).CausaliMagazzinoScaricoSemilavorato = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parAzL.CausaleScaricoSL);
                                        ((RigaMovimentoResult)rigaResult).DepositoScaricoSemilavorato = string.IsNullOrWhiteSpace(parAzL.DepositoScaricoSL) ? AlbeTorCommon.GetDeposito(AlbeTor, righe.Deposito) : AlbeTorCommon.GetDeposito(AlbeTor, parAzL.DepositoScaricoSL);
                                        break;
                                    case TipoMovimentazioneSemilavorati.Scarico:
                                        ((RigaMovimentoResult)rigaResult).CausaliMagazzinoScaricoSemilavorato = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parAzL.CausaleScaricoSL);
                                        ((RigaMovimentoResult)rigaResult).DepositoScaricoSemilavorato = string.IsNullOrWhiteSpace(parAzL.DepositoScaricoSL) ? AlbeTorCommon.GetDeposito(AlbeTor, righe.Deposito) : AlbeTorCommon.GetDeposito(AlbeTor, parAzL.DepositoScaricoSL);
                                        break;
                                }
                            }
                            else if (righe.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima)
                            {
                                ((RigaMovimentoResult)rigaResult).TipoMovimentazioneMateriePrime = (Pellarex.Enum.TipoMovimentazioneMateriePrime)righe.TipoMovimentazione;

                                // Raw materials store the link's movement value cast to the
                                // raw-material enum. They receive an unload causal and deposit
                                // only for Scarico, with the same fallback to the link's deposit.
                                if (((RigaMovimentoResult)rigaResult).TipoMovimentazioneMateriePrime == TipoMovimentazioneMateriePrime.Scarico)
                                {
                                    ((RigaMovimentoResult)rigaResult).CausaliMagazzinoScaricoMateriaPrima = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, parAzL.CausaleScaricoMP);
                                    ((RigaMovimentoResult)rigaResult).DepositoScaricoMateriaPrima = string.IsNullOrWhiteSpace(parAzL.DepositoScaricoMP) ? AlbeTorCommon.GetDeposito(AlbeTor, righe.Deposito) : AlbeTorCommon.GetDeposito(AlbeTor, parAzL.DepositoScaricoMP);
                                }
                            }

                            break;
                        // The production template receives the bill code and revision, the
                        // component data from the link, the WIP and start-date settings from the
                        // entity, and the phase the component belongs to.
                        case (TipoFamigliaDocumento.Produzione):
                            //Setta i campi del right statement poichè il parametro del datalayer non esiste
                            ((RigaOrdineProduzioneParamEntity)parameterResult).CodiceDistintaBase = esplosioneDistintaBaseParamEntity.ProdottoFinito;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).IdRevisioneDistintaBase = esplosioneDistintaBaseParamEntity.IdRevisione;


                            ((RigaOrdineProduzioneParamEntity)parameterResult).TipoFiglio = righe.TipoFiglio;
                            ((RigaDocumentoBaseParamEntity)parameterResult).TipoValorizzazione = righe.TipoValorizzazione;
                            parameterResult.Articolo = righe.CodiceFiglio;
                            parameterResult.Descrizione = righe.Descrizione;
                            parameterResult.UnitaMisura = righe.UnitaMisura;
                            parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQ);
                            // Production rows take the link's unit value whether or not the bill
                            // is valued.
                            parameterResult.ValoreUnitario = righe.ValoreLegameUnitario;
                            parameterResult.Deposito = righe.Deposito;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).EsplosioneDistintaBase = true;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).IdDistintaSemilavorato = righe.IdDistintaSemilavorato;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).IdRevisioneSemilavorato = righe.IdRevisioneSemilavorato;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).Provenienza = righe.TipoProvenienza;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).PrelievoWIP = esplosioneDistintaBaseParamEntity.PrelievoWIP;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).CausaleScaricoMateriePrime = esplosioneDistintaBaseParamEntity.CausaleScaricoMateriePrime;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).CausaleCaricoMPPrelievoWIP = esplosioneDistintaBaseParamEntity.CausaleCaricoMPPrelievoWIP;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).CausaleScaricoMPPrelievoWIP = esplosioneDistintaBaseParamEntity.CausaleScaricoMPPrelievoWIP;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).DepositoWIP = esplosioneDistintaBaseParamEntity.DepositoWIP;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).DataPresuntoInizioProduzione = esplosioneDistintaBaseParamEntity.DataPresuntoInizioProduzione;

                            ((RigaOrdineProduzioneParamEntity)parameterResult).IdDistintaFase = righe.IdDistintaFase;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).IdRigaFase = righe.IdRigaFase;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).SequenzaFase = righe.SequenzaFase;
                            ((RigaOrdineProduzioneParamEntity)parameterResult).CodiceFase = righe.CodiceFase;

                            //Nota
                            ((RigaOrdineProduzioneParamEntity)parameterResult).Nota = righe.Nota;


                            // The production row service builds the row from the filled template.
                            rigaResult = AlbeTorProduzione.GetRigaDocumentoOrdineProduzioneResult(AlbeTor, (RigaOrdineProduzioneParamEntity)parameterResult);

                            // The scrap percentage is copied only when the production company
                            // parameters enable scrap handling.
                            if (AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor).GestisciSfrido)
                            {
                                ((RigaDocumentoOrdineProduzioneLegamiResult)rigaResult).PercentualeSfrido = righe.PercentualeSfrido;
                            }
                            break;
                    }

                    // Links each component row to the parent row id read at the start.
                    rigaResult.RigaCollegata = idRiga;

                    // Extension point, empty here. A derived class can copy further fields from
                    // the link onto the row before it is added.
                    GestisciCampiNCPLegami(esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento, rigaResult, righe);

                    // Rows are added in loop order, after the product row when one was built.
                    righeResult.Add(rigaResult);

                }

                // For bundles, once every component row exists, the bundle value can be spread
                // over their unit prices.
                if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                {
                    if (esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.RipartisciPrezzoProdottoFinito)
                    {
                        RipartizioneValoreBundle(righeResult, esplosioneDistintaBaseParamEntity);
                    }

                    // After the bundle's components are built, the shared product-row template has
                    // its unit value set to 0.
                    parameterResult.ValoreUnitario = 0;

                }




                // For production, phases become RigaFaseDistintaBaseResult entries stored on the
                // production result instead of document rows.
                if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento == TipoFamigliaDocumento.Produzione)
                {
                    List<RigaFaseDistintaBaseResult> righeFasi = new List<RigaFaseDistintaBaseResult>();
                    RigaFaseDistintaBaseResult rigaResultBase = null;
                    foreach (RigaEsplosioneFasiDistintaBaseEntity righe in righeEsplosioneFasiDistintaBaseEntities)
                    {
                        // Each phase gets a new phase-row object from AlbeTorDistintaBase. The
                        // phase master record is read by code to supply the standard (anagraphic)
                        // costs.
                        rigaResultBase = AlbeTorDistintaBase.GetRigaFaseDistintaBaseResult(AlbeTor);
                        AnagraficaFasiInterne anagFase = AlbeTorAnagrafica.GetAnagraficaFasiInterne(AlbeTor, righe.CodiceFase);

                        rigaResultBase.TipoFaseProduzione = righe.TipoFase;
                        rigaResultBase.IdDistintaOriginale = righe.IdDistintaOriginale;
                        rigaResultBase.IdRigaDistintaOriginale = righe.IdRigaDistintaOriginale;
                        rigaResultBase.CodiceFase = righe.CodiceFase;
                        rigaResultBase.Descrizione = righe.Descrizione;
                        rigaResultBase.UnitaMisuraBase = righe.UnitaMisura;
                        rigaResultBase.Quantita = Decimal.Round(righe.Quantita, precisioneQ);
                        rigaResultBase.CentroLavoro = righe.CentroDiLavoro;
                        rigaResultBase.Macchina = righe.Macchina;
                        rigaResultBase.Operaio = righe.Operaio;

                        rigaResultBase.CostoLavorazione = righe.CostoLavorazione;
                        rigaResultBase.CostoManodopera = righe.CostoManodopera;
                        rigaResultBase.CostoUnitario = righe.CostoUnitario;
                        rigaResultBase.TempoManodopera = righe.TempoManodopera;

                        rigaResultBase.TempoLavorazione = righe.TempoLavorazione;
                        rigaResultBase.ConsideraCostiOrari = righe.CostiOrari;
                        rigaResultBase.GeneraDettagli = righe.GeneraDettagli;
                        // External phases replace the unit cost copied above with the phase's own
                        // unit cost.
                        if (righe.TipoFase == TipoFaseProduzione.Esterna)
                        {
                            rigaResultBase.CostoUnitario = righe.CostoFaseUnitario;
                        }
                        // Internal or setup phases with hourly costs, and phases that are neither
                        // internal nor setup, take only the link's costs. Internal phases without
                        // hourly costs also record the master's manpower and machine costs as the
                        // anagraphic values.
                        if ((righe.TipoFase == TipoFaseProduzione.Interna || righe.TipoFase == TipoFaseProduzione.Attrezzaggio) && righe.CostiOrari)
                        {
                            rigaResultBase.CostoManodopera = righe.CostoManodopera;
                            rigaResultBase.CostoLavorazione = righe.CostoLavorazione;
                        }
                        else if (righe.TipoFase == TipoFaseProduzione.Interna)
                        {
                            rigaResultBase.CostoManodoperaAnagrafico = anagFase.CostoManodopera;
                            rigaResultBase.CostoLavorazioneAnagrafico = anagFase.CostoLavoroMacchina;
                            rigaResultBase.CostoManodopera = righe.CostoManodopera;
                            rigaResultBase.CostoLavorazione = righe.CostoLavorazione;
                        }
                        else
                        {
                            rigaResultBase.CostoManodopera = righe.CostoManodopera;
                            rigaResultBase.CostoLavorazione = righe.CostoLavorazione;
                        }
                        // Setup phases record the master's setup-specific machine and manpower
                        // costs as anagraphic values, whether or not hourly costs apply.
                        if (righe.TipoFase == TipoFaseProduzione.Attrezzaggio)
                        {
                            rigaResultBase.CostoLavorazioneAnagrafico = anagFase.CostoLavoroMacchinaAttrezzaggio;
                            rigaResultBase.CostoManodoperaAnagrafico = anagFase.CostoManodoperaAttrezzaggio;
                        }
                        // Marks the phase row as produced by an explosion.
                        rigaResultBase.EsplosioneDistinta = true;

                        // Phase-row overload of the extension hook, empty in this class.
                        GestisciCampiNCPFasi(esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento, rigaResultBase, righe);

                        righeFasi.Add(rigaResultBase);

                    }
                    ((EsplosioneDistintaBaseResultProduzione)result).RigheFasiDocumentoResult = righeFasi;
                }
                else
                {
                    ParametriAziendaTerzisti parAzL = null;
                    parAzL = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);

                    // Outside production, phases become Lavorazione document rows only for
                    // standard and neutral bills, and never for warehouse movements.
                    if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
                    {
                        if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento != TipoFamigliaDocumento.Magazzino)
                        {
                            // Conto lavoro is considered only for purchase documents; sales pass
                            // false to FiltraFasi.
                            bool contolavoro = false;
                            if (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento == TipoFamigliaDocumento.CicloPassivo)
                            {
                                contolavoro = ((ProprietaDocumentoAcquisto)proprieta).ContoLavoro;
                            }

                            // Phases are filtered by FiltraFasi and projected into new entities
                            // holding only code, unit, description, quantity and unit phase cost.
                            // The GestisciCampiNCPFasi hook below therefore receives these reduced
                            // copies, not the rows read from the table.
                            foreach (RigaEsplosioneFasiDistintaBaseEntity righe in righeEsplosioneFasiDistintaBaseEntities
                                .Where(riga => FiltraFasi(esplosioneDistintaBaseParamEntity, riga, contolavoro))
                                .Select(righe => new RigaEsplosioneFasiDistintaBaseEntity
                                {
                                    CodiceFase = righe.CodiceFase,
                                    UnitaMisura = righe.UnitaMisura,
                                    Descrizione = righe.Descrizione,
                                    Quantita = righe.Quantita,
                                    CostoFaseUnitario = righe.CostoFaseUnitario
                                }))
                            {

                                switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                                {
                                    case (TipoFamigliaDocumento.CicloAttivo):
                                        // The template is reset to the caller's parameters, and
                                        // the phase code is used as the article of the Lavorazione
                                        // row.
                                        parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;

                                        ((RigaDocumentoVenditeParamEntity)parameterResult).TipoRiga = TipoRigaDocumento.Lavorazione;
                                        parameterResult.Articolo = righe.CodiceFase;
                                        parameterResult.UnitaMisura = righe.UnitaMisura;
                                        parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQ);
                                        parameterResult.Descrizione = righe.Descrizione;

                                        rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, (RigaDocumentoVenditeParamEntity)parameterResult);

                                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit)
                                        {
                                            ((RigaDocumentoVenditaResult)rigaResult).ElementoDiKit = true;

                                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.Preventivo)
                                            {
                                                ((RigaDocumentoVenditaResult)rigaResult).RigaChiusaManuale = true;
                                            }
                                        }

                                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                                        {
                                            ((RigaDocumentoVenditaResult)rigaResult).ElementoDiBundle = true;
                                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.Preventivo)
                                            {
                                                ((RigaDocumentoVenditaResult)rigaResult).RigaChiusaManuale = true;
                                            }
                                        }

                                        ((RigaDocumentoVenditaResult)rigaResult).NonStampa = esplosioneDistintaBaseParamEntity.NonStampa;
                                        break;
                                    case (TipoFamigliaDocumento.CicloPassivo):
                                        // For purchases, valued standard and neutral bills take
                                        // the phase's unit cost as the row's unit value.
                                        parameterResult = esplosioneDistintaBaseParamEntity.ParametriResultProdottoFinito;

                                        ((RigaDocumentoAcquistiParamEntity)parameterResult).TipoRiga = TipoRigaDocumento.Lavorazione;
                                        parameterResult.Articolo = righe.CodiceFase;
                                        parameterResult.UnitaMisura = righe.UnitaMisura;
                                        parameterResult.Quantita = Decimal.Round(righe.Quantita, precisioneQ);

                                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra)
                                        {
                                            if (esplosioneDistintaBaseParamEntity.ValorizzaProdottoFinito)
                                            {
                                                parameterResult.ValoreUnitario = righe.CostoFaseUnitario;
                                            }
                                        }

                                        parameterResult.Descrizione = righe.Descrizione;

                                        rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, (RigaDocumentoAcquistiParamEntity)parameterResult);

                                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseKit)
                                        {
                                            ((RigaDocumentoVenditaResult)rigaResult).ElementoDiKit = true;

                                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.RichiestaOrdineAlFornitore)
                                            {
                                                ((RigaDocumentoAcquistoResult)rigaResult).RigaChiusaManuale = true;
                                            }
                                        }

                                        if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                                        {
                                            ((RigaDocumentoVenditaResult)rigaResult).ElementoDiBundle = true;
                                            if (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.RichiestaOrdineAlFornitore)
                                            {
                                                ((RigaDocumentoAcquistoResult)rigaResult).RigaChiusaManuale = true;
                                            }
                                        }

                                        ((RigaDocumentoAcquistoResult)rigaResult).NonStampa = esplosioneDistintaBaseParamEntity.NonStampa;
                                        break;
                                }

                                // Phase rows are linked to the same parent row as the components.
                                rigaResult.RigaCollegata = idRiga;

                                // Document-row overload of the phase hook, empty in this class.
                                GestisciCampiNCPFasi(esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento, rigaResult, righe);

                                // Phase rows follow all component rows in the list.
                                righeResult.Add(rigaResult);

                            }
                        }
                    }
                }

                ((EsplosioneDistintaBaseResult)result).SetRigheResult(righeResult);

                // The note-conversion flag is passed to the result for standard, neutral and
                // bundle bills; kit results are left unchanged.
                if (esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseNeutra || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBase || esplosioneDistintaBaseParamEntity.TipoDistintaBase == TipoDistintaBase.DistintaBaseBundle)
                {
                    result.TrasformaArticoloInNota = esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota;
                }

            }
            else
            {
                //Passo le liste solo nel caso di distinta base, poibichè le uniche ad avere le righe esplose dei legami e delle fasi sono le distinte base.
                ((EsplosioneDistintaBaseResultDistintaBase)result).SetRigheLegamiDistintaBaseResult(righeEsplosioneLegamiDistintaBaseEntities);
                ((EsplosioneDistintaBaseResultDistintaBase)result).SetRigheFasiDistintaBaseResult(righeEsplosioneFasiDistintaBaseEntities);
            }


            // For the bill-of-materials family the result holds the raw link and phase rows. For
            // the other families it holds the document rows in order: the product row when
            // RigaNuova is set, then components, then phase rows, or the phase list for
            // production.
            return result;
        }

        /// <summary>
        /// Decides which exploded phases become Lavorazione document rows in sales and purchase
        /// explosions.
        /// </summary>
        private bool FiltraFasi(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity, RigaEsplosioneFasiDistintaBaseEntity riga, bool contoLavoro)
        {
            // With EsplodiFasiInterne on, every phase whose type is not Nessuno passes.
            if (esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.EsplodiFasiInterne)
            {
                if (riga.TipoFase == TipoFaseProduzione.Nessuno)
                {
                    return (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.ProgressivoOrdineDiLavoro && riga.TipoFase == TipoFaseProduzione.Interna) && contoLavoro;
                }
                // Any typed phase, internal, external or setup, is kept in this mode.
                return true;
            }
            else
            {
                // With EsplodiFasiInterne off, external phases pass. An internal phase passes only
                // in a work-order progressive document with conto lavoro. For example, an internal
                // phase in such a purchase document with ContoLavoro true is kept, and the same
                // phase in a sales document, where contoLavoro is false, is dropped.
                if (riga.TipoFase == TipoFaseProduzione.Esterna)
                {
                    return true;
                }
                return (esplosioneDistintaBaseParamEntity.TipoDocumento == TipologiaDocumento.ProgressivoOrdineDiLavoro && riga.TipoFase == TipoFaseProduzione.Interna) && contoLavoro;
            }
        }

        /// <summary>
        /// Empty extension hook called for each component row after its fields are set and before
        /// it is added to the list.
        /// </summary>
        protected virtual void GestisciCampiNCPLegami(TipoFamigliaDocumento tipoFamigliaDocumento, RigaDocumentoBaseResult rigaResult, RigaEsplosioneLegamiDistintaBaseEntity rigaLegame)
        {
        }
        /// <summary>
        /// Empty hook for Lavorazione document rows built from phases.
        /// </summary>
        protected virtual void GestisciCampiNCPFasi(TipoFamigliaDocumento tipoFamigliaDocumento, RigaDocumentoBaseResult rigaResult, RigaEsplosioneFasiDistintaBaseEntity rigaFase)
        {
        }

        /// <summary>
        /// Empty hook for production phase rows; overload resolution picks it by the
        /// RigaFaseDistintaBaseResult argument.
        /// </summary>
        protected virtual void GestisciCampiNCPFasi(TipoFamigliaDocumento tipoFamigliaDocumento, RigaFaseDistintaBaseResult rigaResult, RigaEsplosioneFasiDistintaBaseEntity rigaFase)
        {
        }

        /// <summary>
        /// Metodo per eseguire l'esplosione di una distinta base, senza generare i prezzi.
        /// </summary>
        /// <param name="esplosioneDistintaBaseParamEntity"></param>
        /// <returns></returns>
        protected virtual ResultEntity EsplodiDistintaBaseSenzaValorizzazione(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            // Unlike the kit and bundle explosions, the revision, configuration, scrap
            // percentages, semi-finished and raw-material inclusion, costs, phases, level limits
            // and note conversions all come from the entity. Services and the product itself are
            // excluded.
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("Distinta", DataType.String, esplosioneDistintaBaseParamEntity.ProdottoFinito));
            p.Add(new DataParameter("IdRevisione", DataType.Int, esplosioneDistintaBaseParamEntity.IdRevisione));
            p.Add(new DataParameter("IdConfigurazione", DataType.Int, esplosioneDistintaBaseParamEntity.IdConfigurazione));
            // Quantity is sent in base units: Quantita times the factor for the requested unit.
            p.Add(new DataParameter("QtaDistinta", DataType.Decimal, esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura)));
            p.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto));
            p.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraDateValidita));
            p.Add(new DataParameter("DataElaborazione", DataType.Date, esplosioneDistintaBaseParamEntity.DataElaborazione));
            p.Add(new DataParameter("ProdottoFinito", DataType.Boolean, false));
            p.Add(new DataParameter("Semilavorati", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Semilavorati));
            p.Add(new DataParameter("MateriePrime", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.MateriePrime));
            p.Add(new DataParameter("Servizi", DataType.Boolean, false));
            p.Add(new DataParameter("Note", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Note));
            p.Add(new DataParameter("Costi", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Costi));
            p.Add(new DataParameter("Fasi", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.Fasi));
            // The StopEsplosione flag is forwarded as set. Level settings come from the explosion
            // parameters either way.
            if (esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.StopEsplosione)
            {
                p.Add(new DataParameter("StopEsplosione", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.StopEsplosione));
                p.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraLivelli));
                p.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.LivelloDiEsplosione));
            }
            else
            {
                p.Add(new DataParameter("StopEsplosione", DataType.Boolean, false));
                p.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraLivelli));
                p.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.LivelloDiEsplosione));
            }

            // Semi-finished items and raw materials can be delivered as note rows when the
            // explosion parameters ask for it.
            p.Add(new DataParameter("TrasformaSemilavoratoNota", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.EsplodiSemilavoratiComeNote));
            p.Add(new DataParameter("TrasformaMateriaPrimaNota", DataType.Boolean, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.EsplodiMateriePrimeComeNote));
            p.Add(new DataParameter("InternalCall", DataType.Boolean, false));

            p.Add(new DataParameter("TipoDocumento", DataType.Int, (int)esplosioneDistintaBaseParamEntity.TipoDocumento));

            // The procedure fills both temporary tables, each given the column list NrDistinta,
            // OrdId.
            TempTable[] tempTables = CreateTempTableSP<EsplosioneDistintaBaseRigheLegami, EsplosioneDistintaBaseRigheFasi>(new[] { "RigheLegami", "RigheFasi" }, "PRDDistintaBaseStruttura", p, new[] { "NrDistinta, OrdId", "NrDistinta, OrdId" });
            TempTable resultRighe = tempTables[0];
            TempTable resultFasi = tempTables[1];

            ResultEntity resultEntity = new ResultEntity();

            // Data holds the component links at index 0 and the phases at index 1, in this order.
            resultEntity.Data.Add(resultRighe);
            resultEntity.Data.Add(resultFasi);

            return resultEntity;
        }

        /// <summary>
        /// Metodo per eseguire l'esplosione di una distinta base generando anche il valore del prodotto finito:
        /// the same explosion as without valuation, plus "ValoreProdottoFinito" in Data (the unit value of the
        /// bill, by the chosen criterion, times the exploded quantity), which the callers read back.
        /// </summary>
        protected virtual ResultEntity EsplodiDistintaBaseConValorizzazione(EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            // The plain explosion runs first. Valuation only adds one keyed entry to its Data.
            ResultEntity resultEntity = EsplodiDistintaBaseSenzaValorizzazione(esplosioneDistintaBaseParamEntity);

            ArticoloMagazzinoDataLayer articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            DistintaBaseDataLayer distintaBaseDataLayer = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
            // The unit value comes from GetValoreSemilavorato with the same revision,
            // configuration, date, validity-date and scrap settings as the explosion, plus the WIP
            // deposit. The report valuation enum is cast to the document enum.
            decimal valoreUnitario = distintaBaseDataLayer.GetValoreSemilavorato(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.IdRevisione, esplosioneDistintaBaseParamEntity.IdConfigurazione,
                esplosioneDistintaBaseParamEntity.DataElaborazione, (TipoValorizzazioneProdottoFinitoSemilavorati)esplosioneDistintaBaseParamEntity.TipoValorizzazione,
                esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraDateValidita, esplosioneDistintaBaseParamEntity.ParametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto, esplosioneDistintaBaseParamEntity.DepositoWIP);

            // Multiplied by the same quantity-times-factor product sent to the procedure as
            // QtaDistinta. For example, unit value 5, Quantita 3 and factor 12 give 180.
            resultEntity.Data.Add("ValoreProdottoFinito", valoreUnitario * esplosioneDistintaBaseParamEntity.Quantita * articoloMagazzinoDataLayer.FattConvUnMis(esplosioneDistintaBaseParamEntity.ProdottoFinito, esplosioneDistintaBaseParamEntity.UnitaMisura));

            return resultEntity;
        }

        #region PRIVATE METHODS
        /// <summary> 
        /// Metodo per ripartizione del prezzo di un prodotto finito Bundle sugli elementi del bundle
        /// </summary>
        /// <param name="righeResult"></param>
        /// <param name="esplosioneDistintaBaseParamEntity"></param>
        private void RipartizioneValoreBundle(List<RigaDocumentoBaseResult> righeResult, EsplosioneDistintaBaseParamEntity esplosioneDistintaBaseParamEntity)
        {
            // The exchange record for the document currency at the processing date supplies the
            // rounding of unit values used throughout.
            Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, esplosioneDistintaBaseParamEntity.Divisa, esplosioneDistintaBaseParamEntity.DataElaborazione);
            // Component quantities are divided by the bundle quantity to get the quantity per
            // bundle unit. For example, 4 components for 2 bundles gives 2.
            decimal quantitaPadre = esplosioneDistintaBaseParamEntity.Quantita;

            // Each component is weighted by its current unit price times its quantity per bundle
            // unit. Only the sales and purchase families are summed; any other family leaves the
            // sum at 0.
            decimal sommaPrezziTotali = 0;

            switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    // Example with bundle quantity 2: component A at 30 with quantity 2, and B at
                    // 10 with quantity 4. This gives 30 × 1 + 10 × 2 = 50.
                    sommaPrezziTotali = righeResult.Sum(riga => ((RigaDocumentoVenditaResult)riga).PrezziProdotto.ValoreUnitario * (riga.Quantita / quantitaPadre));
                    break;
                case TipoFamigliaDocumento.CicloPassivo:
                    sommaPrezziTotali = righeResult.Sum(riga => ((RigaDocumentoAcquistoResult)riga).PrezziProdotto.ValoreUnitario * (riga.Quantita / quantitaPadre));
                    break;

            }


            //Variabile che si popola con i singoli elementi utilizzati per sommare
            decimal sommaRipartizioneTotale = 0;

            // When no component has a price, the value is shared by quantity instead of by price.
            if (sommaPrezziTotali == 0)
            {
                //Se la somma dei valore è zero sarà diviso per il totale delle quantità
                decimal sommaQuantitaTotali = 0;

                // Sums the quantities per bundle unit. For A with quantity 2 and B with quantity 4
                // on a bundle of 2, this gives 1 + 2 = 3.
                switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        sommaQuantitaTotali = righeResult.Sum(riga => riga.Quantita / quantitaPadre);
                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        sommaQuantitaTotali = righeResult.Sum(riga => riga.Quantita / quantitaPadre);
                        break;
                }

                // If the quantities also sum to 0, the divisor becomes 1, so each component's unit
                // value is the whole bundle value.
                sommaQuantitaTotali = sommaQuantitaTotali == 0 ? 1 : sommaQuantitaTotali;

                // Every component gets the same unit value, so row totals follow quantities. For
                // example, 100 over 3 gives 33.333…, which becomes 33.33 with two-decimal
                // rounding. The tracked total is then 33.33 × 1 + 33.33 × 2 = 99.99.
                decimal valoreTemp = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito / sommaQuantitaTotali;

                // Each assigned price is rounded, and its rounded share per bundle unit is added
                // to sommaRipartizioneTotale for the remainder check below.
                foreach (RigaDocumentoBaseResult rigaDocumentoResult in righeResult)
                {
                    switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                    {
                        case TipoFamigliaDocumento.CicloAttivo:
                            ((RigaDocumentoVenditaResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario = cambio.ValutaDocumento.ArrotondaValoreUnitario(valoreTemp);
                            sommaRipartizioneTotale += cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoVenditaResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * (rigaDocumentoResult.Quantita / quantitaPadre));
                            break;
                        case TipoFamigliaDocumento.CicloPassivo:
                            ((RigaDocumentoAcquistoResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario = cambio.ValutaDocumento.ArrotondaValoreUnitario(valoreTemp);
                            sommaRipartizioneTotale += cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoAcquistoResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * (rigaDocumentoResult.Quantita / quantitaPadre));
                            break;
                    }
                }
            }
            else
            {
                //Se la somma dei valori non è zero sarà diviso per la somma totale dei valori
                decimal valoreTemp = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito / sommaPrezziTotali;

                // Prices are scaled by value divided by the weighted sum. With value 100 and a sum
                // of 50, the factor is 2: A becomes 60 and B becomes 20, and 60 × 1 + 20 × 2 gives
                // back 100.
                foreach (RigaDocumentoBaseResult rigaDocumentoResult in righeResult)
                {
                    switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                    {
                        case TipoFamigliaDocumento.CicloAttivo:
                            ((RigaDocumentoVenditaResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario = cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoVenditaResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * valoreTemp);
                            sommaRipartizioneTotale += cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoVenditaResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * (rigaDocumentoResult.Quantita / quantitaPadre));
                            break;
                        case TipoFamigliaDocumento.CicloPassivo:
                            ((RigaDocumentoAcquistoResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario = cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoAcquistoResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * valoreTemp);
                            sommaRipartizioneTotale += cambio.ValutaDocumento.ArrotondaValoreUnitario(((RigaDocumentoAcquistoResult)rigaDocumentoResult).PrezziProdotto.ValoreUnitario * (rigaDocumentoResult.Quantita / quantitaPadre));
                            break;
                    }
                }

            }

            //Il resto della somma sarà aggiunto al primo elemento
            decimal valoreRestanteDaAggiungere = esplosioneDistintaBaseParamEntity.ValoreProdottoFinito - sommaRipartizioneTotale;

            // The rounding leftover is added to the first row, converted to a unit amount by
            // dividing by that row's quantity per bundle unit. In the 99.99 example, 0.01 / 1
            // raises A from 33.33 to 33.34.
            if (valoreRestanteDaAggiungere != 0)
            {
                switch (esplosioneDistintaBaseParamEntity.TipoFamigliaDocumento)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        ((RigaDocumentoVenditaResult)righeResult.FirstOrDefault()).PrezziProdotto.ValoreUnitario += cambio.ValutaDocumento.ArrotondaValoreUnitario(valoreRestanteDaAggiungere / (((RigaDocumentoVenditaResult)righeResult.FirstOrDefault()).Quantita / quantitaPadre));
                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        ((RigaDocumentoAcquistoResult)righeResult.FirstOrDefault()).PrezziProdotto.ValoreUnitario += cambio.ValutaDocumento.ArrotondaValoreUnitario(valoreRestanteDaAggiungere / (((RigaDocumentoAcquistoResult)righeResult.FirstOrDefault()).Quantita / quantitaPadre));
                        break;
                }
            }
        }

        /// <summary>
        /// Copies weights, volume and package count from the article data for the quantity and unit
        /// on the template onto the row, which is cast to RigaDocumentoOperativoResult.
        /// </summary>
        private void ImpostaPesiColliArticolo(RigaDocumentoBaseResult rigaResult, RigaDocumentoBaseParamEntity parametriResultRigheEsplose)
        {
            // Looked up with the template's article, rounded quantity and unit, so the weights
            // match the quantity placed on the row.
            ProdottiPesiColliResult pesiColli = AlbeTorCommon.GetProdottiPesiColliResult(AlbeTor, parametriResultRigheEsplose.Articolo, parametriResultRigheEsplose.Quantita, parametriResultRigheEsplose.UnitaMisura);

            ((RigaDocumentoOperativoResult)rigaResult).PesoNetto = pesiColli.PesoNetto;
            ((RigaDocumentoOperativoResult)rigaResult).PesoLordo = pesiColli.PesoLordo;
            ((RigaDocumentoOperativoResult)rigaResult).Cubaggio = pesiColli.Cubaggio;
            // With a pieces-per-package value, packages are computed and rounded up. For example,
            // 25 pieces at 10 per package gives 3, and 20 pieces gives 2. Otherwise the package
            // count from the lookup is used.
            if (pesiColli.PezziPerCollo > 0)
            {
                // Convert.ToInt32 rounds a decimal to the nearest integer, with ties to even, so
                // 2.5 gives 2 and 2.7 gives 3.
                int colli = Convert.ToInt32(pesiColli.QuantitaBase / pesiColli.PezziPerCollo);
                // A positive remainder means the rounding went down, so one package is added. 2.5
                // becomes 3, while 2.7, already rounded up to 3, stays at 3.
                if ((pesiColli.QuantitaBase / pesiColli.PezziPerCollo) - colli > 0)
                {
                    colli = colli + 1;
                }
                ((RigaDocumentoOperativoResult)rigaResult).NumeroColli = colli;
            }
            else
            {
                ((RigaDocumentoOperativoResult)rigaResult).NumeroColli = pesiColli.NumeroColli;
            }
        }
        #endregion

    }
}
