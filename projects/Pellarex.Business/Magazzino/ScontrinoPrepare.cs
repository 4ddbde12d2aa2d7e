/*
 * Maps a sale received as a ScontrinoTilby onto a ScontrinoEntity receipt document.
 * FillScontriniEntity stores the entity in the shared field mScontrinoEntity, fills the header,
 * then the rows, then calls CalcolaTotali, so every helper reads and writes that field and must
 * not run before it is set. The header step resolves operator, customer, causale, deposit,
 * exchange rate, up to two payments and header discounts, using SQL lookups keyed on IdTilby or
 * UtenteTilby columns. The row step turns sale and refund items into document rows with
 * department, VAT and discounts, while deposit and coupon items only add to the header's
 * AbbuonoVB. LeggiParametri and ImpostaDocumentoInNuovo load company and receipt parameters into
 * the same entity.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;
using System;
using System.Data;
using System.Linq;
using Enum = Pellarex.Enum;
using System.Text;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The constructor is protected, so only subclasses create instances, and every step is
    /// protected virtual so a subclass can replace a single lookup or mapping without rewriting the
    /// fill sequence.
    /// </summary>
    public class ScontrinoPrepare : DataLayerBase
    {
        /// <summary>
        /// Set only by FillScontriniEntity; every other method dereferences it, so calling any of
        /// them first ends in a null reference.
        /// </summary>
        protected ScontrinoEntity mScontrinoEntity;

        protected ScontrinoPrepare(String itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Header must precede rows: the header assigns AbbuonoVB with "=" from discount_fix
        /// changes, while rows add deposit and coupon amounts with "+=", so swapping the order
        /// would wipe those amounts. CalcolaTotali runs last so header and row values are both in
        /// place.
        /// </summary>
        public virtual void FillScontriniEntity(ScontrinoTilby scontrinoTilby, ScontrinoEntity scontrinoEntity)
        {
            mScontrinoEntity = scontrinoEntity;

            PrepareTestaScontrino(scontrinoTilby);

            PrepareRigheScontrino(scontrinoTilby);

            mScontrinoEntity.CalcolaTotali();
        }

        protected virtual void PrepareTestaScontrino(ScontrinoTilby scontrinoTilby)
        {
            mScontrinoEntity.IdTilby = scontrinoTilby.id;
            mScontrinoEntity.DataRegistrazione = scontrinoTilby.created_at;
            mScontrinoEntity.DataDocumento = scontrinoTilby.created_at;
            mScontrinoEntity.DescrizioneVenditaTilby = scontrinoTilby.name;
            mScontrinoEntity.CodiceLotteria = scontrinoTilby.lottery_code;
            // A null or zero sale_parent_id means no origin receipt. Otherwise the origin's date,
            // progressive number and register serial are copied from MAGScontriniTeste; if no row
            // matches, those fields keep their previous values.
            Int32 idScontrinoOrigine = scontrinoTilby.sale_parent_id ?? 0;
            if (idScontrinoOrigine != 0)
            {
                DataTable dtScontriniTeste = GetDtScontrinoOrigine(idScontrinoOrigine);
                if (dtScontriniTeste.Rows.Count > 0)
                {
                    mScontrinoEntity.DataScontrino = DataTableHelper.GetField<DateTime>(dtScontriniTeste.Rows[0], "DataRegistrazione");
                    mScontrinoEntity.ProgressivoScontrino = DataTableHelper.GetField<String>(dtScontriniTeste.Rows[0], "ProgressivoScontrinoTilby");
                    mScontrinoEntity.MatricolaRegistratore = DataTableHelper.GetField<String>(dtScontriniTeste.Rows[0], "MatricolaRegistratoreTilby");
                }
            }
            // GetOperatore returns an empty string when no worker matches, and then the login user
            // fields are left untouched.
            mScontrinoEntity.Operatore = GetOperatore(scontrinoTilby.seller_id, scontrinoTilby.seller_name);
            if (!String.IsNullOrWhiteSpace(mScontrinoEntity.Operatore))
            {
                PersonalePuntoVendita personalePuntoVendita = AlbeTorAnagrafica.GetPersonalePuntoVendita(AlbeTor, String.Empty, mScontrinoEntity.Operatore);
                mScontrinoEntity.UtenteInserimento = personalePuntoVendita.UtenteLogin;
                mScontrinoEntity.Utente = personalePuntoVendita.UtenteLogin;
            }
            // Without a sale_customer, IdAnagrafica keeps whatever the entity already held;
            // GetControparte returns 0 when the customer is unknown, which sends the flow to the
            // no-counterpart branch.
            if (scontrinoTilby.sale_customer != null)
            {
                mScontrinoEntity.IdAnagrafica = GetControparte(scontrinoTilby.sale_customer.customer_id);
            }
            if (mScontrinoEntity.IdAnagrafica != 0)
            {
                mScontrinoEntity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Cliente;
                ControparteMagazzinoResult controparteMagazzinoResult = AlbeTorCommon.GetControparteMagazzinoResult(AlbeTor, mScontrinoEntity.TipologiaControparte, mScontrinoEntity.IdAnagrafica);
                // The counterpart is always applied with false first. When the result is not
                // valid, no causale or deposit is set here, and TipologiaControparte stays
                // Cliente.
                mScontrinoEntity.SetControparte(controparteMagazzinoResult, false);
                if (controparteMagazzinoResult.IsValid)
                {
                    mScontrinoEntity.SetControparte(controparteMagazzinoResult, true);
                    mScontrinoEntity.CausaleMagazzino = mScontrinoEntity.Impostazioni.CodCausaleCliente;
                    ImpostaCausale(false);
                    // A non-blank deposit on the workstation's cash settings wins over the company
                    // default. Cassa is null when no cash row matched the workstation.
                    if (mScontrinoEntity.Impostazioni.Cassa != null && !String.IsNullOrWhiteSpace(mScontrinoEntity.Impostazioni.Cassa.DepositoCliente))
                        mScontrinoEntity.Deposito = mScontrinoEntity.Impostazioni.Cassa.DepositoCliente;
                    else
                        mScontrinoEntity.Deposito = mScontrinoEntity.Impostazioni.CodDepositoCliente;
                }
            }
            else
            {
                // Sale with no counterpart: the generic causale and deposit are used, with the
                // same precedence of cash settings over company default.
                mScontrinoEntity.CausaleMagazzino = mScontrinoEntity.Impostazioni.CodCausale;
                ImpostaCausale(false);
                if (mScontrinoEntity.Impostazioni.Cassa != null && !String.IsNullOrWhiteSpace(mScontrinoEntity.Impostazioni.Cassa.Deposito))
                    mScontrinoEntity.Deposito = mScontrinoEntity.Impostazioni.Cassa.Deposito;
                else
                    mScontrinoEntity.Deposito = mScontrinoEntity.Impostazioni.CodDeposito;
                mScontrinoEntity.TipologiaControparte = Enum.TipoAnagraficaOperativa.Nessuna;
            }
            mScontrinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));
            // Only the first two payments are mapped. For example, 30 in cash then 20 by card
            // gives Contante/30 and CartaDiCredito/20; a third payment is counted but ignored.
            Int32 iPagamento = 1;
            foreach (payment pagamenti in scontrinoTilby.payments)
            {
                if (iPagamento == 1)
                {
                    mScontrinoEntity.TipologiaPagamento = GetTipologiaPagamento(pagamenti.payment_method_type_id);
                    mScontrinoEntity.ImportoTipoPagamento = pagamenti.amount;
                    mScontrinoEntity.ImpostaCondizionePagamento();
                }
                if (iPagamento == 2)
                {
                    mScontrinoEntity.TipologiaPagamento2 = GetTipologiaPagamento(pagamenti.payment_method_type_id);
                    mScontrinoEntity.ImportoTipoPagamento2 = pagamenti.amount;
                    mScontrinoEntity.ImpostaCondizionePagamento2();
                }
                iPagamento += 1;
            }
            // Each sale document overwrites the previous values, so with several documents the
            // last one's sequential number and printer serial are kept.
            foreach (sale_document documenti in scontrinoTilby.sale_documents)
            {
                Int32 idSaleDocument = documenti.id;
                mScontrinoEntity.ProgressivoScontrinoTilby = documenti.sequential_number.ToString();
                mScontrinoEntity.MatricolaRegistratoreTilby = documenti.printer_serial;
            }
            // Only the first discount_perc value is used, while all discount_fix values are
            // summed: fixed discounts of 2 and 3.5 give AbbuonoVB 5.5.
            if (scontrinoTilby.price_changes.Where(a => a.type == "discount_perc").Count() > 0)
                mScontrinoEntity.PercentualeAbbuono = scontrinoTilby.price_changes.Where(a => a.type == "discount_perc").FirstOrDefault().value;
            if (scontrinoTilby.price_changes.Where(a => a.type == "discount_fix").Count() > 0)
                mScontrinoEntity.AbbuonoVB = scontrinoTilby.price_changes.Where(a => a.type == "discount_fix").Sum(a => a.value);
        }

        protected virtual void PrepareRigheScontrino(ScontrinoTilby scontrinoTilby)
        {
            RigaDocumentoScontrino rigaScontrino;
            // Creates an ArticoloMagazzinoDataLayer through the base class before any row is
            // resolved.
            CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            foreach (sale_item righeScontrino in scontrinoTilby.sale_items)
            {
                // Only "sale" and "refund" items become document rows; "Acconto" and "coupon"
                // items only change the header, and every other type is skipped.
                if (righeScontrino.type == "sale" || righeScontrino.type == "refund")
                {
                    // The row is created here but joins RigheDocumento only after its totals are
                    // computed at the end of this branch.
                    rigaScontrino = (RigaDocumentoScontrino)mScontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();
                    Int32 idSaleItem = righeScontrino.id;
                    // Items with an sku are resolved as articles through GetRigaScontrinoResult;
                    // items without one become note rows carrying just the item name.
                    if (!String.IsNullOrWhiteSpace(righeScontrino.sku))
                    {
                        rigaScontrino.Articolo = righeScontrino.sku;
                        RigaScontrinoResult result = AlbeTorCommon.GetRigaScontrinoResult(AlbeTor, rigaScontrino, mScontrinoEntity, false);
                        mScontrinoEntity.SetRigaDocumento(rigaScontrino, result);
                    }
                    else
                    {
                        rigaScontrino.TipoRiga = Enum.TipoRigaDocumento.Nota;
                        rigaScontrino.Descrizione = righeScontrino.name;
                    }
                    // Refunds store absolute values and are flagged Reso: quantity -2 at price
                    // -9.90 becomes Quantita 2, ValoreUnitario 9.90, Reso true.
                    if (righeScontrino.type == "refund")
                    {
                        rigaScontrino.Reso = true;
                        rigaScontrino.Quantita = Math.Abs(righeScontrino.quantity);
                        rigaScontrino.ValoreUnitario = Math.Abs(righeScontrino.price);
                    }
                    else
                    {
                        rigaScontrino.Quantita = righeScontrino.quantity;
                        rigaScontrino.ValoreUnitario = righeScontrino.price;
                    }
                    // The Tilby department id is translated to a local department code via
                    // MAGReparti, and the department supplies an initial VAT code.
                    rigaScontrino.Reparto = GetCodiceReparto(righeScontrino.department_id);
                    RepartoArticolo repartoArticolo = AlbeTorCommon.GetRepartoArticolo(AlbeTor, rigaScontrino.Reparto);
                    rigaScontrino.Iva = repartoArticolo.Iva;
                    Int32 iSconto = 1;
                    // Changes are applied in index order. The first four discount_perc values fill
                    // Sconto1 to Sconto4 in that order and later ones are ignored, while
                    // discount_fix values accumulate in ScontoAValore. Example: perc 10, fix 1,
                    // perc 5 gives Sconto1 10, Sconto2 5 and ScontoAValore raised by 1.
                    foreach (price_change scontiMaggiorazioni in righeScontrino.price_changes.OrderBy(a => a.index))
                    {
                        if (scontiMaggiorazioni.type == "discount_perc")
                        {
                            if (iSconto == 1)
                                rigaScontrino.Sconto1 = scontiMaggiorazioni.value;
                            if (iSconto == 2)
                                rigaScontrino.Sconto2 = scontiMaggiorazioni.value;
                            if (iSconto == 3)
                                rigaScontrino.Sconto3 = scontiMaggiorazioni.value;
                            if (iSconto == 4)
                                rigaScontrino.Sconto4 = scontiMaggiorazioni.value;
                            iSconto += 1;
                        }
                        if (scontiMaggiorazioni.type == "discount_fix")
                            rigaScontrino.ScontoAValore += scontiMaggiorazioni.value;
                    }

                    // The VAT code read directly from MAGReparti is the one the row keeps for its
                    // totals.
                    rigaScontrino.Iva = GetCodiceIva(righeScontrino.department_id);
                    // When the VAT code is not among the loaded rates, the full rate list is
                    // reloaded so LeggiAliquotaIva below can find it.
                    if (mScontrinoEntity.CastellettoIvaEDI.GetAliquoteIva.FirstOrDefault(a => a.Iva == rigaScontrino.Iva) == null)
                    {
                        mScontrinoEntity.CastellettoIvaEDI.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));
                    }
                    // Row totals use the row's VAT rate and the entity's ValoreUnitarioIvato flag,
                    // which tells whether unit prices include VAT.
                    mScontrinoEntity.CalcolaTotaliRiga(rigaScontrino, mScontrinoEntity.CastellettoIvaEDI.LeggiAliquotaIva(rigaScontrino.Iva), mScontrinoEntity.ValoreUnitarioIvato);
                    mScontrinoEntity.RigheDocumento.Add(rigaScontrino);
                }
                else if (righeScontrino.type == "Acconto" || righeScontrino.type == "coupon")
                {
                    // Deposit and coupon amounts reduce the receipt through the header rebate,
                    // taken as absolute values whatever their sign.
                    mScontrinoEntity.AbbuonoVB += Math.Abs(righeScontrino.price);
                }
            }
        }

        /// <summary>
        /// Returns the first CodReparto whose IdTilby matches the department id.
        /// </summary>
        protected virtual string GetCodiceReparto(Int32 idDepartment)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idDepartment));
            sbSql.Clear();
            sbSql.Append("SELECT TOP 1 CodReparto FROM MAGReparti WHERE IdTilby = @IdTilby ");
            return db.ExecuteScalar<String>(sbSql.ToString(), pars);
        }

        /// <summary>
        /// Same lookup as GetCodiceReparto on MAGReparti, but reading the VAT code.
        /// </summary>
        protected virtual string GetCodiceIva(Int32 idDepartment)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idDepartment));
            sbSql.Clear();
            sbSql.Append("SELECT TOP 1 CodIva FROM MAGReparti WHERE IdTilby = @IdTilby ");
            return db.ExecuteScalar<String>(sbSql.ToString(), pars);
        }

        /// <summary>
        /// Fixed mapping of payment method ids 1 to 6; any other id, including 0, yields Nessuno.
        /// </summary>
        protected virtual Enum.TipoPagamento GetTipologiaPagamento(Int32 idPayment)
        {
            switch (idPayment)
            {
                case 1:
                    return Enum.TipoPagamento.Contante;
                case 2:
                    return Enum.TipoPagamento.Assegno;
                case 3:
                    return Enum.TipoPagamento.CartaDiCredito;
                case 4:
                    return Enum.TipoPagamento.Bonifico;
                case 5:
                    return Enum.TipoPagamento.BuoniPasto;
                case 6:
                    return Enum.TipoPagamento.POS;
                default:
                    return Enum.TipoPagamento.Nessuno;
            }
        }

        /// <summary>
        /// Prepares a new document by reading parameters with defaults applied.
        /// </summary>
        protected virtual void ImpostaDocumentoInNuovo()
        {
            LeggiParametri(true);
        }

        /// <summary>
        /// Loads company, warehouse and receipt parameters into the entity; availability checking
        /// is always switched off.
        /// </summary>
        protected virtual void LeggiParametri(Boolean applicaDefault)
        {
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            mScontrinoEntity.ModificaQtaRigaQtaDettagli = parametriAzienda.ModificaQtaRigaQtaDettagli;

            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            mScontrinoEntity.Impostazioni.SetParametriMagazzino(parametriAziendaMagazzino);
            mScontrinoEntity.Impostazioni.SetParametriDisponibileDettagli(parametriAziendaMagazzino);
            mScontrinoEntity.SetCambioDocumento(AlbeTorCommon.GetCambio(AlbeTor));
            mScontrinoEntity.TipoControlloDisponibilita = Enum.TipoControlloDisponibilita.Nessuno;

            ParametriAzienda parametriAziendaCnt = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            mScontrinoEntity.Impostazioni.SetParametriScontoAValore(parametriAziendaCnt);
            ParametriScontrini parametriScontrini = AlbeTorCommon.GetParametriScontrini(AlbeTor);
            // Cash settings are chosen by the current client workstation; when none matches,
            // FirstOrDefault passes null.
            mScontrinoEntity.Impostazioni.SetImpostazioniCassa(parametriScontrini.RigheCassa.Where(a => a.Workstation == UserContext.Current.Client).FirstOrDefault());
            mScontrinoEntity.SetParametriScontrino(parametriScontrini, applicaDefault);
            // Reads the causale for the entity's current CausaleMagazzino and DataRegistrazione,
            // so those values should be set before this call.
            CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mScontrinoEntity.CausaleMagazzino, mScontrinoEntity.DataRegistrazione, false);
            mScontrinoEntity.SetCausaleMagazzinoTesta(causale, false);

            // Only with defaults are the numbering class and the VAT-inclusive price list flag
            // applied.
            if (applicaDefault)
            {
                mScontrinoEntity.ClasseScontrino = LeggiClasseNumerazione();
                mScontrinoEntity.ValoreUnitarioIvato = parametriScontrini.ListinoIvato;
            }
        }

        /// <summary>
        /// Returns the numbering class for the registration year, or an empty string when that year
        /// has no row.
        /// </summary>
        protected virtual string LeggiClasseNumerazione()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataParameter pAnno = new DataParameter("@Anno", DataType.Int, mScontrinoEntity.DataRegistrazione.Year);
            sbSql.Append("SELECT CodClasse FROM MAGScontriniNumerazioni WHERE Anno = @Anno ");
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sbSql.ToString(), pAnno);
            if (dt.Rows.Count > 0)
                return DataTableHelper.GetField<String>(dt.Rows[0], "CodClasse");
            else
                return String.Empty;
        }

        /// <summary>
        /// Reloads the causale from the current CausaleMagazzino and DataRegistrazione; the header
        /// step calls it after changing the causale code.
        /// </summary>
        protected virtual void ImpostaCausale(Boolean applicaDefault)
        {
            CausaleMagazzinoResult causaleMagazzinoResult = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, mScontrinoEntity.CausaleMagazzino, mScontrinoEntity.DataRegistrazione, false);
            mScontrinoEntity.SetCausaleMagazzinoTesta(causaleMagazzinoResult, applicaDefault);
        }

        /// <summary>
        /// Matches on UtenteTilby only and returns the first CodOperaio, or an empty string when no
        /// worker matches.
        /// </summary>
        protected virtual String GetOperatore(Int32 idTilby, String utenteTilby)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idTilby));
            pars.Add(new DataParameter("UtenteTilby", DataType.String, utenteTilby));
            String codOperaio = String.Empty;
            sbSql.Clear();
            sbSql.Append("SELECT TOP 1 CodOperaio FROM PRDOperai ");
            sbSql.Append("WHERE UtenteTilby = @UtenteTilby ");
            db.ExecuteRead(dt, sbSql.ToString(), pars);
            if (dt.Rows.Count != 0)
            {
                codOperaio = DataTableHelper.GetField<String>(dt.Rows[0], "CodOperaio");
            }
            return codOperaio;
        }

        /// <summary>
        /// Returns the first customer IdAnagrafica linked to the Tilby id, or 0 when none is found.
        /// </summary>
        protected virtual Int32 GetControparte(Int32 idTilby)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, idTilby));
            Int32 idAnagrafica = 0;
            sbSql.Clear();
            sbSql.Append("SELECT TOP 1 IdAnagrafica FROM STDAnagraficaClienti ");
            sbSql.Append("WHERE IdTilby = @IdTilby ");
            db.ExecuteRead(dt, sbSql.ToString(), pars);
            if (dt.Rows.Count != 0)
            {
                idAnagrafica = DataTableHelper.GetField<Int32>(dt.Rows[0], "IdAnagrafica");
            }
            return idAnagrafica;
        }

        /// <summary>
        /// Returns a table with at most one MAGScontriniTeste row, possibly empty; the caller
        /// checks the row count before reading it.
        /// </summary>
        protected virtual DataTable GetDtScontrinoOrigine(Int32 sale_parent_id)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdTilby", DataType.Int, sale_parent_id));
            sbSql.Clear();
            sbSql.Append("SELECT TOP 1 * FROM MAGScontriniTeste ");
            sbSql.Append("WHERE IdTilby = @IdTilby ");
            db.ExecuteRead(dt, sbSql.ToString(), pars);
            return dt;
        }
    }
}
