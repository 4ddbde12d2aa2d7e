/*
 * Drives a point-of-sale receipt screen: Read builds the screen state (categories, articles,
 * operators, register settings) and an empty receipt, and Action then sends each user command to a
 * private handler. The receipt travels as a data-contract string in Entity.ScontrinoEntityString.
 * Every handler deserializes it, changes it through ScontrinoEntity methods, recalculates totals
 * and returns it re-serialized in ResultEntity.Data, together with the display rows kept in
 * Entity.RigheScontrino. Read must therefore run before any action, because it creates the first
 * serialized receipt. SalvaScontrino hands the receipt to a ScontrinoEngine to check and save it,
 * and small SQL helpers read categories, articles, operators and variant barcodes.
 */
namespace Pellarex.Magazzino
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Enum;

    /// <summary>
    /// Engine behind the point-of-sale window. It keeps no fields of its own: all state lives in
    /// the base entity, exposed through Entity, and in the serialized receipt string that entity
    /// carries between calls.
    /// </summary>
    public class PuntoVenditaEngine : CodeWindowEngineBase
    {
        #region "constructors"

        /// <summary>
        /// Protected, so instances come only from subclasses or from the framework's factory, which
        /// passes the item name straight to CodeWindowEngineBase.
        /// </summary>
        protected PuntoVenditaEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        /// <summary>
        /// Typed view of the base class's mEntity. The as-cast yields null when the entity is not a
        /// PuntoVenditaEntity, and every handler below reads and writes through this property
        /// without checking for that.
        /// </summary>
        public PuntoVenditaEntity Entity
        {
            get { return mEntity as PuntoVenditaEntity; }
        }

        /// <summary>
        /// Loads the screen in a fixed order: base data, catalogue, operators, a fresh empty
        /// receipt, register settings for this workstation, and finally the extension check. It
        /// returns the same Entity object it filled.
        /// </summary>
        protected override AbstractCodeWindowEntity Read(GenericParamEntity param)
        {
            // Runs first so that mEntity is populated before the Entity property is used on the
            // lines below.
            base.Read(param);

            // The categories list mixes merchandise and service categories (see
            // LeggiCategorieMerceologiche), and the first one decides which articles are shown on
            // opening.
            Entity.Categorie = this.LeggiCategorieMerceologiche();
            // Company parameters are read before LeggiArticoli is called, because that query adds
            // its validity-date filter only when AbilitaGestioneDateValidita is already set.
            var parametriAziendaEDIResult = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.AbilitaGestioneDateValidita = parametriAziendaEDIResult.AbilitaGestioneDateValidita;
            // Articles are preloaded only when there is at least one category with a non-blank
            // code; otherwise RigheArticoli keeps whatever the entity already held.
            if (Entity.Categorie != null && Entity.Categorie.Count > 0 && !string.IsNullOrWhiteSpace(Entity.Categorie[0].Categoria))
            {
                Entity.RigheArticoli = this.LeggiArticoli(Entity.Categorie[0].Categoria, Entity.Categorie[0].IsArticolo);
            }

            // LeggiOperatori always puts "Cassa Chiusa" first, so the count check below always
            // passes and the default operator is always that entry.
            Entity.Operatori = this.LeggiOperatori();
            if (Entity.Operatori != null && Entity.Operatori.Count > 0)
            {
                Entity.Operatore = Entity.Operatori[0];
            }

            // A fresh read from a new ScontrinoEngine yields the empty receipt that all later
            // actions deserialize and extend.
            var engine = this.CreateEngine<ScontrinoEngine>("Scontrini");
            var scontrino = engine.ExecuteRead<ScontrinoEntity>();
            scontrino.Operatore = Entity.Operatore;
            // The receipt is kept only in serialized form; the client sends this string back with
            // every action, and each handler starts by deserializing it.
            Entity.ScontrinoEntityString = SerializeHelper.DataContractSerialize(scontrino);
            // Balance and change start at zero, formatted with the base-currency format of the
            // current user context.
            Entity.SaldoScontrino = (0m).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
            Entity.Resto = (0m).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
            Entity.NumeroArticoli = "0";
            // The second payment type starts as none; only SalvaScontrino copies the chosen
            // payment types into the receipt.
            Entity.TipoPagamento2 = TipoPagamento.Nessuno;

            var parametriScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(AlbeTor);
            Entity.VisualizzaCategorieInPuntoVendita = parametriScontrini.VisualizzaCategorieInPuntoVendita;
            Entity.ConsentiMultilineaInCassaTouch = parametriScontrini.ConsentiMultilineaInCassaTouch;
            // Picks the register row whose Workstation equals the current client. When none
            // matches, Cassa stays null and the register cash-account ids below keep their
            // previous values.
            Entity.Cassa = parametriScontrini.RigheCassa.Where(a => a.Workstation == UserContext.Current.Client).FirstOrDefault();
            if (Entity.Cassa != null)
            {
                Entity.IdCassaAssegnoRegistratore = Entity.Cassa.IdCassaAssegnoRegistratore;
                Entity.IdCassaBuonoPastoRegistratore = Entity.Cassa.IdCassaBuonoPastoRegistratore;
                Entity.IdCassaCartaCreditoRegistratore = Entity.Cassa.IdCassaCartaCreditoRegistratore;
                Entity.IdCassaContantiRegistratore = Entity.Cassa.IdCassaContantiRegistratore;
                Entity.IdCassaPOSRegistratore = Entity.Cassa.IdCassaPOSRegistratore;
                Entity.IdCassaFattureRegistratore = Entity.Cassa.IdCassaFattureRegistratore;
                // Unlike the ids above, the not-collected account comes from the general receipt
                // parameters, yet it is copied only when a register matched this workstation.
                Entity.IdCassaNonRiscossoRegistratore = parametriScontrini.IdCassaNonRiscossoDefault;
            }

            // When the product-reading extension assembly is present, multi-line entry is forced
            // on, overriding the ConsentiMultilineaInCassaTouch value read just above;
            // AggiungiRigaScontrino loads the same assembly and may add several rows for one code.
            string path = Path.Combine(ServerSettings.ExtensionsPath, "Bin", "LetturaProdottiCassaExt.DLL");
            if (File.Exists(path))
            {
                Entity.ConsentiMultilineaInCassaTouch = true;
            }

            return Entity;
        }

        /// <summary>
        /// Maps each action name to its handler. Only CambiaCategoria is answered inline, by
        /// reloading the articles of the selected category; every handler returns a ResultEntity
        /// whose Data entries the client applies to its own state.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var resultEntity = new ResultEntity();

            switch (actionName)
            {
                case "CambiaCategoria":
                    resultEntity.Data.Add("RigheArticoli", this.LeggiArticoli(Entity.CategoriaSelezionata, Entity.IsArticoloCategoriaSelezionata));
                    return resultEntity;
                case "AggiungiRigaScontrino":
                    return this.AggiungiRigaScontrino();
                case "SalvaScontrino":
                    return this.SalvaScontrino();
                case "VerificaPrezzo":
                    return this.VerificaPrezzo();
                case "ImpostaCliente":
                    return this.ImpostaCliente();
                case "AnnullaScontrino":
                    return this.AnnullaScontrino();
                case "ModificaRiga":
                    return this.ModificaRiga();
                case "ScontrinoStampato":
                    return this.ScontrinoStampato();
                case "Abbuono":
                    return this.Abbuono();
                case "AggiungiRigaNota":
                    return this.AggiungiRigaNota();
                case "ImpostaDettagli":
                    return this.ImpostaDettagli();
                case "ModificaUnitaMisura":
                    return this.ModificaUnitaMisura();
                // An unknown action name gets an empty result, so nothing on the client changes.
                default:
                    return resultEntity;
            }
        }

        /// <summary>
        /// Adds no checks of its own; validation of the receipt happens in
        /// ScontrinoEngine.ExecuteCheckEntity during SalvaScontrino.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
        }

        /// <summary>
        /// Applies a discount to the whole receipt, either as an amount or as a percentage, and
        /// recomputes the totals.
        /// </summary>
        private ResultEntity Abbuono()
        {
            var resultEntity = new ResultEntity();

            // The as-cast gives null if the string does not hold a ScontrinoEntity; the handlers
            // do not test for this.
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;

            // Acts only when at least one value is non-zero. With both at zero the result is empty
            // and the client keeps its current receipt, so this action never clears an existing
            // abbuono back to zero.
            if (Entity.Abbuono != 0 || Entity.PercentualeAbbuono != 0)
            {
                scontrinoEntity.PercentualeAbbuono = Entity.PercentualeAbbuono;
                scontrinoEntity.AbbuonoVB = Entity.Abbuono;
                scontrinoEntity.CalcolaTotali();
                // The row list is returned unchanged, since a whole-receipt discount does not
                // alter the individual display rows; only the totals and the abbuono fields
                // change.
                resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
                resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
                resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
                resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
                resultEntity.Data.Add("PercentualeAbbuono", scontrinoEntity.PercentualeAbbuono);
                resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            }

            return resultEntity;
        }

        /// <summary>
        /// Applies edits made on one display row (price, discounts and, for note rows, the text) to
        /// the matching receipt row, recomputes that row and the receipt totals, and then refreshes
        /// the display row from the recomputed values.
        /// </summary>
        private ResultEntity ModificaRiga()
        {
            var resultEntity = new ResultEntity();

            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            // With no modified row sent, or no receipt row with its IdRiga, the result is empty
            // and nothing changes.
            if (Entity.RigaScontrinoModificata != null)
            {
                // Rows are matched by IdRiga, which is the key shared between receipt rows and
                // display rows.
                var riga = scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.IdRiga == Entity.RigaScontrinoModificata.IdRiga).FirstOrDefault();
                if (riga != null)
                {
                    riga.ValoreUnitario = Entity.RigaScontrinoModificata.ValoreUnitario;
                    riga.Sconto1 = Entity.RigaScontrinoModificata.Sconto1;
                    riga.Sconto2 = Entity.RigaScontrinoModificata.Sconto2;
                    riga.Sconto3 = Entity.RigaScontrinoModificata.Sconto3;
                    riga.Sconto4 = Entity.RigaScontrinoModificata.Sconto4;
                    riga.ImportoSconto = Entity.RigaScontrinoModificata.ImportoSconto;
                    riga.ScontoAValore = Entity.RigaScontrinoModificata.ScontoAValore;

                    // The description is copied only for note rows; article rows keep the
                    // description that came from the catalogue.
                    if (Entity.RigaScontrinoModificata.TipoRiga == TipoRigaDocumento.Nota)
                    {
                        riga.Descrizione = Entity.RigaScontrinoModificata.Descrizione;
                    }

                    // The row is recalculated with its own VAT rate before CalcolaTotali runs, so
                    // the receipt totals are built from the updated row total.
                    var aliquotaIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);
                    scontrinoEntity.CalcolaTotaliRiga(riga, aliquotaIva, scontrinoEntity.ValoreUnitarioIvato);

                    // Recomputes the receipt totals after the single row changed; TotaleDaPagareVB
                    // returned below comes from this step.
                    scontrinoEntity.CalcolaTotali();

                    // The display row is refreshed in place. If the client list lacks this IdRiga,
                    // the receipt still changes but the list goes back unchanged.
                    var rigaScontrino = Entity.RigheScontrino.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    if (rigaScontrino != null)
                    {
                        // Sign applied to the shown final price: +1 normally, -1 for return or
                        // cancellation rows (set a few lines below).
                        int segno = 1;
                        rigaScontrino.IdRiga = riga.IdRiga;
                        rigaScontrino.TipoRiga = riga.TipoRiga;
                        rigaScontrino.Codice = riga.Articolo;
                        rigaScontrino.Descrizione = riga.Descrizione;
                        rigaScontrino.Quantita = riga.Quantita;
                        rigaScontrino.QuantitaBase = riga.QuantitaBase;
                        rigaScontrino.FattoreConversione = riga.FattoreConversione;
                        rigaScontrino.UnitaMisura = riga.UnitaMisura;

                        // Display rows always show prices with VAT. When the receipt stores prices
                        // without VAT, the tax on the unit value is added here, as
                        // CreaRigaScontrinoPV does.
                        if (scontrinoEntity.ValoreUnitarioIvato)
                        {
                            rigaScontrino.ValoreUnitario = riga.ValoreUnitario;
                        }
                        else
                        {
                            decimal importoIvad = 0;
                            var perIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                            // With NonArrotondareImponibile the tax is taken exactly, for example
                            // 10.00 / 100 * 22 = 2.20, so 12.20 is shown; otherwise the base
                            // currency's CalcolaImposta works out the tax.
                            if (scontrinoEntity.ParametriScontriniEDI.NonArrotondareImponibile)
                            {
                                importoIvad = (riga.ValoreUnitario / 100.00m) * perIva;
                            }
                            else
                            {
                                importoIvad = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ValoreUnitario, perIva);
                            }

                            rigaScontrino.ValoreUnitario = riga.ValoreUnitario + importoIvad;
                        }

                        rigaScontrino.Sconto1 = riga.Sconto1;
                        rigaScontrino.Sconto2 = riga.Sconto2;
                        rigaScontrino.Sconto3 = riga.Sconto3;
                        rigaScontrino.Sconto4 = riga.Sconto4;
                        rigaScontrino.ScontoAValore = riga.ScontoAValore;

                        // The discount amount is turned into a VAT-inclusive figure in the same
                        // way as the unit price, so both columns are shown on the same basis.
                        if (scontrinoEntity.ValoreUnitarioIvato)
                        {
                            rigaScontrino.ImportoSconto = riga.ImportoSconto;
                        }
                        else
                        {
                            decimal importoIvas = 0;
                            var perIvas = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                            if (scontrinoEntity.ParametriScontriniEDI.NonArrotondareImponibile)
                            {
                                importoIvas = (riga.ImportoSconto / 100.00m) * perIvas;
                            }
                            else
                            {
                                importoIvas = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ImportoSconto, perIvas);
                            }

                            rigaScontrino.ImportoSconto = riga.ImportoSconto + importoIvas;
                        }

                        // Return and cancellation rows show a negative price: a row total of 5.00
                        // appears as -5.00.
                        if (riga.Reso || riga.Storno)
                            segno = -1;

                        rigaScontrino.PrezzoFinale = (riga.Totale * segno);
                        // Note rows get a numeric PrezzoFinale but no formatted price, so no
                        // amount is shown for them.
                        if (rigaScontrino.TipoRiga != TipoRigaDocumento.Nota)
                        {
                            rigaScontrino.PrezzoFinaleFormattato = (riga.Totale * segno).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
                        }
                    }

                    // Totals and counters are returned together with the receipt so the client can
                    // refresh its summary fields in one step; the change is reset to zero because
                    // the balance has changed.
                    resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                    resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
                    resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
                    resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                    resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                    resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
                    resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
                    resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                }
            }

            return resultEntity;
        }

        /// <summary>
        /// Changes the unit of measure of one receipt row, recomputes the base quantity with the
        /// new conversion factor and, when needed, reloads price and discounts for that row.
        /// </summary>
        private ResultEntity ModificaUnitaMisura()
        {
            var resultEntity = new ResultEntity();

            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            var riga = scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.IdRiga == Entity.IdRigaUnitaMisura).FirstOrDefault();
            if (riga != null)
            {
                riga.UnitaMisura = Entity.UnitaMisuraModificata;
                // Existing movement details are removed first, because their quantities were
                // worked out with the previous unit and conversion factor.
                scontrinoEntity.CancellaDettagliMovimentazione(riga);

                // The factor is looked up for the pair of article and new unit; the old factor is
                // compared below to decide whether prices must be reloaded.
                var fattoreConversione = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, riga.Articolo, riga.UnitaMisura);
                bool fattoreConversioneCambia = riga.FattoreConversione != fattoreConversione.FattoreConversione;
                riga.FattoreConversione = fattoreConversione.FattoreConversione;
                // Base quantity is quantity times factor, rounded by
                // ProdottiBase.ArrotondaQuantita: 2 units at a factor of 6 give 12.
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * fattoreConversione.FattoreConversione);

                // Price and discounts are read again when the factor changed or the row comes from
                // a price list (IdListino other than zero); otherwise the row keeps its price and
                // the totals are not recalculated.
                if (fattoreConversioneCambia || riga.IdListino != 0)
                {
                    var prezziScontiProdottoRigaDocumento = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumentoScontrino(AlbeTor, scontrinoEntity, riga);
                    scontrinoEntity.SetPrezziArticolo(riga, prezziScontiProdottoRigaDocumento);
                    var aliquotaIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);
                    scontrinoEntity.CalcolaTotaliRiga(riga, aliquotaIva, scontrinoEntity.ValoreUnitarioIvato);
                    scontrinoEntity.CalcolaTotali();
                }

                // Tells the client whether lot, serial or variant details must now be entered by
                // hand: true when the row uses details or variants and neither lots nor serials
                // are unloaded automatically.
                bool gestitoDettagliManuali = (riga.GestitoDettagli || riga.GestitoVarianti) && (!riga.LottiScaricoAutomatico && !riga.MatricoleScaricoAutomatico);
                resultEntity.Data.Add("GestitoDettagliManuali", gestitoDettagliManuali);
                resultEntity.Data.Add("IdRigaDettagli", riga.IdRiga);

                // The display row is refreshed in the same way as in ModificaRiga, except that
                // here the tax on price and discount always comes from CalcolaImposta, with no
                // NonArrotondareImponibile branch.
                var rigaScontrino = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.IdRigaUnitaMisura).FirstOrDefault();
                if (rigaScontrino != null)
                {
                    int segno = 1;
                    rigaScontrino.IdRiga = riga.IdRiga;
                    rigaScontrino.TipoRiga = riga.TipoRiga;
                    rigaScontrino.Codice = riga.Articolo;
                    rigaScontrino.Descrizione = riga.Descrizione;
                    rigaScontrino.Quantita = riga.Quantita;
                    rigaScontrino.QuantitaBase = riga.QuantitaBase;
                    rigaScontrino.UnitaMisura = riga.UnitaMisura;
                    rigaScontrino.FattoreConversione = riga.FattoreConversione;

                    // Prices are shown with VAT; see the matching step in CreaRigaScontrinoPV.
                    if (scontrinoEntity.ValoreUnitarioIvato)
                    {
                        rigaScontrino.ValoreUnitario = riga.ValoreUnitario;
                    }
                    else
                    {
                        decimal importoIvad = 0;
                        var perIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                        importoIvad = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ValoreUnitario, perIva);
                        rigaScontrino.ValoreUnitario = riga.ValoreUnitario + importoIvad;
                    }

                    rigaScontrino.Sconto1 = riga.Sconto1;
                    rigaScontrino.Sconto2 = riga.Sconto2;
                    rigaScontrino.Sconto3 = riga.Sconto3;
                    rigaScontrino.Sconto4 = riga.Sconto4;
                    rigaScontrino.ScontoAValore = riga.ScontoAValore;

                    if (scontrinoEntity.ValoreUnitarioIvato)
                    {
                        rigaScontrino.ImportoSconto = riga.ImportoSconto;
                    }
                    else
                    {
                        decimal importoIvas = 0;
                        var perIvas = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                        importoIvas = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ImportoSconto, perIvas);
                        rigaScontrino.ImportoSconto = riga.ImportoSconto + importoIvas;
                    }

                    if (riga.Reso || riga.Storno)
                        segno = -1;

                    rigaScontrino.PrezzoFinale = (riga.Totale * segno);
                    if (rigaScontrino.TipoRiga != TipoRigaDocumento.Nota)
                    {
                        rigaScontrino.PrezzoFinaleFormattato = ((riga.Totale * segno)).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
                    }
                }

                // Returned only when the receipt row was found; for an unknown IdRigaUnitaMisura
                // the result is empty.
                resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
                resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
                resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
                resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
                resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            }

            return resultEntity;
        }

        /// <summary>
        /// Stores the lot, serial number or variants chosen for one row, both in the receipt's
        /// movement details and in the matching display row.
        /// </summary>
        private ResultEntity ImpostaDettagli()
        {
            var resultEntity = new ResultEntity();

            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            RigaDocumentoScontrino riga = scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.IdRiga == Entity.IdRigaDettagli).FirstOrDefault();

            if (riga != null)
            {
                // Each row is given at most one detail entry here. When none exists, one is
                // created with detail numbers 1 and the row's whole quantity, conversion factor
                // and base quantity.
                var dettaglio = scontrinoEntity.DettagliMovimentazione.Where(a => a.IdRiga == Entity.IdRigaDettagli).FirstOrDefault();
                if (dettaglio == null)
                {
                    dettaglio = new RigaDettaglioMovimentazioneBase();
                    dettaglio.IdRiga = Entity.IdRigaDettagli;
                    dettaglio.NrDettaglio = 1;
                    dettaglio.NrDettaglioMovimentazione = 1;
                    dettaglio.QtaDettaglio = riga.Quantita;
                    dettaglio.FattoreConversione = riga.FattoreConversione;
                    dettaglio.QtaDettaglioBase = riga.QuantitaBase;
                    scontrinoEntity.DettagliMovimentazione.Add(dettaglio);
                }

                // Each group of values is copied only when the row's article handles that kind of
                // detail, so values sent for other kinds are ignored.
                if (riga.GestitoLotti)
                {
                    dettaglio.IdLotto = Entity.RigaScontrinoDettagli.IdLotto;
                    dettaglio.Lotto = Entity.RigaScontrinoDettagli.Lotto;
                }

                if (riga.GestitoMatricole)
                {
                    dettaglio.IdMatricola = Entity.RigaScontrinoDettagli.IdMatricola;
                    dettaglio.Matricola = Entity.RigaScontrinoDettagli.Matricola;
                }

                if (riga.GestitoVarianti)
                {
                    dettaglio.IdVariante1 = Entity.RigaScontrinoDettagli.IdVariante1;
                    dettaglio.Variante1 = Entity.RigaScontrinoDettagli.Variante1;
                    dettaglio.IdVariante2 = Entity.RigaScontrinoDettagli.IdVariante2;
                    dettaglio.Variante2 = Entity.RigaScontrinoDettagli.Variante2;
                    dettaglio.IdVariante3 = Entity.RigaScontrinoDettagli.IdVariante3;
                    dettaglio.Variante3 = Entity.RigaScontrinoDettagli.Variante3;
                    dettaglio.IdVariante4 = Entity.RigaScontrinoDettagli.IdVariante4;
                    dettaglio.Variante4 = Entity.RigaScontrinoDettagli.Variante4;
                    dettaglio.IdVariante5 = Entity.RigaScontrinoDettagli.IdVariante5;
                    dettaglio.Variante5 = Entity.RigaScontrinoDettagli.Variante5;
                }

                // The display row gets the same values, so the list shows the chosen lot, serial
                // and variants without being rebuilt.
                var rigaScontrino = Entity.RigheScontrino.Where(a => a.IdRiga == Entity.IdRigaDettagli).FirstOrDefault();
                if (rigaScontrino != null)
                {
                    if (riga.GestitoLotti)
                    {
                        rigaScontrino.IdLotto = Entity.RigaScontrinoDettagli.IdLotto;
                        rigaScontrino.Lotto = Entity.RigaScontrinoDettagli.Lotto;
                    }

                    if (riga.GestitoMatricole)
                    {
                        rigaScontrino.IdMatricola = Entity.RigaScontrinoDettagli.IdMatricola;
                        rigaScontrino.Matricola = Entity.RigaScontrinoDettagli.Matricola;
                    }

                    if (riga.GestitoVarianti)
                    {
                        rigaScontrino.IdVariante1 = Entity.RigaScontrinoDettagli.IdVariante1;
                        rigaScontrino.Variante1 = Entity.RigaScontrinoDettagli.Variante1;
                        rigaScontrino.IdVariante2 = Entity.RigaScontrinoDettagli.IdVariante2;
                        rigaScontrino.Variante2 = Entity.RigaScontrinoDettagli.Variante2;
                        rigaScontrino.IdVariante3 = Entity.RigaScontrinoDettagli.IdVariante3;
                        rigaScontrino.Variante3 = Entity.RigaScontrinoDettagli.Variante3;
                        rigaScontrino.IdVariante4 = Entity.RigaScontrinoDettagli.IdVariante4;
                        rigaScontrino.Variante4 = Entity.RigaScontrinoDettagli.Variante4;
                        rigaScontrino.IdVariante5 = Entity.RigaScontrinoDettagli.IdVariante5;
                        rigaScontrino.Variante5 = Entity.RigaScontrinoDettagli.Variante5;
                    }
                }

                // Totals are returned but not recalculated, since details do not change amounts.
                resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
                resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
                resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
                resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
                resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            }

            return resultEntity;
        }

        /// <summary>
        /// Assigns a customer to the receipt and, with it, the customer's stock causal and
        /// warehouse taken from the receipt settings.
        /// </summary>
        private ResultEntity ImpostaCliente()
        {
            var resultEntity = new ResultEntity();

            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;

            // The counterpart type is fixed to customer before the lookup, which uses this type
            // together with Entity.IdAnagrafica.
            scontrinoEntity.TipologiaControparte = TipoAnagraficaOperativa.Cliente;

            var controparteMagazzinoResult = AlbeTorCommon.GetControparteMagazzinoResult(this.AlbeTor, scontrinoEntity.TipologiaControparte, Entity.IdAnagrafica);
            // When the lookup is not valid the result is empty, and the receipt keeps its previous
            // counterpart.
            if (controparteMagazzinoResult.IsValid)
            {
                var messageList = new MessageList();
                // A blocking message rejects the customer; warnings do not.
                if (this.CheckControparte(controparteMagazzinoResult, ref messageList))
                {
                    scontrinoEntity.IdAnagrafica = Entity.IdAnagrafica;
                    scontrinoEntity.SetControparte(controparteMagazzinoResult, true);
                    scontrinoEntity.CausaleMagazzino = scontrinoEntity.Impostazioni.CodCausaleCliente;
                    var causaleMagazzinoResult = AlbeTorCommon.GetCausaleMagazzinoResult(this.AlbeTor, scontrinoEntity.CausaleMagazzino, scontrinoEntity.DataRegistrazione, false);
                    scontrinoEntity.SetCausaleMagazzinoTesta(causaleMagazzinoResult, false);

                    // The register's own customer warehouse, when set, takes precedence over the
                    // general default in the receipt settings.
                    if (scontrinoEntity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(scontrinoEntity.Impostazioni.Cassa.DepositoCliente))
                    {
                        scontrinoEntity.Deposito = scontrinoEntity.Impostazioni.Cassa.DepositoCliente;
                    }
                    else
                    {
                        scontrinoEntity.Deposito = scontrinoEntity.Impostazioni.CodDepositoCliente;
                    }

                    resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                }
                else
                {
                    // On a blocked customer the client is told to clear its selection (id 0 and
                    // empty name) and is shown the blocking message.
                    resultEntity.Data.Add("IdAnagrafica", 0);
                    resultEntity.Data.Add("RagioneSociale", string.Empty);
                    resultEntity.MessageList.AddRange(messageList);
                }
            }

            return resultEntity;
        }

        /// <summary>
        /// Returns false and adds the message as an error only when the counterpart carries a
        /// blocking message of type Error; any other message type, or none, returns true.
        /// </summary>
        private bool CheckControparte(ControparteMagazzinoResult controparteResult, ref MessageList messageList)
        {
            // The message is copied as text with code -1, so the client sees the same wording as
            // the counterpart lookup.
            if (controparteResult.MessaggioBlocco != null && controparteResult.MessaggioBlocco.Type == MessageType.Error)
            {
                messageList.Add(new MessageItem(controparteResult.MessaggioBlocco.ToString(), -1, MessageType.Error));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks a saved receipt as printed in the MAGScontriniTeste table, keyed by
        /// Entity.IdDocScontrino, and tells the client to forget that id.
        /// </summary>
        private ResultEntity ScontrinoStampato()
        {
            var resultEntity = new ResultEntity();
            var sb = new StringBuilder();

            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            // The document id is bound as a parameter, not inserted into the SQL text.
            parameters.Add(new DataParameter("@IdDocScontrino", DataType.Int, Entity.IdDocScontrino));
            sb.Append("UPDATE MAGScontriniTeste SET Stampato = 1 ");
            sb.Append("WHERE IDDoc = @IdDocScontrino ");

            db.ExecuteCommand(sb.ToString(), parameters);
            // Returning 0 clears the client's pending id, so the same receipt is not marked a
            // second time.
            resultEntity.Data.Add("IdDocScontrino", 0);
            return resultEntity;
        }

        /// <summary>
        /// Drops the receipt in progress and starts over with an empty one; nothing is written to
        /// the database.
        /// </summary>
        private ResultEntity AnnullaScontrino()
        {
            var resultEntity = new ResultEntity();
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            var engine = this.CreateEngine<ScontrinoEngine>("Scontrini");
            // The replacement comes from a fresh ScontrinoEngine read, so rows, customer and
            // abbuono return to the values of a new receipt.
            scontrinoEntity = engine.ExecuteRead<ScontrinoEntity>();
            resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
            // Display rows, totals, customer and article count are reset explicitly, since the
            // client keeps these outside the serialized receipt.
            resultEntity.Data.Add("RigheScontrino", new List<RigaScontrinoPV>());
            resultEntity.Data.Add("TotaleDaPagare", 0m);
            resultEntity.Data.Add("SaldoScontrino", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("IdAnagrafica", 0);
            resultEntity.Data.Add("RagioneSociale", string.Empty);
            resultEntity.Data.Add("NumeroArticoli", "0");
            resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
            resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            return resultEntity;
        }

        /// <summary>
        /// Completes the receipt with register, fiscal and payment data, checks it through
        /// ScontrinoEngine and, when it is valid, saves it and returns a new empty receipt together
        /// with the figures of the saved one.
        /// </summary>
        private ResultEntity SalvaScontrino()
        {
            var resultEntity = new ResultEntity();
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            var engine = this.CreateEngine<ScontrinoEngine>("Scontrini");
            // The fields set below are set on the same object that was passed to the engine, and
            // ExecuteCheckEntity runs only after all of them are assigned.
            engine.SetBusinessEntity(scontrinoEntity);

            // The workstation comes from the register matched in Read, or else from the current
            // client name.
            if (Entity.Cassa != null)
            {
                scontrinoEntity.Workstation = Entity.Cassa.Workstation;
            }
            else
            {
                scontrinoEntity.Workstation = UserContext.Current.Client;
            }

            scontrinoEntity.MatricolaRegistratore = Entity.MatricolaRegistratore;

            // The progressive number is stored in the form NNNN-NNNN. When the fifth character is
            // not a dash, one is inserted after the first four characters: "00120034" becomes
            // "0012-0034". Only the first eight characters are used in that case.
            if (!string.IsNullOrWhiteSpace(Entity.ProgressivoScontrino))
            {
                if (Entity.ProgressivoScontrino.Substring(4, 1) == "-")
                {
                    scontrinoEntity.ProgressivoScontrino = Entity.ProgressivoScontrino;
                }
                else
                {
                    scontrinoEntity.ProgressivoScontrino = Entity.ProgressivoScontrino.Substring(0, 4) + "-" + Entity.ProgressivoScontrino.Substring(4, 4);
                }
            }

            scontrinoEntity.DataScontrino = Entity.DataScontrino;

            // When a delivery note is to be created, the real-time stock update of the receipt
            // settings is switched off for this receipt.
            if (Entity.CreaDDTEmesso)
            {
                scontrinoEntity.Impostazioni.MagazzinoInTempoReale = false;
            }

            scontrinoEntity.TipologiaPagamento = Entity.TipoPagamento;
            scontrinoEntity.TipologiaPagamento2 = Entity.TipoPagamento2;

            scontrinoEntity.ImportoTipoPagamento = Entity.ImportoTipoPagamento;
            scontrinoEntity.ImportoTipoPagamento2 = Entity.ImportoTipoPagamento2;

            // Both payment conditions are derived after the payment types and amounts are set,
            // because they are computed from those fields.
            scontrinoEntity.ImpostaCondizionePagamento();
            scontrinoEntity.ImpostaCondizionePagamento2();

            if (!string.IsNullOrWhiteSpace(Entity.CodiceLotteria))
            {
                scontrinoEntity.CodiceLotteria = Entity.CodiceLotteria;
            }

            // The operator chosen on screen replaces the one stored when the receipt was created
            // in Read.
            if (scontrinoEntity.Operatore != Entity.Operatore)
            {
                scontrinoEntity.Operatore = Entity.Operatore;
            }

            scontrinoEntity.IdCassaAssegnoRegistratore = Entity.IdCassaAssegnoRegistratore;
            scontrinoEntity.IdCassaBuonoPastoRegistratore = Entity.IdCassaBuonoPastoRegistratore;
            scontrinoEntity.IdCassaCartaCreditoRegistratore = Entity.IdCassaCartaCreditoRegistratore;
            scontrinoEntity.IdCassaContantiRegistratore = Entity.IdCassaContantiRegistratore;
            scontrinoEntity.IdCassaPOSRegistratore = Entity.IdCassaPOSRegistratore;
            scontrinoEntity.IdCassaFattureRegistratore = Entity.IdCassaFattureRegistratore;
            scontrinoEntity.IdCassaNonRiscossoRegistratore = Entity.IdCassaNonRiscossoRegistratore;
            scontrinoEntity.SegueFattura = Entity.SegueFattura;
            // WarningOff is set before the check, so only errors should decide IsValidated.
            scontrinoEntity.WarningOff = true;

            // IsValidated is read from the receipt after the check; the message list is used only
            // when the receipt is rejected.
            var messageList = engine.ExecuteCheckEntity();
            if (scontrinoEntity.IsValidated)
            {
                // Change and document total are captured before ExecuteUpdate, and the ids after
                // it, so the result can report the saved receipt once the variable points to the
                // new one.
                decimal resto = scontrinoEntity.RestoVB;
                decimal totaleDocumento = scontrinoEntity.TotaleDocumentoVB;

                // Saves the receipt; the new document id and the stock-update flag are read from
                // the same object afterwards.
                engine.ExecuteUpdate();
                var idAnagraficaScontrinoSalvato = scontrinoEntity.IdAnagrafica;
                var idDocumentoScontrinoSalvato = scontrinoEntity.IdDocumento;

                var magazzinoAggiornato = scontrinoEntity.MagazzinoAggiornato;

                var valoreUnitarioIvato = scontrinoEntity.ValoreUnitarioIvato;
                // A new engine and read give the empty receipt that starts the next sale.
                engine = this.CreateEngine<ScontrinoEngine>("Scontrini");
                scontrinoEntity = engine.ExecuteRead<ScontrinoEntity>();

                resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
                resultEntity.Data.Add("RigheScontrino", new List<RigaScontrinoPV>());
                resultEntity.Data.Add("TotaleDaPagare", 0m);
                resultEntity.Data.Add("SaldoScontrino", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                // Unlike the other handlers, the change shown here is the change of the saved
                // receipt, while balance, rows and count are those of the new empty receipt.
                resultEntity.Data.Add("Resto", resto.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("IdAnagrafica", 0);
                resultEntity.Data.Add("RagioneSociale", string.Empty);
                resultEntity.Data.Add("IdAnagraficaScontrino", idAnagraficaScontrinoSalvato);
                resultEntity.Data.Add("IdDocumentoScontrino", idDocumentoScontrinoSalvato);
                resultEntity.Data.Add("MagazzinoAggiornato", magazzinoAggiornato);
                resultEntity.Data.Add("NumeroArticoli", "0");
                resultEntity.Data.Add("totaleScontrino", totaleDocumento);
                resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
                resultEntity.Data.Add("PercentualeAbbuono", scontrinoEntity.PercentualeAbbuono);
                resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
                resultEntity.Data.Add("MatricolaRegistratore", scontrinoEntity.MatricolaRegistratore);
                resultEntity.Data.Add("ProgressivoScontrino", scontrinoEntity.ProgressivoScontrino);
                resultEntity.Data.Add("DataScontrino", scontrinoEntity.DataScontrino);
                resultEntity.Data.Add("ValoreUnitarioIvato", valoreUnitarioIvato);
            }
            else
            {
                // On failure the check messages go back to the client and the same receipt stays
                // in progress.
                resultEntity.MessageList.AddRange(messageList);
                // Document ids on details and fulfilment rows are reset to 0 before the receipt is
                // sent back, so a later save starts from unsaved rows.
                scontrinoEntity.DettagliMovimentazione.ForEach(a => a.IdDocumento = 0);
                scontrinoEntity.DettaglioEvasione.ForEach(a => a.IdDocumento = 0);
                resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
            }

            return resultEntity;
        }
        /// <summary>
        /// Adds one article to the receipt, or several when an extension assembly returns a list of
        /// products. The code is resolved by barcode lookup, variant barcode, extension or direct
        /// article code, in that order of fallback. Then return, cancellation and free-goods rules
        /// are applied, and the receipt and display rows are returned.
        /// </summary>
        private ResultEntity AggiungiRigaScontrino()
        {
            var resultEntity = new ResultEntity();
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            // The row is created and added at once, and every path below fills it in. The early
            // returns do not send the receipt back, so on the client the added row never appears.
            var riga = scontrinoEntity.RigheDocumento.CreateRow();
            scontrinoEntity.RigheDocumento.Add(riga);
            int numeroRiga = riga.NumeroRiga;
            // Set only when the code matched a variant barcode; it excludes variant articles from
            // the manual-detail check and triggers variant detail creation further down.
            var gestioneBarcodeVariante = false;
            // Set when the extension produced the rows; those rows are already added to the
            // display list and totalled inside the loop, so the common step near the end is
            // skipped.
            bool gestitoProdottoCassaCustomExternal = false;

            // Barcode entry first tries the standard barcode lookup, which is built from the
            // receipt's parameters by FillParametriResultRighe.
            if (Entity.FromBarCode)
            {
                var rigaScontrinoParamEntity = new RigaScontrinoParamEntity();
                this.FillParametriResultRighe(rigaScontrinoParamEntity, scontrinoEntity);

                // Only the first result is used, and only when it names an article.
                var righeScontriniResult = AlbeTorCommon.GetRigaScontrinoResultArray(AlbeTor, rigaScontrinoParamEntity).ToList();
                // The return and cancellation flags are placed on the row before SetRigaDocumento,
                // which fills the row from the barcode result.
                if (righeScontriniResult.Count > 0 && !string.IsNullOrWhiteSpace(righeScontriniResult[0].Articolo))
                {
                    riga.Reso = Entity.IsReso;
                    riga.Storno = Entity.IsStorno;
                    scontrinoEntity.SetRigaDocumento(riga, righeScontriniResult[0], ref numeroRiga);
                }
                else if (scontrinoEntity.ParametriScontriniEDI.DecodificaBarCodeVariante)
                {
                    // When the receipt parameters allow variant barcodes, the scanned text is
                    // looked up in the variant barcode table; an empty result means the code is
                    // unknown.
                    var articolo = this.LeggiArticoloFromBarCodeVariante(Entity.CodiceSelezionato);
                    if (!string.IsNullOrWhiteSpace(articolo))
                    {
                        gestioneBarcodeVariante = true;
                        riga.Articolo = articolo;
                        riga.Quantita = Entity.QtaSelezionata;
                        riga.Reso = Entity.IsReso;
                        riga.Storno = Entity.IsStorno;
                        var rigaScontrinoResult = AlbeTorCommon.GetRigaScontrinoPuntoVenditaResult(AlbeTor, riga, scontrinoEntity, false);
                        if (!string.IsNullOrWhiteSpace(rigaScontrinoResult.Descrizione))
                        {
                            scontrinoEntity.SetRigaDocumento(riga, rigaScontrinoResult, ref numeroRiga);
                        }
                        else
                        {
                            resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                            return resultEntity;
                        }
                    }
                    else
                    {
                        resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                        return resultEntity;
                    }
                }                
                else
                {
                    // Last fallback for a scanned code: the extension assembly reads the products
                    // for the code, and an empty or null list rejects the scan.
                    String pathDLL = Path.Combine(ServerSettings.ExtensionsPath, "Bin", "LetturaProdottiCassaExt.DLL");
                    if (File.Exists(pathDLL))
                    {

                        // The assembly is loaded from the extensions Bin folder and the named type
                        // is cast to ICustomExternalReadCashRegister; a type that does not
                        // implement it makes the cast throw.
                        ICustomExternalReadCashRegister Test = (ICustomExternalReadCashRegister)TypeHelper.Create(pathDLL, "Pellarex.GestioneCustomExternalRead");
                        var ListaProdotti = Test.ReadProducts(Entity.CodiceSelezionato);

                        // Any non-empty list is accepted, and every entry becomes its own receipt
                        // row.
                        if(ListaProdotti != null && ListaProdotti.Count > 0)
                        {
                            // Return, cancellation and free-goods flags are cleared on the entity,
                            // so the steps further down do not act on rows read by the extension.
                            gestitoProdottoCassaCustomExternal = true;
                            Entity.IsReso = false;
                            Entity.IsStorno = false;
                            Entity.IsScontoMerce = false;
                            var primo = true;
                            // The first product fills the row created at the top; each later one
                            // gets a new row. Prices and discounts come from the product, and the
                            // flag passed to GetRigaScontrinoPuntoVenditaResult marks the row as
                            // read by the extension.
                            foreach(RigaProdottiCustomRead prodlet in ListaProdotti)
                            {
                                // Before a new row is created, numeroRiga is taken from the row
                                // just filled, and SetRigaDocumento may then update it through
                                // ref.
                                if (!primo)
                                {
                                    numeroRiga = riga.NumeroRiga;
                                    riga = scontrinoEntity.RigheDocumento.CreateRow();
                                    scontrinoEntity.RigheDocumento.Add(riga);
                                }

                                //Valorizza Riga 
                                riga.Articolo = prodlet.Prodotto;
                                riga.Quantita = prodlet.Quantita;
                                riga.ValoreUnitario = prodlet.ValoreUnitario;
                                riga.Sconto1 = prodlet.Sconto1;
                                riga.Sconto2 = prodlet.Sconto2;
                                riga.Sconto3 = prodlet.Sconto3;
                                riga.Sconto4 = prodlet.Sconto4;
                                riga.ScontoAValore = prodlet.ScontoAValore;

                                var rigaScontrinoResult = AlbeTorCommon.GetRigaScontrinoPuntoVenditaResult(AlbeTor, riga, scontrinoEntity, gestitoProdottoCassaCustomExternal);
                                scontrinoEntity.SetRigaDocumento(riga, rigaScontrinoResult, ref numeroRiga);
                                Entity.RigheScontrino.Add(this.CreaRigaScontrinoPV(riga, scontrinoEntity));
                                primo = false;
                            }
                            // Totals are computed once after all extension rows are in. From here
                            // on, riga refers to the last product row, which is the one the detail
                            // checks below look at.
                            scontrinoEntity.CalcolaTotali();
                        }
                        else
                        {
                            // Each rejection returns only the FromBarCode flag, telling the client
                            // whether to keep barcode entry active; no receipt or rows are sent
                            // back.
                            resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                            return resultEntity;
                        }

                    }
                    else
                    {
                        resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                        return resultEntity;
                    }
                        
                }
            }
            else if (Entity.AbilitaGestioneDateValidita)
            {
                // With validity dates enabled, a manually chosen article is accepted only if it
                // exists and has not expired, which ControlloValiditaArticolo checks.
                bool controlloComplessivo = this.ControlloValiditaArticolo(Entity.CodiceSelezionato);

                if (controlloComplessivo)
                {
                    riga.Articolo = Entity.CodiceSelezionato;
                    riga.Quantita = Entity.QtaSelezionata;
                    riga.Reso = Entity.IsReso;
                    riga.Storno = Entity.IsStorno;
                    var rigaScontrinoResult = AlbeTorCommon.GetRigaScontrinoPuntoVenditaResult(AlbeTor, riga, scontrinoEntity, false);
                    // An empty description from the lookup is treated as an unknown article and
                    // the row is not sent back.
                    if (!string.IsNullOrWhiteSpace(rigaScontrinoResult.Descrizione))
                    {
                        scontrinoEntity.SetRigaDocumento(riga, rigaScontrinoResult, ref numeroRiga);
                    }
                    else
                    {
                        resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                        return resultEntity;
                    }
                }
                else
                {
                    resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                    return resultEntity;
                }
            }
            else
            {
                // Plain manual entry: the article code and quantity come straight from the screen
                // selection, with no validity check.
                riga.Articolo = Entity.CodiceSelezionato;
                riga.Quantita = Entity.QtaSelezionata;
                riga.Reso = Entity.IsReso;
                riga.Storno = Entity.IsStorno;
                var rigaScontrinoResult = AlbeTorCommon.GetRigaScontrinoPuntoVenditaResult(AlbeTor, riga, scontrinoEntity, false);
                if (!string.IsNullOrWhiteSpace(rigaScontrinoResult.Descrizione))
                {
                    scontrinoEntity.SetRigaDocumento(riga, rigaScontrinoResult, ref numeroRiga);
                }
                else
                {
                    resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                    return resultEntity;
                }
            }

            // Manual details are needed when the article has lot or serial details, or variants
            // not already set by a variant barcode, and neither lots nor serials unload
            // automatically.
            bool gestitoDettagliManuali = (riga.GestitoDettagli || (riga.GestitoVarianti && !gestioneBarcodeVariante)) && (!riga.LottiScaricoAutomatico && !riga.MatricoleScaricoAutomatico);
            // Such articles are added one unit at a time so that each unit gets its own detail; a
            // quantity of 2 is refused with an error and the receipt is not sent back.
            if (gestitoDettagliManuali && riga.Quantita > 1)
            {
                resultEntity.MessageList.Add(new MessageItem("Articolo con dettagli. Non è possibile inserire quantità maggiori di 1.", -1, MessageType.Error));
                return resultEntity;
            }

            // The client uses these two values to open detail entry for this row, which then
            // arrives through ImpostaDettagli.
            resultEntity.Data.Add("GestitoDettagliManuali", gestitoDettagliManuali);
            resultEntity.Data.Add("IdRigaDettagli", riga.IdRiga);

            // A return row gets the return causal and, when one is configured, the return
            // warehouse.
            if (Entity.IsReso)
            {
                var causaleResoResult = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, scontrinoEntity.Impostazioni.CodCausaleReso);
                if (causaleResoResult.IsValid)
                {
                    scontrinoEntity.SetCausale1Magazzino(riga, causaleResoResult);
                }

                // The register's return warehouse takes precedence over the one in the receipt
                // settings; with neither set, the row keeps its warehouse.
                string codDepositoReso = string.Empty;
                if (scontrinoEntity.Impostazioni.Cassa != null && !string.IsNullOrWhiteSpace(scontrinoEntity.Impostazioni.Cassa.CodDepositoReso))
                {
                    codDepositoReso = scontrinoEntity.Impostazioni.Cassa.CodDepositoReso;
                }
                else
                {
                    codDepositoReso = scontrinoEntity.Impostazioni.CodDepositoReso;
                }

                if (!string.IsNullOrWhiteSpace(codDepositoReso))
                {
                    var depositoResult = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, codDepositoReso);
                    if (depositoResult.IsValid)
                    {
                        riga.Deposito1 = depositoResult.CodiceDeposito;
                        scontrinoEntity.SetDeposito1(riga, depositoResult);
                    }
                }
            }

            // A cancellation row gets the cancellation causal. When both flags are set, it is
            // applied after the return causal.
            if (Entity.IsStorno)
            {
                var causaleStornoResult = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, scontrinoEntity.Impostazioni.CodCausaleStorno);
                if (causaleStornoResult.IsValid)
                {
                    scontrinoEntity.SetCausale1Magazzino(riga, causaleStornoResult);
                }
            }

            // Free goods: all discounts are cleared, then Sconto1 is set to 100 and the row is
            // recalculated, so its total comes to zero; CreaRigaScontrinoPV marks such rows with
            // an asterisk.
            if (Entity.IsScontoMerce)
            {
                scontrinoEntity.AzzeraSconti(riga);
                riga.Sconto1 = 100;
                var aliquotaIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);
                scontrinoEntity.CalcolaTotaliRiga(riga, aliquotaIva, scontrinoEntity.ValoreUnitarioIvato);
            }

            // For a variant barcode, the variant values stored with that barcode are written into
            // the row's movement detail, so no manual entry is needed.
            if (gestioneBarcodeVariante)
            {
                var barCodeVarianteResult = Pellarex.Common.AlbeTorCommon.GetBarCodeVarianteResult(AlbeTor, riga.Articolo, Entity.CodiceSelezionato);
                if (barCodeVarianteResult.IsValid)
                {
                    // A missing detail is created with detail numbers 1 and the row's full
                    // quantity, as in ImpostaDettagli.
                    var dettaglio = scontrinoEntity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    if (dettaglio == null)
                    {
                        dettaglio = new RigaDettaglioMovimentazioneBase();
                        dettaglio.IdRiga = riga.IdRiga;
                        dettaglio.NrDettaglio = 1;
                        dettaglio.NrDettaglioMovimentazione = 1;
                        dettaglio.QtaDettaglio = riga.Quantita;
                        dettaglio.FattoreConversione = riga.FattoreConversione;
                        dettaglio.QtaDettaglioBase = riga.QuantitaBase;
                        scontrinoEntity.DettagliMovimentazione.Add(dettaglio);
                    }

                    if (riga.GestitoVarianti)
                    {
                        dettaglio.IdVariante1 = barCodeVarianteResult.IdVariante1;
                        dettaglio.Variante1 = barCodeVarianteResult.Variante1;
                        dettaglio.IdVariante2 = barCodeVarianteResult.IdVariante2;
                        dettaglio.Variante2 = barCodeVarianteResult.Variante2;
                        dettaglio.IdVariante3 = barCodeVarianteResult.IdVariante3;
                        dettaglio.Variante3 = barCodeVarianteResult.Variante3;
                        dettaglio.IdVariante4 = barCodeVarianteResult.IdVariante4;
                        dettaglio.Variante4 = barCodeVarianteResult.Variante4;
                        dettaglio.IdVariante5 = barCodeVarianteResult.IdVariante5;
                        dettaglio.Variante5 = barCodeVarianteResult.Variante5;
                    }
                }
            }

            // Rows read by the extension were already added and totalled inside the loop; adding
            // them here again would list them twice.
            if (!gestitoProdottoCassaCustomExternal)
            {
                scontrinoEntity.CalcolaTotali();
                // A row linked to the new one (RigaCollegata equal to its IdRiga) is shown right
                // after it; only the first such row is added.
                var rigaCollegata = scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.RigaCollegata == riga.IdRiga).FirstOrDefault();
                Entity.RigheScontrino.Add(this.CreaRigaScontrinoPV(riga, scontrinoEntity));
                if (rigaCollegata != null)
                {
                    Entity.RigheScontrino.Add(this.CreaRigaScontrinoPV(rigaCollegata, scontrinoEntity));
                }
            }

            // The full receipt state is returned only on this success path.
            resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
            resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
            resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
            resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
            resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
            resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
            resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            return resultEntity;
        }

        /// <summary>
        /// Returns true only when the article code exists and its FineValidita is empty or not
        /// earlier than the application date: with an end date the day before DataApplicazione it
        /// returns false, and an unknown code also gives false.
        /// </summary>
        private bool ControlloValiditaArticolo(string articolo)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            // Both the code and the date are bound as parameters, and the date condition is
            // appended to the same WHERE clause.
            parameters.Add(new DataParameter("@CodArt", DataType.String, articolo));
            sb.Append("SELECT CodArt FROM MAGAnagraficaArticoli WHERE CodArt = @CodArt ");
            parameters.Add(new DataParameter("@DataFineValidita", DataType.Date, UserContext.Current.DataApplicazione));
            sb.Append("AND (FineValidita is null OR FineValidita >= @DataFineValidita)");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), parameters);

            // One matching row is enough, since the query filters on the code itself.
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Adds a free-text note row to the receipt and to the display list; note rows have no
        /// article.
        /// </summary>
        private ResultEntity AggiungiRigaNota()
        {
            var resultEntity = new ResultEntity();
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            var riga = scontrinoEntity.RigheDocumento.CreateRow();
            scontrinoEntity.RigheDocumento.Add(riga);
            int numeroRiga = riga.NumeroRiga;
            // The type is set to Nota before the totals and the display row are built, so the
            // display row gets no formatted price.
            riga.TipoRiga = TipoRigaDocumento.Nota;
            riga.Descrizione = Entity.DescrizioneNota;

            // Totals are recalculated even though a note adds no amount, keeping the returned
            // figures consistent with the serialized receipt.
            scontrinoEntity.CalcolaTotali();
            Entity.RigheScontrino.Add(this.CreaRigaScontrinoPV(riga, scontrinoEntity));

            resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
            resultEntity.Data.Add("ScontrinoEntityString", SerializeHelper.DataContractSerialize(scontrinoEntity));
            resultEntity.Data.Add("RigheScontrino", Entity.RigheScontrino);
            resultEntity.Data.Add("TotaleDaPagare", scontrinoEntity.TotaleDaPagareVB);
            resultEntity.Data.Add("SaldoScontrino", scontrinoEntity.TotaleDaPagareVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("Resto", 0m.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("NumeroArticoli", scontrinoEntity.CalcolaNumeroArticoli().ToString());
            resultEntity.Data.Add("Abbuono", scontrinoEntity.AbbuonoVB);
            resultEntity.Data.Add("AbbuonoFormattato", scontrinoEntity.AbbuonoVB.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            return resultEntity;
        }

        /// <summary>
        /// Builds the display row for one receipt row: codes and quantities, VAT-inclusive price
        /// and discount, the return sign, the free-goods marker and the first movement detail of
        /// the row. AggiungiRigaScontrino and AggiungiRigaNota use it for new rows, while
        /// ModificaRiga and ModificaUnitaMisura refresh existing display rows with their own inline
        /// copy of these steps.
        /// </summary>
        private RigaScontrinoPV CreaRigaScontrinoPV(RigaDocumentoScontrino riga, ScontrinoEntity scontrinoEntity)
        {
            // Sign applied to the shown total: -1 for return or cancellation rows, +1 otherwise.
            int segno = 1;
            var rigaPV = new RigaScontrinoPV();
            rigaPV.IdRiga = riga.IdRiga;
            rigaPV.TipoRiga = riga.TipoRiga;
            rigaPV.Codice = riga.Articolo;
            rigaPV.Descrizione = riga.Descrizione;
            rigaPV.Quantita = riga.Quantita;
            rigaPV.QuantitaBase = riga.QuantitaBase;
            rigaPV.UnitaMisura = riga.UnitaMisura;
            rigaPV.FattoreConversione = riga.FattoreConversione;

            // With VAT-inclusive receipt prices the unit value is shown as stored; otherwise the
            // tax is added, so the display always shows gross prices.
            if (scontrinoEntity.ValoreUnitarioIvato)
            {
                rigaPV.ValoreUnitario = riga.ValoreUnitario;
            }
            else
            {
                decimal importoIvad = 0;
                // Example without VAT in the price: unit value 10.00 at rate 22. With
                // NonArrotondareImponibile the tax is exactly 2.20, giving 12.20; otherwise the
                // base currency's CalcolaImposta works it out.
                var perIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                if (scontrinoEntity.ParametriScontriniEDI.NonArrotondareImponibile)
                {
                    importoIvad = (riga.ValoreUnitario / 100.00m) * perIva;
                }
                else
                {
                    importoIvad = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ValoreUnitario, perIva);
                }

                rigaPV.ValoreUnitario = riga.ValoreUnitario + importoIvad;
            }

            rigaPV.Sconto1 = riga.Sconto1;
            rigaPV.Sconto2 = riga.Sconto2;
            rigaPV.Sconto3 = riga.Sconto3;
            rigaPV.Sconto4 = riga.Sconto4;
            rigaPV.ScontoAValore = riga.ScontoAValore;

            // The discount amount gets the same treatment as the unit price, so price and discount
            // can be compared directly on screen.
            if (scontrinoEntity.ValoreUnitarioIvato)
            {
                rigaPV.ImportoSconto = riga.ImportoSconto;
            }
            else
            {
                decimal importoIvas = 0;
                var perIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
                if (scontrinoEntity.ParametriScontriniEDI.NonArrotondareImponibile)
                {
                    importoIvas = (riga.ImportoSconto / 100.00m) * perIva;
                }
                else
                {
                    importoIvas = scontrinoEntity.CambioDocumentoEDI.ValutaBase.CalcolaImposta(riga.ImportoSconto, perIva);
                }

                rigaPV.ImportoSconto = riga.ImportoSconto + importoIvas;
            }

            // Linked row, promotion, department, rate and the return and cancellation flags are
            // carried over for the client, which keeps these rows only in this list.
            rigaPV.RigaCollegata = riga.RigaCollegata;
            rigaPV.IdPromozione = riga.IdPromozione;
            rigaPV.Reparto = riga.Reparto;
            rigaPV.AliquotaIva = scontrinoEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
            rigaPV.Reso = riga.Reso;
            rigaPV.Storno = riga.Storno;

            // A row total of 5.00 on a return or cancellation row is shown as -5.00, in both
            // PrezzoFinale and its formatted text.
            if (riga.Reso || riga.Storno)
                segno = -1;

            rigaPV.PrezzoFinale = (riga.Totale * segno);
            // Note rows get no formatted price, so the client shows no amount for them.
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                // Sconto1 of 100 is how free-goods rows are recognised (see
                // AggiungiRigaScontrino); their price gets a leading asterisk.
                if (riga.Sconto1 == 100)
                {
                    rigaPV.PrezzoFinaleFormattato = "*" + (riga.Totale * segno).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
                }
                else
                {
                    rigaPV.PrezzoFinaleFormattato = (riga.Totale * segno).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]);
                }
            }

            // Same manual-detail rule as in ModificaUnitaMisura: the row uses details or variants
            // and neither lots nor serials unload automatically.
            rigaPV.GestitoDettagliManuali = (riga.GestitoDettagli || riga.GestitoVarianti) && (!riga.LottiScaricoAutomatico && !riga.MatricoleScaricoAutomatico);
            rigaPV.GestitoLotti = riga.GestitoLotti;
            rigaPV.GestitoMatricole = riga.GestitoMatricole;
            rigaPV.GestitoVarianti = riga.GestitoVarianti;
            rigaPV.NumeroVarianti = riga.NumeroVarianti;
            rigaPV.GestitoneBarCodeVarianti = riga.GestioneBarCodeVarianti;
            // Only the first movement detail with this IdRiga is copied, which matches the single
            // detail that ImpostaDettagli and the variant barcode path create.
            var dettaglio = scontrinoEntity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
            if (dettaglio != null)
            {
                rigaPV.IdLotto = dettaglio.IdLotto;
                rigaPV.Lotto = dettaglio.Lotto;
                rigaPV.IdMatricola = dettaglio.IdMatricola;
                rigaPV.Matricola = dettaglio.Matricola;
                rigaPV.IdVariante1 = dettaglio.IdVariante1;
                rigaPV.Variante1 = dettaglio.Variante1;
                rigaPV.IdVariante2 = dettaglio.IdVariante2;
                rigaPV.Variante2 = dettaglio.Variante2;
                rigaPV.IdVariante3 = dettaglio.IdVariante3;
                rigaPV.Variante3 = dettaglio.Variante3;
                rigaPV.IdVariante4 = dettaglio.IdVariante4;
                rigaPV.Variante4 = dettaglio.Variante4;
                rigaPV.IdVariante5 = dettaglio.IdVariante5;
                rigaPV.Variante5 = dettaglio.Variante5;
            }

            return rigaPV;
        }

        /// <summary>
        /// Shows price, discount and description for a code without changing the receipt: the trial
        /// row is added to a deserialized copy that is never sent back.
        /// </summary>
        private ResultEntity VerificaPrezzo()
        {
            var resultEntity = new ResultEntity();
            var scontrinoEntity = SerializeHelper.DataContractDeserialize(Entity.ScontrinoEntityString) as ScontrinoEntity;
            // The row is added to the copy so that pricing sees a complete receipt context; the
            // copy is dropped when the method returns.
            var riga = scontrinoEntity.RigheDocumento.CreateRow();
            scontrinoEntity.RigheDocumento.Add(riga);
            RigaScontrinoResult rigaResult;

            // A barcode that does not resolve to an article returns only the FromBarCode flag, and
            // no price is shown.
            if (Entity.FromBarCode)
            {
                var rigaScontrinoParamEntity = new RigaScontrinoParamEntity();
                this.FillParametriResultRighe(rigaScontrinoParamEntity, scontrinoEntity);

                var righeScontriniResult = AlbeTorCommon.GetRigaScontrinoResultArray(AlbeTor, rigaScontrinoParamEntity).ToList();
                if (righeScontriniResult.Count > 0 && !string.IsNullOrWhiteSpace(righeScontriniResult[0].Articolo))
                {
                    riga.Reso = Entity.IsReso;
                    riga.Storno = Entity.IsStorno;
                    // This first fill gives the row its article from the barcode; the price lookup
                    // below then fills it a second time.
                    scontrinoEntity.SetRigaDocumento(riga, righeScontriniResult[0]);
                }
                else
                {
                    resultEntity.Data.Add("FromBarCode", !Entity.VisualizzaCategorieInPuntoVendita);
                    return resultEntity;
                }
            }
            else
            {
                // Manual entry needs the row type set to Articolo explicitly, because no barcode
                // result fills it.
                riga.TipoRiga = TipoRigaDocumento.Articolo;
                riga.Articolo = Entity.CodiceSelezionato;
                riga.Quantita = Entity.QtaSelezionata;
                riga.Reso = Entity.IsReso;
                riga.Storno = Entity.IsStorno;
            }

            // Both paths end in the same point-of-sale price lookup; the flag is false because
            // this row does not come from the extension.
            rigaResult = AlbeTorCommon.GetRigaScontrinoPuntoVenditaResult(this.AlbeTor, riga, scontrinoEntity, false);
            scontrinoEntity.SetRigaDocumento(riga, rigaResult);

            // All three amounts use the base-currency format of the current user context.
            resultEntity.Data.Add("PrezzoFinaleVerifica", riga.Totale.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("ScontoVerifica", riga.ImportoSconto.ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            // The list price is rebuilt as total plus discount: a total of 8.00 with a discount of
            // 2.00 shows 10.00.
            resultEntity.Data.Add("PrezzoVerifica", (riga.Totale + riga.ImportoSconto).ToFormattedString(UserContext.Current.FormatInfoList["ValutaBase"]));
            resultEntity.Data.Add("DescrizioneArticolo", riga.Articolo + " - " + riga.Descrizione);

            return resultEntity;
        }

        /// <summary>
        /// Returns merchandise and service categories in a single list; IsArticolo tells them
        /// apart, and LeggiArticoli uses it to choose the category column.
        /// </summary>
        private List<CategoriaArticoloPV> LeggiCategorieMerceologiche()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // UNION ALL keeps both sets even when a code appears in both tables; Categoria and
            // Descrizione are aliased so one list type can hold either kind.
            sb.Append("SELECT CodCatMerc As Categoria, Descrizione, IsArticolo = 1 FROM MAGCategorieMerceologiche ");
            sb.Append("UNION ALL ");
            sb.Append("SELECT CodCatServizi As Categoria, Descrizione, IsArticolo = 0 FROM MAGCategorieServizi ");

            return db.ExecuteRead<List<CategoriaArticoloPV>>(sb.ToString());
        }

        /// <summary>
        /// Lists code and description of the articles in one category, filtered by validity date
        /// when that option is on.
        /// </summary>
        private List<RigaArticoloPV> LeggiArticoli(string categoriaMerceologica, bool isArticolo)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Categoria", DataType.String, categoriaMerceologica));

            // Merchandise categories filter on CodMerc and service categories on CodCatServizi;
            // the category code is always bound as a parameter.
            if (isArticolo)
            {
                sb.Append("SELECT CodArt, Descrizione FROM MAGAnagraficaArticoli WHERE CodMerc = @Categoria ");
            }
            else
            {
                sb.Append("SELECT CodArt, Descrizione FROM MAGAnagraficaArticoli WHERE CodCatServizi = @Categoria ");
            }
            
            // Entity.AbilitaGestioneDateValidita must already be set, as Read does before calling
            // this; when the option is off, expired articles are listed too.
            if (Entity.AbilitaGestioneDateValidita)
            {
                parameters.Add(new DataParameter("@DataFineValidita", DataType.Date, UserContext.Current.DataApplicazione));
                sb.Append("AND (FineValidita is null OR FineValidita >= @DataFineValidita)");
            }

            return db.ExecuteRead<List<RigaArticoloPV>>(sb.ToString(), parameters);
        }

        /// <summary>
        /// Builds the operator list for the screen: a fixed first entry followed by the codes of
        /// workers flagged as point-of-sale operators.
        /// </summary>
        private List<string> LeggiOperatori()
        {
            var operatori = new List<string>();
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Only CodOperaio is added to the list; the operators appear by code, in the order the
            // query returns them.
            sb.Append("SELECT CodOperaio, Descrizione FROM PRDOperai WHERE OperatorePuntoVendita = 1 ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString());

            // The fixed entry comes first, so the list is never empty and Read selects it as the
            // default operator.
            operatori.Add("Cassa Chiusa");
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow riga in dt.Rows)
                {
                    operatori.Add(riga.GetField<string>("CodOperaio"));
                }
            }

            return operatori;
        }

        /// <summary>
        /// Resolves a variant barcode text to its article code; an empty string means no match,
        /// which AggiungiRigaScontrino treats as an unknown code.
        /// </summary>
        private string LeggiArticoloFromBarCodeVariante(string textCode)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("@TextCode", DataType.String, textCode);

            // TOP 1 keeps a single article when several rows share the same text code.
            sb.Append("SELECT TOP 1 CodArt FROM MAGArticoliVariantiBarcode WHERE TextCode = @TextCode ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(), parameter);

            // Stays empty when no row matches.
            string articolo = string.Empty;

            if (dt.Rows.Count > 0)
            {
                articolo = dt.Rows[0].GetField<string>("CodArt");
            }

            return articolo;
        }

        /// <summary>
        /// Fills the parameters for the barcode lookup from the receipt's current header: customer,
        /// warehouse, causals, dates, discount count and VAT mode. The scanned code goes in as the
        /// import file, with BarCode as the import type. The casts require the argument to be a
        /// RigaScontrinoParamEntity, which is what both callers pass.
        /// </summary>
        private void FillParametriResultRighe(RigaDocumentoCommonParamEntity parametriResultRighe, ScontrinoEntity scontrinoEntity)
        {
            // Without a customer (IdAnagrafica 0), the default price list and VAT code from the
            // receipt parameters are used; with a customer they are left unset here.
            if (scontrinoEntity.IdAnagrafica == 0)
            {
                var parametriScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(this.AlbeTor);
                parametriResultRighe.IdListino = parametriScontrini.ListinoDefault;
                ((RigaScontrinoParamEntity)parametriResultRighe).Iva = parametriScontrini.CodIva;
            }

            ((RigaMovimentoParamEntity)parametriResultRighe).TipoControparte = TipoAnagraficaOperativa.Cliente;
            parametriResultRighe.TipoDocumento = scontrinoEntity.TipoDocumento;
            // The row number for the lookup is the current row count, or 1 when there are no rows:
            // with 3 rows it is 3. Both callers have already added a trial row, so the count is at
            // least 1.
            parametriResultRighe.IdRiga = scontrinoEntity.GetRigheDocumento().Count == 0 ? 1 : scontrinoEntity.GetRigheDocumento().Count;
            parametriResultRighe.Quantita = Entity.QtaSelezionata;
            parametriResultRighe.Deposito1 = scontrinoEntity.Deposito;
            parametriResultRighe.Causale1 = scontrinoEntity.CausaleMagazzino;
            parametriResultRighe.Causale1_MovimentoDaDepositoADeposito = scontrinoEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale1_FlagQtaDisponibile = scontrinoEntity.CausaleMagazzinoEDI.FlagQtaDisponibile;
            parametriResultRighe.Deposito2 = scontrinoEntity.CausaleMagazzinoEDI.Deposito2; ;
            parametriResultRighe.Causale2 = scontrinoEntity.CausaleMagazzinoEDI.Causale2;
            // When the causal has no second stock causal, the second movement defaults to false
            // and Segno.Nessuno.
            parametriResultRighe.Causale2_MovimentoDaDepositoADeposito = scontrinoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 == null ? false : scontrinoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale2_FlagQtaDisponibile = scontrinoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 == null ? Segno.Nessuno : scontrinoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;

            parametriResultRighe.TipoFamiglia = scontrinoEntity.TipoFamiglia;
            parametriResultRighe.DataRegistrazione = scontrinoEntity.DataRegistrazione;
            parametriResultRighe.DataDocumento = scontrinoEntity.DataDocumento;
            parametriResultRighe.IdAnagrafica = scontrinoEntity.IdAnagrafica;
            parametriResultRighe.NumeroSconti = scontrinoEntity.Impostazioni.NumeroSconti;
            parametriResultRighe.ValoreUnitarioIvato = scontrinoEntity.ValoreUnitarioIvato;
            // Marks the request as a barcode import, with File carrying the scanned code that the
            // lookup resolves.
            parametriResultRighe.TipoImportazione = TipoImportazione.BarCode;
            parametriResultRighe.File = Entity.CodiceSelezionato;
        }
    }
}
