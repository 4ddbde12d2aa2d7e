/*
 * Builds document rows from a scanned bar code or an imported text for sales, purchase or
 * warehouse documents. Read copies the host document's context from the parameter dictionary into
 * Entity and sets the starting quantity from company settings. On "DecodificaBarCode", Action
 * picks the row-parameter and result types for the document family and fills the parameters from
 * Entity through FillParametriResultRighe. It then asks that family's service for rows and
 * resolves lot and serial codes against the last row. The result carries the rows together with
 * any lot or serial data and warnings.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Magazzino;
    using Pellarex.Vendite;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SelezioneSchemaImportazioneBarCodeEngine : ModalEngineBase
    {
        private RigaDocumentoCommonParamEntity rigaDocumentoParamEntity;

        protected SelezioneSchemaImportazioneBarCodeEngine(
          string itemName)
          : base(itemName)
        {
        }

        /// <summary>
        /// The 'as' cast yields null instead of throwing if mEntity holds another type.
        /// </summary>
        protected SelezioneSchemaImportazioneBarCodeEntity Entity => mEntity as SelezioneSchemaImportazioneBarCodeEntity;

        protected override AbstractModalEntity Read(
          GenericParamEntity param)
        {
            // The base read must run first to create mEntity, because every later line writes into
            // it. Each value is unboxed with a direct cast, so it must arrive boxed as exactly
            // that type (for example an int IdRiga and a short NumeroSconti).
            mEntity = base.Read(param);
            Entity.TipoFamiglia = (TipoFamigliaDocumento)param.Parameters["TipoFamiglia"].Value;
            Entity.TipoDocumento = (TipologiaDocumento)param.Parameters["TipoDocumento"].Value;
            Entity.TipoImportazioneBarCode = (TipoImportazioneBarCode)param.Parameters["TipoImportazioneBarCode"].Value;
            Entity.IdRiga = (int)param.Parameters["IdRiga"].Value;
            Entity.Deposito1 = (string)param.Parameters["Deposito1"].Value;
            Entity.Causale1 = (string)param.Parameters["Causale1"].Value;
            Entity.Causale1_MovimentoDaDepositoADeposito = (bool)param.Parameters["Causale1_MovimentoDaDepositoADeposito"].Value;
            Entity.Causale1_FlagQtaDisponibile = (Segno)param.Parameters["Causale1_FlagQtaDisponibile"].Value;
            Entity.Deposito2 = (string)param.Parameters["Deposito2"].Value;
            Entity.Causale2 = (string)param.Parameters["Causale2"].Value;
            Entity.Causale2_MovimentoDaDepositoADeposito = (bool)param.Parameters["Causale2_MovimentoDaDepositoADeposito"].Value;
            Entity.Causale2_FlagQtaDisponibile = (Segno)param.Parameters["Causale2_FlagQtaDisponibile"].Value;
            Entity.DataRegistrazione = (DateTime)param.Parameters["DataRegistrazione"].Value;
            Entity.DataDocumento = (DateTime)param.Parameters["DataDocumento"].Value;
            Entity.IdAnagrafica = (int)param.Parameters["IdAnagrafica"].Value;
            Entity.NumeroSconti = (short)param.Parameters["NumeroSconti"].Value;
            Entity.ValoreUnitarioIvato = (bool)param.Parameters["ValoreUnitarioIvato"].Value;
            // IdDichiarazione is the only optional key here; when it is absent the entity keeps
            // its existing value.
            if (param.Parameters.Contains("IdDichiarazione"))
            {
                Entity.IdDichiarazione = (int)param.Parameters["IdDichiarazione"].Value;
            }
            // flag ends up true when company settings ask for new rows to start at quantity zero;
            // families outside the three handled cases leave it false, which gives quantity 1.
            bool flag = false;
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.CicloPassivo:
                    // Active and passive cycles share this block. Only the active cycle reads the
                    // agent and category keys and takes the flag from sales settings; the passive
                    // cycle takes it from purchase settings.
                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        Entity.CategoriaCliFor = (string)param.Parameters["CategoriaCliFor"].Value;
                        Entity.IdAgente = (int)param.Parameters["IdAgente"].Value;
                        Entity.TipoProvvigioneAgente1 = (TipoProvvigioneAgente)param.Parameters["TipoProvvigioneAgente1"].Value;
                        Entity.TipoProvvigioneAgente2 = (TipoProvvigioneAgente)param.Parameters["TipoProvvigioneAgente2"].Value;
                        flag = AlbeTorCommon.GetParametriAziendaVendite((EDIAbstractFactoryBase)base.AlbeTor).NuovaRigaQtaZeroVendite;
                    }
                    else
                    {
                        flag = AlbeTorCommon.GetParametriAziendaAcquisti((EDIAbstractFactoryBase)base.AlbeTor).NuovaRigaQtaZeroAcquisti;
                    }
                    Entity.TipologiaAnagrafica = (TipoAnagrafica)param.Parameters["TipoAnagrafica"].Value;
                    Entity.DataCompetenza = (DateTime)param.Parameters["DataCompetenza"].Value;
                    Entity.Divisa = (string)param.Parameters["Divisa"].Value;
                    Entity.Commessa = (string)param.Parameters["Commessa"].Value;
                    Entity.Sottocommessa = (string)param.Parameters["Sottocommessa"].Value;
                    Entity.SoggettoDichiarazioneIntento = (bool)param.Parameters["SoggettoDichiarazioneIntento"].Value;
                    Entity.DataListinoDaDataConsegna = (bool)param.Parameters["DataListinoDaDataConsegna"].Value;
                    Entity.Proprieta = (string)param.Parameters["Proprieta"].Value;
                    Entity.GestisciDescrizioniAggiuntive = (bool)param.Parameters["GestisciDescrizioniAggiuntive"].Value;
                    Entity.TipoGestioneDescrizioni = (TipoGestioneDescrizioni)param.Parameters["TipoGestioneDescrizioni"].Value;
                    Entity.EsplosioneAutomaticaRAEE = (bool)param.Parameters["EsplosioneAutomaticaRAEE"].Value;
                    // The exchange rate is looked up from the currency and document date already
                    // read above, so this line must stay after both of those assignments.
                    Entity.CambioDocumentoEDI = AlbeTorCommon.GetCambio((EDIAbstractFactoryBase)base.AlbeTor, Entity.Divisa, Entity.DataDocumento);
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    // Warehouse documents take both the quantity precision and the zero-quantity
                    // flag from a single read of the warehouse settings.
                    ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino((EDIAbstractFactoryBase)base.AlbeTor);
                    Entity.PrecisioneQuantitaMagazzino = (int)parametriAziendaMagazzino.PrecisioneQuantitaMagazzino;
                    Entity.TipoControparte = (TipoAnagraficaOperativa)param.Parameters["TipoControparte"].Value;
                    Entity.Causale1_MovimentoDaDepositoADeposito = (bool)param.Parameters["Causale1_MovimentoDaDepositoADeposito"].Value;
                    Entity.Causale1_FlagQtaDisponibile = (Segno)param.Parameters["Causale1_FlagQtaDisponibile"].Value;
                    Entity.Causale2_MovimentoDaDepositoADeposito = (bool)param.Parameters["Causale2_MovimentoDaDepositoADeposito"].Value;
                    Entity.Causale2_FlagQtaDisponibile = (Segno)param.Parameters["Causale2_FlagQtaDisponibile"].Value;
                    flag = parametriAziendaMagazzino.NuovaRigaQtaZeroMagazzino;
                    break;
            }
            // Example: with NuovaRigaQtaZeroVendite true on a sales document the proposed quantity
            // is 0, otherwise it is 1. FillParametriResultRighe later passes this Quantita on to
            // the row service.
            if (flag)
            {
                Entity.Quantita = 0M;
            }
            else
            {
                Entity.Quantita = 1M;
            }
            return mEntity;
        }

        /// <summary>
        /// Each family yields a different concrete result type, which is returned through the
        /// common BarCodeRigaResult base.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            List<RigaDocumentoCommonResult> righeDocumento = null;
            BarCodeRigaResult result = null;
            RigaDocumentoBaseParamEntity parametriResultRighe = null;
            // Each branch pairs a parameter type with the matching row service and result type.
            // The parameter object is filled before the service call, because the service receives
            // it as its input.
            if (actionName == "DecodificaBarCode")
            {
                switch (Entity.TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        parametriResultRighe = new RigaDocumentoVenditeParamEntity();
                        FillParametriResultRighe((RigaDocumentoCommonParamEntity)parametriResultRighe);
                        // The array returned by the service is copied into a List of the shared
                        // row base type, so the code after the switch handles every family the
                        // same way.
                        righeDocumento = ((IEnumerable<RigaDocumentoCommonResult>)AlbeTorVendite.GetRigaDocumentoVenditaResultArray((EDIAbstractFactoryBase)base.AlbeTor, (RigaDocumentoVenditeParamEntity)parametriResultRighe)).ToList<RigaDocumentoCommonResult>();
                        result = new BarCodeRigaDocumentoVenditeResult();
                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        parametriResultRighe = new Pellarex.Acquisti.RigaDocumentoAcquistiParamEntity();
                        FillParametriResultRighe((RigaDocumentoCommonParamEntity)parametriResultRighe);
                        righeDocumento = ((IEnumerable<RigaDocumentoCommonResult>)Pellarex.Acquisti.AlbeTorAcquisti.GetRigaDocumentoAcquistoResultArray((EDIAbstractFactoryBase)base.AlbeTor, (Pellarex.Acquisti.RigaDocumentoAcquistiParamEntity)parametriResultRighe)).ToList<RigaDocumentoCommonResult>();
                        result = new Pellarex.Acquisti.BarCodeRigaDocumentoAcquistiResult();
                        break;
                    case TipoFamigliaDocumento.Magazzino:
                        // Within the warehouse family, receipts (Scontrini) use the receipt row
                        // service; every other document type uses the movement row service.
                        if (Entity.TipoDocumento == TipologiaDocumento.Scontrini)
                        {
                            parametriResultRighe = new RigaScontrinoParamEntity();
                            FillParametriResultRighe((RigaDocumentoCommonParamEntity)parametriResultRighe);
                            righeDocumento = ((IEnumerable<RigaDocumentoCommonResult>)Pellarex.Common.AlbeTorCommon.GetRigaScontrinoResultArray((EDIAbstractFactoryBase)base.AlbeTor, (RigaScontrinoParamEntity)parametriResultRighe)).ToList<RigaDocumentoCommonResult>();
                            result = new BarCodeRigaScontrinoResult();
                        }
                        else
                        {
                            parametriResultRighe = new RigaMovimentoParamEntity();
                            FillParametriResultRighe((RigaDocumentoCommonParamEntity)parametriResultRighe);
                            righeDocumento = ((IEnumerable<RigaDocumentoCommonResult>)Pellarex.Common.AlbeTorCommon.GetRigaMovimentoResultArray((EDIAbstractFactoryBase)base.AlbeTor, (RigaMovimentoParamEntity)parametriResultRighe)).ToList<RigaDocumentoCommonResult>();
                            result = new BarCodeRigaMovimentoResult();
                        }
                        break;
                }
                // Lot and serial decoding use the article and the Causale1 sign of the last
                // returned row only. An empty row list skips both.
                if (righeDocumento.Count > 0)
                {
                    DecodificaBarCodeLotto(result, righeDocumento.Last().Articolo, righeDocumento.Last().Causale1_FlagQtaDisponibile);
                    DecodificaBarCodeMatricola(result, righeDocumento.Last().Articolo, righeDocumento.Last().Causale1_FlagQtaDisponibile);
                }
            }
            // The row list is attached after lot and serial decoding, so the caller gets the rows
            // and the decoded codes in one result.
            result.RigheDocumento = righeDocumento;
            return result;
        }

        /// <summary>
        /// Resolves the scanned lot code for an article and fills the lot fields of result. The
        /// lookup year normally comes from the document date, falling back to the registration date
        /// when that date is null. For a positive movement whose article has a lot numbering class
        /// with automatic loading, the lot parameters choose between the application date and the
        /// document date. Negative movements require an existing lot. Other movements propose the
        /// scanned code, and the stored id and year replace it when a match exists.
        /// </summary>
        private void DecodificaBarCodeLotto(
          BarCodeRigaResult result,
          string codiceArticolo,
          Segno flagQtaDisponibile)
        {
            // Does nothing unless lot handling is on and a lot code was scanned.
            if (Entity.Lotto && !string.IsNullOrWhiteSpace(Entity.BarCodeLotto))
            {
                // Removes the last character of the scanned code, so "ABC123X" becomes "ABC123"; a
                // one-character code leaves an empty lot code.
                string str = Entity.BarCodeLotto.Substring(0, Entity.BarCodeLotto.Length - 1);
                // Stays 0 only when the proposal setting matches neither case of the switch below,
                // and that 0 is then used for both the lookup and the result.
                int year = 0;
                ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli((EDIAbstractFactoryBase)base.AlbeTor, codiceArticolo);
                if (!string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneLotti))
                {
                    ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti((EDIAbstractFactoryBase)base.AlbeTor, prodottiArticoli.ClasseNumerazioneLotti);
                    // Automatic loading applies only to positive movements. Otherwise, and also
                    // when the article has no numbering class, the document-date rule applies.
                    if (flagQtaDisponibile == Segno.Positivo && classeNumerazioneLotti.CaricoAutomatico)
                    {
                        switch (AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>((EDIAbstractFactoryBase)base.AlbeTor, TipoDettaglio.Lotti, prodottiArticoli.ClasseNumerazioneLotti).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                year = UserContext.Current.DataApplicazione.Year;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                // Example: a null document date with a registration date in 2023
                                // gives year 2023.
                                year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                                break;
                        }
                    }
                    else
                        year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                }
                else
                    year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                // Looks up the lot by article, trimmed code and year; IsValid on the answer tells
                // whether that lot exists.
                AnagraficaLotto anagraficaLotto = AlbeTorCommon.GetAnagraficaLotto((EDIAbstractFactoryBase)base.AlbeTor, codiceArticolo, str, year);
                // Negative sign: only an existing lot can be used. When none is found, the
                // result's lot fields stay unset and a warning is added instead.
                if (flagQtaDisponibile == Segno.Negativo)
                {
                    if (((EntityDataInfoBase)anagraficaLotto).IsValid)
                    {
                        result.Lotto = anagraficaLotto.Lotto;
                        result.IdLotto = anagraficaLotto.IdLotto;
                        result.Anno = anagraficaLotto.Anno;
                    }
                    else
                        ((ResultEntity)result).MessageList.Add(new MessageItem("Il Lotto non è presente a gestionale.", -1, MessageType.Warning));
                }
                else
                {
                    // Other signs: the scanned code and computed year are returned even for a lot
                    // not yet stored. A match adds IdLotto and replaces Anno with the stored year.
                    result.Lotto = str;
                    result.Anno = year;
                    if (!((EntityDataInfoBase)anagraficaLotto).IsValid)
                        return;
                    result.IdLotto = anagraficaLotto.IdLotto;
                    result.Anno = anagraficaLotto.Anno;
                }
            }
        }

        /// <summary>
        /// Serial counterpart of DecodificaBarCodeLotto, with the same year choice,
        /// trailing-character trim and sign rules. It uses the serial numbering class and
        /// parameters and also returns the external serial. Both methods write result.Anno, and
        /// this one runs second, so its year is the one kept when both codes are present.
        /// </summary>
        private void DecodificaBarCodeMatricola(
          BarCodeRigaResult result,
          string codiceArticolo,
          Segno flagQtaDisponibile)
        {
            if (Entity.Matricola && !string.IsNullOrWhiteSpace(Entity.BarCodeMatricola))
            {
                // Same trim as the lot code: the last character is removed.
                string str = Entity.BarCodeMatricola.Substring(0, Entity.BarCodeMatricola.Length - 1);
                int year = 0;
                ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli((EDIAbstractFactoryBase)base.AlbeTor, codiceArticolo);
                if (!string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneMatricole))
                {
                    ClasseNumerazioneMatricole numerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole((EDIAbstractFactoryBase)base.AlbeTor, prodottiArticoli.ClasseNumerazioneMatricole);
                    if (flagQtaDisponibile == Segno.Positivo && numerazioneMatricole.CaricoAutomatico)
                    {
                        switch (AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>((EDIAbstractFactoryBase)base.AlbeTor, TipoDettaglio.Matricole, prodottiArticoli.ClasseNumerazioneMatricole).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                year = UserContext.Current.DataApplicazione.Year;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                                break;
                        }
                    }
                    else
                        year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                }
                else
                    year = (DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento).Year;
                AnagraficaMatricola anagraficaMatricola = AlbeTorCommon.GetAnagraficaMatricola((EDIAbstractFactoryBase)base.AlbeTor, codiceArticolo, str, year);
                // Negative sign requires an existing serial; a miss adds a warning and leaves the
                // serial fields unset.
                if (flagQtaDisponibile == Segno.Negativo)
                {
                    if (((EntityDataInfoBase)anagraficaMatricola).IsValid)
                    {
                        result.Matricola = anagraficaMatricola.Matricola;
                        result.IdMatricola = anagraficaMatricola.IdMatricola;
                        result.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
                        result.Anno = anagraficaMatricola.Anno;
                    }
                    else
                        ((ResultEntity)result).MessageList.Add(new MessageItem("La matricola non è presente a gestionale.", -1, MessageType.Warning));
                }
                else
                {
                    // Other signs propose the scanned serial and computed year, then take the
                    // stored id, external serial and year when a match exists.
                    result.Matricola = str;
                    result.Anno = year;
                    if (!((EntityDataInfoBase)anagraficaMatricola).IsValid)
                        return;
                    result.IdMatricola = anagraficaMatricola.IdMatricola;
                    result.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
                    result.Anno = anagraficaMatricola.Anno;
                }
            }
        }

        /// <summary>
        /// Copies the dialog entity into the row parameter object. The caller must pass the
        /// concrete type for the family (sales, purchase, receipt or movement), because the casts
        /// below depend on it. Family-specific fields are set first, then the fields shared by
        /// every family, ending with the import source.
        /// </summary>
        private void FillParametriResultRighe(
          RigaDocumentoCommonParamEntity parametriResultRighe)
        {
            switch (Entity.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.CicloPassivo:
                    // Agent and commission fields exist only on the sales parameters; both cycles
                    // then share the operative row fields below.
                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        ((RigaDocumentoVenditeParamEntity)parametriResultRighe).IdAgente = Entity.IdAgente;
                        ((RigaDocumentoVenditeParamEntity)parametriResultRighe).TipoProvvigioneAgente1 = Entity.TipoProvvigioneAgente1;
                        ((RigaDocumentoVenditeParamEntity)parametriResultRighe).TipoProvvigioneAgente2 = Entity.TipoProvvigioneAgente2;
                    }
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).Categoria = Entity.CategoriaCliFor;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).CambioDocumentoEDI = Entity.CambioDocumentoEDI;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).TipoAnagrafica = Entity.TipologiaAnagrafica;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).DataCompetenza = Entity.DataCompetenza;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).Proprieta = Entity.Proprieta;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).Divisa = Entity.Divisa;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).EsplosioneAutomaticaRAEE = Entity.EsplosioneAutomaticaRAEE;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).Commessa = Entity.Commessa;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).Sottocommessa = Entity.Sottocommessa;
                    // The price list date is the confirmed delivery date, else the requested
                    // delivery date, else the document date; for example, an empty confirmed date
                    // and a set requested date give the requested date. Without this option,
                    // invoices use the registration date and other documents use the document
                    // date.
                    if (Entity.DataListinoDaDataConsegna)
                    {
                        DateTime dataListino = Entity.DataPresConsConfermata;
                        if (DBHelper.IsNullDate(dataListino))
                            dataListino = Entity.DataPresConsRichiesta;
                        if (DBHelper.IsNullDate(dataListino))
                            dataListino = Entity.DataDocumento;
                        ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).DataListino = dataListino;
                    }
                    else
                        ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).DataListino = Entity.TipoDocumento == TipologiaDocumento.Fattura ? Entity.DataRegistrazione : Entity.DataDocumento;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).GestisciDescrizioniAggiuntive = Entity.GestisciDescrizioniAggiuntive;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).TipoGestioneDescrizioni = Entity.TipoGestioneDescrizioni;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).SoggettoDichiarazioneIntento = Entity.SoggettoDichiarazioneIntento;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).IdDichiarazione = Entity.IdDichiarazione;
                    ((Pellarex.Operativi.RigaDocumentoOperativoParamEntity)parametriResultRighe).IdDichiarazione2 = Entity.IdDichiarazione2;
                    break;
                case TipoFamigliaDocumento.Magazzino:
                    if (Entity.TipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        // Receipts with no customer (IdAnagrafica 0) take the default price list
                        // and VAT code from receipt settings. With a customer, only its category
                        // is set, and only when the customer record is valid.
                        if (Entity.IdAnagrafica == 0)
                        {
                            ParametriScontrini parametriScontrini = AlbeTorCommon.GetParametriScontrini((EDIAbstractFactoryBase)base.AlbeTor);
                            ((RigaScontrinoParamEntity)parametriResultRighe).IdListino = parametriScontrini.ListinoDefault;
                            ((RigaScontrinoParamEntity)parametriResultRighe).Iva = parametriScontrini.CodIva;
                        }
                        else
                        {
                            AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente((EDIAbstractFactoryBase)base.AlbeTor, Entity.IdAnagrafica);
                            if (((EntityDataInfoBase)anagraficaCliente).IsValid)
                                ((RigaScontrinoParamEntity)parametriResultRighe).Categoria = anagraficaCliente.Categoria;
                        }
                    }
                    ((RigaMovimentoParamEntity)parametriResultRighe).TipoControparte = Entity.TipoControparte;
                    break;
            }
            // Fields shared by every family, set after the family-specific ones.
            parametriResultRighe.TipoDocumento = Entity.TipoDocumento;
            parametriResultRighe.IdRiga = Entity.IdRiga;
            parametriResultRighe.Quantita = Entity.Quantita;
            parametriResultRighe.Deposito1 = Entity.Deposito1;
            parametriResultRighe.Causale1 = Entity.Causale1;
            parametriResultRighe.Causale1_MovimentoDaDepositoADeposito = Entity.Causale1_MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale1_FlagQtaDisponibile = Entity.Causale1_FlagQtaDisponibile;
            parametriResultRighe.Deposito2 = Entity.Deposito2;
            parametriResultRighe.Causale2 = Entity.Causale2;
            parametriResultRighe.Causale2_MovimentoDaDepositoADeposito = Entity.Causale2_MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale2_FlagQtaDisponibile = Entity.Causale2_FlagQtaDisponibile;
            parametriResultRighe.TipoFamiglia = Entity.TipoFamiglia;
            parametriResultRighe.DataRegistrazione = Entity.DataRegistrazione;
            parametriResultRighe.DataDocumento = Entity.DataDocumento;
            parametriResultRighe.IdAnagrafica = Entity.IdAnagrafica;
            parametriResultRighe.NumeroSconti = Entity.NumeroSconti;
            parametriResultRighe.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;
            // The import type is fixed to bar code for every family.
            parametriResultRighe.TipoImportazione = TipoImportazione.BarCode;
            parametriResultRighe.SchemaImportazione = Entity.SchemaImportazioneBarCode;
            // In automatic mode File carries the scanned bar code; in any other mode it carries
            // the file text.
            if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.Automatica)
            {
                parametriResultRighe.File = Entity.BarCode;
            }
            else
            {
                parametriResultRighe.File = Entity.TestoFile;
            }
        }
    }
}
