/*
 * Drives a modal product-selection step for CRM products tied to contracts. Read copies the
 * caller's parameters onto the entity. The "Refresh" action runs a four-branch UNION query and
 * loads the result into a temp table called "Teste". The "Ok" action checks the rows flagged
 * IsSelected in the table named by Entity.Teste. For an "I" caller, the selected products become
 * free sale document rows, preceded by one free service row; for a "T" caller, exactly one
 * selected product must exist, and its product id or contract id is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    public class SelezioneProdottiEngine : ModalEngineBase
    {
        #region Constructor...
        /// <summary>
        /// Only forwards the item name to ModalEngineBase; being protected, it can be called only
        /// from within the class hierarchy.
        /// </summary>
        protected SelezioneProdottiEngine(string itemName) : base(itemName)
        {
        }
        #endregion
        #region Property...

        public SelezioneProdottiEntity Entity
        {
            // The "as" cast gives null when mEntity holds some other entity type, so every member
            // below relies on Read having stored a SelezioneProdottiEntity.
            get { return this.mEntity as SelezioneProdottiEntity; }
        }
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base Read creates mEntity first; the copies below expect param to be a
            // SelezioneProdottiParamEntity, otherwise p is null and the first access throws.
            mEntity = base.Read(param);
            SelezioneProdottiParamEntity p = param as SelezioneProdottiParamEntity;

            this.Entity.IdAnagrafica = p.IdAnagrafica;
            this.Entity.DataIntervento = p.DataElaborazione;
            this.Entity.IdDocContratto = p.IdDocContratto;
            this.Entity.DataDocumento = p.DataDocumento;
            this.Entity.DataRegistrazione = p.DataRegistrazione;
            this.Entity.TipoDocumento = p.TipoDocumento;
            this.Entity.TipoFamiglia = p.TipoFamiglia;
            this.Entity.Proprieta = p.Proprieta;
            this.Entity.Divisa = p.Divisa;
            this.Entity.CambioDocumentoEDI = p.CambioDocumentoEDI;
            this.Entity.DataListino = p.DataListino;
            this.Entity.CodCausale = p.CodCausale;
            this.Entity.CodDeposito = p.CodDeposito;
            this.Entity.TipologiaProdotto = p.TipologiaProdotto;
            this.Entity.Famiglia = p.Famiglia;
            this.Entity.Classe = p.Classe;
            this.Entity.TipoCardChiamante = p.TipoCardChiamante;
            // ServizioManutenzione is loaded only for "I" callers because only the "I" branch of
            // Action uses it, as the article of the leading service row.
            if (this.Entity.TipoCardChiamante == "I")
            {
                ParametriCRM parCrm = AlbeTorCommon.GetParametriCRM(AlbeTor);
                this.Entity.ServizioManutenzione = parCrm.ServizioManutenzione;
            }
            // IdProdotto plays two roles: when greater than 0 it limits LeggiProdotti to that
            // product, and for "T" callers its being 0 or not picks which id Action returns.
            this.Entity.IdProdotto = p.IdProdotto;

            return this.Entity;
        }
        protected override ResultEntity Action(string actionName)
        {
            // Created before the switch so "Ok" can add messages to it; "Refresh" replaces it, and
            // any other action name returns it untouched.
            SelezioneProdottiResult result = new Vendite.SelezioneProdottiVenditeResult();
            // Casting an empty list yields an empty List<RigaDocumentoOperativoResult>, which
            // ImportaProdottisuIntervento fills and returns.
            List<RigaDocumentoOperativoResult> righeResult = new List<Vendite.RigaDocumentoVenditaResult>().Cast<RigaDocumentoOperativoResult>().ToList();

            switch (actionName)
            {
                case "Refresh":
                    result = LeggiProdotti();
                    break;
                case "Ok":
                    bool chiudiCicloOk = false;
                    // With no Teste table there is nothing to read, so the flag skips both the
                    // check and the row building.
                    if (Entity.Teste == null)
                    {
                        result.MessageList.Add(new MessageItem("Non sono stati selezionati prodotti", -1));
                        chiudiCicloOk = true;
                    }
                    if (!chiudiCicloOk)
                    {
                        // The selection check runs before the rows are used; its messages decide,
                        // through the IsEmpty test below, whether rows or ids are produced at all.
                        result.MessageList.Add(ControlloTesteSelezionate(Entity.Teste.TableName));
                        List<TestaSelezioneProdotti> ListSelezioneProdotti = LeggiProdottiSelezionati(Entity.Teste.TableName);
                        if (result.MessageList.IsEmpty)
                        {
                            if (this.Entity.TipoCardChiamante == "I")
                            {
                                result.Righe = ImportaProdottisuIntervento(righeResult, ListSelezioneProdotti);
                            }
                            if (this.Entity.TipoCardChiamante == "T")
                            {
                                // Index 0 is taken because ControlloTesteSelezionate has limited
                                // "T" callers to one selected product. For example, a caller with
                                // IdProdotto 0 gets that product's id, while a caller already
                                // holding product 42 gets the IdContratto of the selected row.
                                if (this.Entity.IdProdotto == 0)
                                    result.IdProdotto = ListSelezioneProdotti[0].IdProdotto;
                                else
                                    result.IdContratto = ListSelezioneProdotti[0].IdContratto;
                            }
                        }
                    }
                    break;
            }
            return result;
        }
        #endregion
        #region Action...
        /// <summary>
        /// Builds one free service row followed by one free row per selected product, appending
        /// them to righeResult and returning that same list. rowParam is shared, so the header
        /// fields set once here apply to every row, and only Articolo and TipoRiga change inside
        /// the loop.
        /// </summary>
        private List<RigaDocumentoOperativoResult> ImportaProdottisuIntervento(List<RigaDocumentoOperativoResult> righeResult, List<TestaSelezioneProdotti> listSelezioneProdotti)
        {
            Vendite.RigaDocumentoVenditeParamEntity rowParam = new Vendite.RigaDocumentoVenditeParamEntity();

            #region Riga Intervento
            rowParam.Articolo = this.Entity.ServizioManutenzione;
            rowParam.TipoRiga = Pellarex.Enum.TipoRigaDocumento.Servizio;
            rowParam.IdAnagrafica = this.Entity.IdAnagrafica;
            rowParam.DataRegistrazione = this.Entity.DataRegistrazione;
            rowParam.DataDocumento = this.Entity.DataDocumento;
            rowParam.TipoDocumento = this.Entity.TipoDocumento;
            rowParam.Proprieta = this.Entity.Proprieta;
            rowParam.TipoFamiglia = this.Entity.TipoFamiglia;
            rowParam.TipoAnagrafica = Pellarex.Enum.TipoAnagrafica.Cliente;
            rowParam.CambioDocumentoEDI = this.Entity.CambioDocumentoEDI;
            // Quantity 1 and unit value 0 are not reset in the loop, so they carry over to every
            // product row as well.
            rowParam.Quantita = 1M;
            rowParam.ValoreUnitario = 0M;

            Vendite.RigaDocumentoVenditaResult rowResult = Vendite.AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rowParam);

            // The empty PrezziScontiProdottoRigaDocumento replaces any prices filled in by
            // GetRigaDocumentoVenditaResult, and together with Gratuita it marks the row as free.
            rowResult.PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
            rowResult.Gratuita = true;

            righeResult.Add(rowResult);
            #endregion

            foreach (TestaSelezioneProdotti articolo in listSelezioneProdotti)
            {
                // Reusing rowParam means the product rows keep the service row's customer, dates,
                // document type and property values.
                rowParam.Articolo = articolo.Articolo;
                rowParam.TipoRiga = Pellarex.Enum.TipoRigaDocumento.Articolo;

                ProdottiArticoli prdArt = AlbeTorCommon.GetProdottiArticoli(AlbeTor, articolo.Articolo);

                rowResult = Vendite.AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rowParam);

                #region Matricole
                // Fetched again on every iteration with the same arguments; only its
                // FlagQtaDisponibile is used, and only for serial-managed articles.
                CausaleMagazzinoResult cmRes = Pellarex.Common.AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, this.Entity.CodCausale, this.Entity.DataRegistrazione, true);

                // Serial-managed articles get a single movement detail for quantity 1, bound to
                // the IdMatricola from the selection (0 when the query found no serial, because of
                // its isnull).
                if (prdArt.GestitoMatricole)
                {
                    if (rowResult.DettagliMovimentazione == null)
                        rowResult.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();

                    Magazzino.ArticoloMagazzinoDataLayer dal = CreateDataLayer<Magazzino.ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    RigaDettaglioMovimentazioneBase Dett = new RigaDettaglioMovimentazioneBase();
                    Dett.Articolo = articolo.Articolo;
                    Dett.QtaDettaglio = 1;
                    // The base quantity is the unit conversion factor times 1; a factor of 12, for
                    // example, gives QtaDettaglioBase 12 and FattoreConversione 12.
                    Dett.QtaDettaglioBase = dal.FattConvUnMis(articolo.Articolo, prdArt.UnitaMisuraBase) * 1;
                    Dett.FattoreConversione = dal.FattConvUnMis(articolo.Articolo, prdArt.UnitaMisuraBase);
                    Dett.NrDettaglio = 1;
                    Dett.NrDettaglioMovimentazione = 1;
                    Dett.IdLotto = 0;
                    Dett.FlagQtaDisponibile = cmRes.CausaleMagazzino.FlagQtaDisponibile;
                    Dett.IdMatricola = articolo.IdMatricola;
                    rowResult.DettagliMovimentazione.Add(Dett);
                }
                #endregion

                rowResult.PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
                rowResult.Gratuita = true;
                // Marked as not a warehouse row even when a serial-number detail is attached
                // above.
                rowResult.IsRigaDiMagazzino = false;

                righeResult.Add(rowResult);
            }
            return righeResult;
        }

        /// <summary>
        /// Selects the customer's products that some contract covers, either directly by product id
        /// or through its type, type plus family, or type plus family plus class, and stores them
        /// as the "Teste" temp table in the returned result.
        /// </summary>
        private SelezioneProdottiResult LeggiProdotti()
        {
            Vendite.SelezioneProdottiVenditeResult result = new Vendite.SelezioneProdottiVenditeResult();
            // The DataDB returned here is not kept or used.
            Pellarex.EstroAF.DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters p = new DataParameters();
            // ComponiSqlWhere adds its parameters to p through ref and returns one WHERE text,
            // which is repeated in all four branches; each parameter is declared once and shared
            // by name.
            string sqlWhere = ComponiSqlWhere(ref p);
            if (this.Entity.IdProdotto > 0)
            {
                p.Add(new DataParameter("@IdProdotto", DataType.Int, Entity.IdProdotto));
            }

            #region Sql

            // The outer SELECT fixes the temp table's columns; each UNION branch must return the
            // same columns in the same order.
            sb.Append("Select IdProdotto, Descrizione, Articolo, MatricolaInterna, MatricolaEsterna, IdMatricola, Indirizzo, Cap, Citta, Provincia, NumeroContratto, IdDoc ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM ( ");

            // First branch: contracts that list the product itself through
            // CRMContrattiProdotti.IdProdotto.
            sb.Append("Select P.IdProdotto, P.Descrizione, Articolo = P.CodArt, MatricolaInterna = isnull(CodMatricola,''), MatricolaEsterna = isnull(CodMatricolaEsterna,''), IdMatricola = isnull(M.IdMatricola,0), I.Indirizzo, I.Cap, I.Citta, I.Provincia, C.NumeroContratto, C.IdDoc ");
            sb.Append("from CRMProdotti P ");
            sb.Append("left join MAGAnagraficaMatricole M on M.IdMatricola = P.IdMatricola ");
            sb.Append("inner join CRMContrattiProdotti CP on CP.IdProdotto = P.IdProdotto ");
            sb.Append("inner join CRMContratti C on CP.IdDoc = C.IdDoc ");
            // The address is matched only for address type 5 of the customer and the product's
            // location address; with no match the address columns come back null, but the product
            // row stays.
            sb.Append("LEFT JOIN STDAnagIndirizzi I on i.IdAnagrafica = @IdAnagrafica AND TipoIndirizzo = 5 and P.IdIndirizzoUbicazione = I.IdIndirizzo ");
            sb.Append(sqlWhere);
            if (this.Entity.IdProdotto > 0)
            {
                sb.Append("AND P.IdProdotto =  @IdProdotto ");
            }
            // UNION drops duplicate rows, so a product matched by several branches under the same
            // contract appears once, while each different contract gives its own row.
            sb.Append("UNION ");
            sb.Append("Select P.IdProdotto, P.Descrizione, Articolo = P.CodArt, MatricolaInterna = isnull(CodMatricola,''), MatricolaEsterna = isnull(CodMatricolaEsterna,''), IdMatricola = isnull(M.IdMatricola,0), I.Indirizzo, I.Cap, I.Citta, I.Provincia, C.NumeroContratto, C.IdDoc ");
            sb.Append("from CRMProdotti P ");
            sb.Append("left join MAGAnagraficaMatricole M on M.IdMatricola = P.IdMatricola ");
            // Second branch: contracts that cover the product's whole product type.
            sb.Append("inner join CRMContrattiProdotti CP on CP.CodTipologiaProdotto  = P.CodTipologiaProdotto ");
            sb.Append("inner join CRMContratti C on CP.IdDoc = C.IdDoc ");
            sb.Append("LEFT JOIN STDAnagIndirizzi I on i.IdAnagrafica = @IdAnagrafica AND TipoIndirizzo = 5 and P.IdIndirizzoUbicazione = I.IdIndirizzo ");
            sb.Append(sqlWhere);
            if (this.Entity.IdProdotto > 0)
            {
                sb.Append("AND P.IdProdotto =  @IdProdotto ");
            }
            sb.Append("UNION ");
            sb.Append("Select P.IdProdotto, P.Descrizione, Articolo = P.CodArt, MatricolaInterna = isnull(CodMatricola,''), MatricolaEsterna = isnull(CodMatricolaEsterna,''), IdMatricola =isnull(M.IdMatricola,0), I.Indirizzo, I.Cap, I.Citta, I.Provincia, C.NumeroContratto, C.IdDoc ");
            sb.Append("from CRMProdotti P ");
            sb.Append("left join MAGAnagraficaMatricole M on M.IdMatricola = P.IdMatricola ");
            // Third branch: contracts covering the product's type and family together.
            sb.Append("inner join CRMContrattiProdotti CP on CP.CodTipologiaProdotto  = P.CodTipologiaProdotto and CP.CodFamiglia = P.CodFamiglia ");
            sb.Append("inner join CRMContratti C on CP.IdDoc = C.IdDoc ");
            sb.Append("LEFT JOIN STDAnagIndirizzi I on i.IdAnagrafica = @IdAnagrafica AND TipoIndirizzo = 5 and P.IdIndirizzoUbicazione = I.IdIndirizzo ");
            sb.Append(sqlWhere);
            if (this.Entity.IdProdotto > 0)
            {
                sb.Append("AND P.IdProdotto =  @IdProdotto ");
            }
            sb.Append("UNION ");
            sb.Append("Select P.IdProdotto, P.Descrizione, Articolo = P.CodArt, MatricolaInterna = isnull(CodMatricola,''), MatricolaEsterna = isnull(CodMatricolaEsterna,''), IdMatricola = isnull(M.IdMatricola,0), I.Indirizzo, I.Cap, I.Citta, I.Provincia, C.NumeroContratto, C.IdDoc ");
            sb.Append("from CRMProdotti P ");
            sb.Append("left join MAGAnagraficaMatricole M on M.IdMatricola = P.IdMatricola ");
            // Fourth branch: contracts covering type, family and class together.
            sb.Append("inner join CRMContrattiProdotti CP on CP.CodTipologiaProdotto  = P.CodTipologiaProdotto and CP.CodFamiglia = P.CodFamiglia and CP.CodClasse = P.CodClasse ");
            sb.Append("inner join CRMContratti C on CP.IdDoc = C.IdDoc ");
            sb.Append("LEFT JOIN STDAnagIndirizzi I on i.IdAnagrafica = @IdAnagrafica AND TipoIndirizzo = 5 and P.IdIndirizzoUbicazione = I.IdIndirizzo ");
            sb.Append(sqlWhere);
            if (this.Entity.IdProdotto > 0)
            {
                sb.Append("AND P.IdProdotto =  @IdProdotto ");
            }


            sb.Append(") PR ");


            #endregion
            // The temp table is typed by TestaSelezioneProdotti and named "Teste"; adding it to
            // result.Data is how the query output reaches the caller.
            TempTable t = CreateTempTable<TestaSelezioneProdotti>("Teste", sb.ToString(), p);
            result.Data.Add(t);

            return result;
        }
        #endregion
        #region Metodi di Supporto
        /// <summary>
        /// Only the IdAnagrafica condition starts with WHERE and also excludes products whose
        /// Disattivo is set, with null counting as active; each later condition starts with AND and
        /// adds its parameter to parWhere. The trailing spaces are needed because the fragments are
        /// joined directly.
        /// </summary>
        private string ComponiSqlWhere(ref DataParameters parWhere)
        {

            StringBuilder sqlWhere = new StringBuilder();
            if (Entity.IdAnagrafica != 0)
            {
                parWhere.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                sqlWhere.Append("WHERE P.IdAnagrafica = @IdAnagrafica AND isnull(P.Disattivo,0) = 0 ");
            }
            if (Entity.IdDocContratto != 0)
            {
                // The contract id is compared as a number above but sent as a string parameter.
                parWhere.Add(new DataParameter("@IdDocContratto", DataType.String, Entity.IdDocContratto));
                sqlWhere.Append("AND CP.IdDoc =  @IdDocContratto ");
            }
            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                parWhere.Add(new DataParameter("@CodArt", DataType.String, this.Entity.Articolo));
                sqlWhere.Append("AND P.CodArt = @CodArt ");
            }
            if (!string.IsNullOrWhiteSpace(Entity.TipologiaProdotto))
            {
                parWhere.Add(new DataParameter("@CodTipologiaProdotto", DataType.String, this.Entity.TipologiaProdotto));
                sqlWhere.Append("AND P.CodTipologiaProdotto = @CodTipologiaProdotto ");
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                parWhere.Add(new DataParameter("@CodFamiglia", DataType.String, this.Entity.Famiglia));
                sqlWhere.Append("AND P.CodFamiglia = @CodFamiglia ");
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                parWhere.Add(new DataParameter("@CodClasse", DataType.String, this.Entity.Classe));
                sqlWhere.Append("AND P.CodClasse = @CodClasse ");
            }
            return sqlWhere.ToString();
        }

        /// <summary>
        /// Counts distinct (IdProdotto, IsSelected) groups among the rows whose IsSelected is not
        /// 0. No groups means nothing was selected. For "T" callers more than one group is refused;
        /// a product ticked on two contract rows forms one group, while two different products form
        /// two.
        /// </summary>
        private MessageList ControlloTesteSelezionate(string tmpTableName)
        {
            MessageList result = new MessageList();

            StringBuilder sb = new StringBuilder();
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sb.AppendFormat("SELECT IsSelected FROM {0}  WHERE IsSelected <> ", tmpTableName);
            // The zero is written into the SQL text as a literal rather than passed as a
            // parameter.
            sb.Append((short)0);
            sb.Append(" GROUP BY IdProdotto, IsSelected ");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString());
            if (dt.Rows.Count <= 0)
            {
                result.Add(new MessageItem("Non sono stati selezionati prodotti", -1));
            }
            else if (this.Entity.TipoCardChiamante == "T" && dt.Rows.Count > 1)
            {
                result.Add(new MessageItem("E' stato selezionato più di un prodotto (nei ticket è possibile inserire un solo prodotto)", -1));
            }
            return result;
        }

        /// <summary>
        /// Loads every column of the rows whose IsSelected equals 1 into TestaSelezioneProdotti
        /// objects; the query sets no ORDER BY, so row order is not fixed.
        /// </summary>
        private List<TestaSelezioneProdotti> LeggiProdottiSelezionati(string tmpTableName)
        {
            StringBuilder sb = new StringBuilder();
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            sb.Clear();
            sb.AppendFormat("SELECT * FROM {0}", tmpTableName);
            sb.Append(" WHERE IsSelected = ");
            sb.Append((short)1);
            return db.ExecuteRead<List<TestaSelezioneProdotti>>(sb.ToString());
        }
        #endregion
    }
}
