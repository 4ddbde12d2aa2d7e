/*
 * Runs a bulk-edit screen for article master data. Read copies company settings onto the entity,
 * and the Refresh action fills a temporary table of products from a stored procedure.
 * ReplicaValore copies one value into one column of the selected rows of that temporary table.
 * Save writes the selected rows back to the article tables inside one transaction. Every query
 * keys on IsSelected differing from the Unselected marker, so only rows the user selected are
 * touched. ReplicaValore changes only the temporary table named by
 * Entity.ProdottidaModificare.TableName and flags rows Modified; the article tables change only on
 * Save.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using System.Text;
using System.Reflection;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Derives from ActionViewEngineBase, which supplies mEntity, AlbeTor, CreateTempTableSP and
    /// Refresh used below; this class adds the reading of defaults and the named actions.
    /// </summary>
    public class ModificheMassiveProdottiEngine : EstroAF.Engines.ActionViewEngineBase
    {

        /// <summary>
        /// Protected, so only a derived class can invoke it; itemName is handed unchanged to the
        /// base constructor.
        /// </summary>
        protected ModificheMassiveProdottiEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the base entity; the cast throws InvalidCastException if mEntity holds
        /// another entity type and yields null when mEntity is null.
        /// </summary>
        protected ModificheMassiveProdottiEntity Entity
        {
            get { return (ModificheMassiveProdottiEntity)mEntity; }
        }

        /// <summary>
        /// Calls the base read first so Entity is populated, then copies company settings onto it
        /// and defaults the article kind.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            // The discount count comes from the sales parameters and is narrowed to int by an
            // explicit cast.
            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.NumeroSconti = (int)parametriAziendaVendite.NumeroScontiVendita;

            // Default article kind; Save picks its queries by this value, and with Prodotto it
            // updates three tables.
            Entity.TipoProdotto = TipoArticolo.Prodotto;

            return Entity;
        }

        /// <summary>
        /// Dispatches on actionName: Refresh returns at once with the new temp table, ReplicaValore
        /// and Save break out and return the shared resultEntity, and any other name returns null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();
            List<string> messageList = new List<string>();
            switch (actionName)
            {
                case "Refresh":
                    {
                        // The stored procedure parameters come from the entity's own Refresh set;
                        // the resulting temp table, with rows of type ProdottidaModificare, is
                        // returned as the result's data.
                        DataParameters parameters = Entity.GetDataParameters("Refresh");
                        TempTable tempTable = CreateTempTableSP<ProdottidaModificare>("ProdottidaModificare", "STDProdottidaModificare", parameters, "Prodotto");
                        resultEntity.Data.Add(tempTable);

                        return resultEntity;
                    }
                case "ReplicaValore":
                    {
                        #region Replica Operazioni
                        // Connection used for both temp-table UPDATEs of this action.
                        DataDB _pregroup = DataDBFactory.DBCreate();

                        StringBuilder parametroQuery1 = new StringBuilder();

                        DataParameters parameters1 = new DataParameters();

                        // The supplier name is handled apart: besides the displayed value, the
                        // linked column named by NomeLinkDataValueDaModificare receives
                        // ValoreLinkDataValueDaModificare in the same UPDATE.
                        if(Entity.NomeProprietaDaModificare == "RagioneSocialeFornitore")
                        {
                            // Both values are typed with GetColumnType, which reads the type of
                            // the NomeProprietaDaModificare property, not of the linked one.
                            parameters1.Add(new DataParameter("@ValoreCampoLikedDataValue", GetColumnType(), Entity.ValoreLinkDataValueDaModificare));
                            parameters1.Add(new DataParameter("@ValoreCampo", GetColumnType(), Entity.ValoreProprietaDaModificare));
                            // Target rows are those whose IsSelected differs from Unselected, and
                            // each updated row is stamped Modified in TempTableColumnState.
                            parameters1.Add(new DataParameter("@IsSelectedUnSelected", DataType.String, TempTableColumnIsSelected.Unselected));
                            parameters1.Add(new DataParameter("@TempTableColumnState", DataType.String, TempTableColumnState.Modified));
                            // The linked column name is spliced into the SQL text, so it is first
                            // checked against the public instance properties of
                            // ProdottidaModificare; a null name becomes empty and fails the check,
                            // and the error message is returned with no data.
                            if (typeof(ProdottidaModificare).GetProperty(Entity.NomeLinkDataValueDaModificare ?? string.Empty, BindingFlags.Instance | BindingFlags.Public) == null)
                            {
                                resultEntity.MessageList.Add(new MessageItem("Campo non valido: " + Entity.NomeLinkDataValueDaModificare, -1, MessageType.Error));
                                return resultEntity;
                            }
                            // Produces, for example, UPDATE <table> SET RagioneSocialeFornitore =
                            // @ValoreCampo, <link> = @ValoreCampoLikedDataValue ,
                            // TempTableColumnState = @TempTableColumnState WHERE IsSelected <>
                            // @IsSelectedUnSelected.
                            parametroQuery1.AppendFormat("UPDATE {0} SET {1} = @ValoreCampo, {2} = @ValoreCampoLikedDataValue , ", Entity.ProdottidaModificare.TableName, Entity.NomeProprietaDaModificare, Entity.NomeLinkDataValueDaModificare);
                            parametroQuery1.Append("TempTableColumnState = @TempTableColumnState ");
                            parametroQuery1.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
                        }
                        else
                        {
                            // Generic case: only the column named by NomeProprietaDaModificare
                            // gets the value, and the AND clauses added below narrow the rows to
                            // those where the field applies.
                            parameters1.Add(new DataParameter("@ValoreCampo", GetColumnType(), Entity.ValoreProprietaDaModificare));
                            parameters1.Add(new DataParameter("@IsSelectedUnSelected", DataType.String, TempTableColumnIsSelected.Unselected));
                            parameters1.Add(new DataParameter("@TempTableColumnState", DataType.String, TempTableColumnState.Modified));
                            parametroQuery1.AppendFormat("UPDATE {0} SET {1} = @ValoreCampo, TempTableColumnState = @TempTableColumnState ", Entity.ProdottidaModificare.TableName, Entity.NomeProprietaDaModificare);
                            parametroQuery1.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                            // Each case adds a guard on other columns of the same row so dependent
                            // fields stay consistent; for instance MaterialeConai is written only
                            // where SoggettoConai is set, while SoggettoConai is written only
                            // where MaterialeConai is empty.
                            switch (Entity.NomeProprietaDaModificare)
                            {
                                // VAT-on-margin codes are written only on rows with IvaAlMargine
                                // enabled.
                                case "CodIvaAlMargineVen":
                                case "CodIvaAlMargineAcq":
                                    parametroQuery1.Append("AND IvaAlMargine <> 0 ");
                                    break;

                                case "SoggettoConai":
                                    parametroQuery1.Append("AND ISNULL(MaterialeConai,'') = '' ");
                                    break;

                                case "MaterialeConai":
                                    parametroQuery1.Append("AND SoggettoConai <> 0 ");
                                    break;

                                // A subcentre is written only where its parent cost centre is
                                // non-empty; ISNULL makes NULL count as empty.
                                case "SottocentroCostoVendite":
                                    parametroQuery1.Append("AND ISNULL(CentroCostoVendite,'') <> '' ");
                                    break;

                                case "SottocentroCostoAcquisti":
                                    parametroQuery1.Append("AND ISNULL(CentroCostoAcquisti,'') <> '' ");
                                    break;

                                // Units of measure are left unchanged on rows with
                                // GestitoMatricole set.
                                case "UnitaMisuraVendite":
                                case "UnitaMisuraAcquisto":
                                    parametroQuery1.Append("AND GestitoMatricole = 0 ");
                                    break;

                                // The production type may change only while it is still 0 or the
                                // product has no movements.
                                case "TipoArticoloProduzione":
                                    parametroQuery1.Append("AND (TipoArticoloProduzione = 0 OR ProdottoMovimentato = 0) ");
                                    break;

                                // Provenienza is written only on rows with a non-zero production
                                // type.
                                case "Provenienza":
                                    parametroQuery1.Append("AND TipoArticoloProduzione <> 0 ");
                                    break;

                                // A standard lot quantity is written only where the matching
                                // requirement type equals 2; the block after the UPDATE enforces
                                // the reverse rule.
                                case "QuantitaLottoStandardAcquisto":
                                    parametroQuery1.Append("AND TipoFabbisognoAcquisto = 2 ");
                                    break;

                                case "QuantitaLottoStandardProduzione":
                                    parametroQuery1.Append("AND TipoFabbisognoProduzione = 2 ");
                                    break;

                                case "QuantitaLottoStandardTerzista":
                                    parametroQuery1.Append("AND TipoFabbisognoTerzista = 2 ");
                                    break;

                                // Excluding a row from Intrastat is allowed only when all its
                                // Intrastat fields are empty and the mass ratio is 0.
                                case "NonGenerareDatiIntrastat":
                                    parametroQuery1.Append("AND RapportoPesoKGMassaNetta = 0");
                                    parametroQuery1.Append("AND ISNULL(CodNomenclatura,'') = '' ");
                                    parametroQuery1.Append("AND ISNULL(CodPaeseOrigine,'') = '' ");
                                    parametroQuery1.Append("AND ISNULL(CodUnMisSupp,'') = '' ");
                                    parametroQuery1.Append("AND ISNULL(ProvOrigine,'') = '' ");
                                    parametroQuery1.Append("AND ISNULL(CodServizioCPA,'') = '' ");
                                    break;

                                // Conversely, Intrastat fields are written only on rows that still
                                // generate Intrastat data.
                                case "CodNomenclatura":
                                case "CodPaeseOrigine":
                                case "CodUnMisSupp":
                                case "ProvOrigine":
                                case "CodServizioCPA":
                                case "RapportoPesoKGMassaNetta":
                                    parametroQuery1.Append("AND NonGenerareDatiIntrastat = 0 ");
                                    break;

                                // NonStampareNoteEsplose is written only where automatic note
                                // explosion is on.
                                case "NonStampareNoteEsplose":
                                    parametroQuery1.Append("AND EsplodiNoteInAutomatico <> 0 ");
                                    break;

                            }
                        }
                        // Runs the built UPDATE on the temp table; a property name with no case
                        // above adds no guard, so every selected row is updated.
                        _pregroup.ExecuteCommand(parametroQuery1.ToString(), parameters1);

                        string ifDateNull;
                        // Setting a requirement type to any value other than 2 also zeroes its
                        // standard lot quantity, matching the guard that allows that quantity only
                        // when the type is 2. Example: setting TipoFabbisognoProduzione to 1 runs
                        // a second UPDATE that sets QuantitaLottoStandardProduzione = 0 on every
                        // selected row.
                        if (Entity.NomeProprietaDaModificare == "TipoFabbisognoAcquisto" || Entity.NomeProprietaDaModificare == "TipoFabbisognoProduzione" || Entity.NomeProprietaDaModificare == "TipoFabbisognoTerzista")
                        {
                            if ((int)Entity.ValoreProprietaDaModificare != 2)
                            {
                                StringBuilder parametroQuery4 = new StringBuilder();
                                DataParameters parameters4 = new DataParameters();
                                // The zero is sent as Decimal whatever the target column's own
                                // type.
                                parameters4.Add(new DataParameter("@ValoreCampo", DataType.Decimal, 0));
                                parameters4.Add(new DataParameter("@IsSelectedUnSelected", DataType.String, TempTableColumnIsSelected.Unselected));
                                parameters4.Add(new DataParameter("@TempTableColumnState", DataType.String, TempTableColumnState.Modified));
                                // The switch below always assigns ifDateNull, because the outer
                                // condition admits only the three names it handles.
                                ifDateNull = "";

                                switch (Entity.NomeProprietaDaModificare)
                                {
                                    case "TipoFabbisognoAcquisto":
                                        ifDateNull = "QuantitaLottoStandardAcquisto";
                                        break;
                                    case "TipoFabbisognoProduzione":
                                        ifDateNull = "QuantitaLottoStandardProduzione";
                                        break;
                                    case "TipoFabbisognoTerzista":
                                        ifDateNull = "QuantitaLottoStandardTerzista";
                                        break;
                                }
                                parametroQuery4.AppendFormat("UPDATE {0} SET {1} = @ValoreCampo, TempTableColumnState = @TempTableColumnState ", Entity.ProdottidaModificare.TableName, ifDateNull);
                                parametroQuery4.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                                _pregroup.ExecuteCommand(parametroQuery4.ToString(), parameters4);
                            }
                        }

                        // Refreshes the entity's temp table through the base class after the
                        // direct SQL changes, then returns it as the result's data.
                        base.Refresh(Entity.ProdottidaModificare);

                        resultEntity.Data.Add(Entity.ProdottidaModificare);
                        #endregion
                        break;
                    }

                case "Save":
                    {
                        // Builds up to three UPDATE ... FROM joins from the temp table to the
                        // article tables, one per target table: Prodotto uses all three, Servizio
                        // uses the master and Intrastat tables, and Kit uses only the master
                        // table.
                        StringBuilder parametroQueryA1 = new StringBuilder();
                        StringBuilder parametroQueryA2 = new StringBuilder();
                        StringBuilder parametroQueryA3 = new StringBuilder();

                        DataParameters parameters = new DataParameters();

                        #region Query ProdottidaModificare Prodotto

                        // One parameter set serves every query of the save; each query filters on
                        // selected rows, and the master-table query also sets Utente to the
                        // current user.
                        parameters.Add(new DataParameter("IsSelectedUnSelected", DataType.String, TempTableColumnIsSelected.Unselected));
                        parameters.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));

                        // Time of day without zero padding; for example 9 h 5 min 7 s 42 ms gives
                        // 9:5:7.42. It is appended after the application date to form
                        // UltimaModifica.
                        string parameterValue = DateTime.Now.Hour + ":" + DateTime.Now.Minute + ":" + DateTime.Now.Second + "." + DateTime.Now.Millisecond;

                        #region Prodotto
                        switch (Entity.TipoProdotto)
                        {
                            case TipoArticolo.Prodotto:
                                parametroQueryA1.Clear();

                                parametroQueryA1.Append("UPDATE A ");
                                parametroQueryA1.Append("SET CodIva = Tmp.Iva, CodUnMisBase = Tmp.UnitaMisura, CodFamiglia = Tmp.Famiglia, CodClasse = Tmp.Classe, CodNatura = Tmp.Natura, ");
                                parametroQueryA1.Append("CodMarca = Tmp.Marca, CodModello = Tmp.Modello, CodMerc = Tmp.CatMerc, CodStat = Tmp.CatStat, CodCategoriaVal = Tmp.CatVal, ");
                                parametroQueryA1.Append("CodCatProvvArt = Tmp.CatProvv, CodReparto = Tmp.Reparto, CodCatScontoArt = Tmp.CatScontoCliente, CodUnMisVend = Tmp.UnitaMisuraVendite, ");
                                parametroQueryA1.Append("CodContoVend = Tmp.ContropartitaVend, PrezzoVendita = Tmp.PrezzoVendita, ScontoAValore = Tmp.ScontoAValoreVendite, ScontoAValoreAcq = Tmp.ScontoAValoreAcquisti, ");
                                parametroQueryA1.Append("CodCatScontoArtFornitore = Tmp.CatScontoFornitore, CodUnMisAcq = Tmp.UnitaMisuraAcquisto, CodContoAcq = Tmp.ContropartitaAcq, IdFornitore = Tmp.idFornitore, ");
                                parametroQueryA1.Append("PercSconto1 = Tmp.PercentualeScontoVendite1, PercSconto2 = Tmp.PercentualeScontoVendite2, PercSconto3 = Tmp.PercentualeScontoVendite3, PercSconto4 = Tmp.PercentualeScontoVendite4, ");
                                parametroQueryA1.Append("PercSconto1Acq = Tmp.PercentualeScontoAcquisti1, PercSconto2Acq = Tmp.PercentualeScontoAcquisti2, PercSconto3Acq = Tmp.PercentualeScontoAcquisti3, PercSconto4Acq = Tmp.PercentualeScontoAcquisti4, ");
                                parametroQueryA1.Append("CodContoAnaVenComDefault = Tmp.CodContoAnaVenComDefault, CodContoANACdcVen = Tmp.CodContoANACdcVen, CodContoAnaAcqComDefault= Tmp.CodContoAnaAcqComDefault, CodContoANACdcAcq = Tmp.CodContoANACdcAcq, FineValidita = Tmp.FineValidita, ");
                                parametroQueryA1.Append("IvaAlMargine = TMP.IvaAlMargine, CodIvaAlMargineAcq = TMP.CodIvaAlMargineAcq, CodIvaAlMargineVen = TMP.CodIvaAlMargineVen, FlagSoggettoConai = TMP.SoggettoConai, CodMaterialeConai = TMP.MaterialeConai, ");
                                parametroQueryA1.Append("CodCDCAcq = TMP.CentroCostoAcquisti, CodSottoCDCAcq = TMP.SottocentroCostoAcquisti, CodCDCVen = TMP.CentroCostoVendite, CodSottoCDCVen = TMP.SottocentroCostoVendite, ");
                                parametroQueryA1.Append("CostoAcquisto = TMP.CostoAcquisto, CostoStandard = TMP.CostoStandard, EsplodiNoteInAutomatico = TMP.EsplodiNoteInAutomatico, NonStampareNoteEsplose = TMP.NonStampareNoteEsplose, PesoLordo = TMP.PesoLordo, PesoNetto = TMP.PesoNetto, ");
                                parametroQueryA1.Append("TipoArticoloProduzione = TMP.TipoArticoloProduzione, RapportoPesoKGMassaNetta = TMP.RapportoPesoKGMassaNetta, ");
                                // UltimaModifica is written as a literal: the application year,
                                // then month and day padded to two digits, a space and the time
                                // built above; for example month 3 and day 5 give 0305 after the
                                // year. The date part comes from the application date, while the
                                // time part comes from the system clock.
                                parametroQueryA1.AppendFormat("Utente = @Utente, UltimaModifica = '{0}' ", UserContext.Current.DataApplicazione.Year + UserContext.Current.DataApplicazione.Month.ToString().PadLeft(2, '0') + UserContext.Current.DataApplicazione.Day.ToString().PadLeft(2, '0') + " " + parameterValue);
                                // Only temp rows that are selected and have a matching CodArt are
                                // changed; temp rows with no counterpart in MAGanagraficaArticoli
                                // are skipped by the inner join.
                                parametroQueryA1.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA1.Append("INNER JOIN MAGanagraficaArticoli AS A ");
                                parametroQueryA1.Append("ON Tmp.Prodotto = A.CodArt ");
                                parametroQueryA1.Append("WHERE IsSelected <> @IsSelectedUnSelected ");


                                //Dati Intra
                                parametroQueryA2.Clear();
                                // Intrastat fields go to MAGArticoliDatiIntra; articles without a
                                // row there get no update, because the join is inner.
                                parametroQueryA2.Append("UPDATE ADI ");
                                parametroQueryA2.Append("SET NonGenerareDatiIntrastat = TMP.NonGenerareDatiIntrastat, CodNomenclatura = TMP.CodNomenclatura, CodPaeseOrigine = TMP.CodPaeseOrigine, CodUnMisSupp = TMP.CodUnMisSupp, ProvOrigine = TMP.ProvOrigine ");
                                parametroQueryA2.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA2.Append("INNER JOIN MAGArticoliDatiIntra ADI ");
                                parametroQueryA2.Append("ON Tmp.Prodotto = ADI.CodArt ");
                                parametroQueryA2.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                                //Produzione
                                parametroQueryA3.Clear();
                                // Production settings go to MAGArticoliProduzione, again through
                                // an inner join on CodArt.
                                parametroQueryA3.Append("UPDATE AP ");
                                parametroQueryA3.Append("SET CodDepProvenienza = TMP.DepositoProvenienza, UnMisLT = TMP.UnitaMisuraLeadTime, LeadTimePrd = TMP.LeadTimeProduzione, UnMisCorrLT = TMP.UnitaMisuraFattoreCorrezioneLeadTime, CorrezioneLT = TMP.CorrezioneLT, ");
                                parametroQueryA3.Append("MoltiplicaLT = TMP.MoltiplicaFabbisognoPerLeadTime, PercScarto = TMP.PercentualeScarto, PercSfrido = TMP.PercentualeSfrido, Provenienza = TMP.Provenienza, QtaLottoStdAcq = TMP.QuantitaLottoStandardAcquisto, QtaLottoStdPrd = TMP.QuantitaLottoStandardProduzione, ");
                                parametroQueryA3.Append("QtaLottoStdTer = TMP.QuantitaLottoStandardTerzista, TipoFabbAcq = TMP.TipoFabbisognoAcquisto, TipoFabbPrd = TMP.TipoFabbisognoProduzione, TipoFabbTer = TMP.TipoFabbisognoTerzista  ");
                                parametroQueryA3.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA3.Append("INNER JOIN MAGArticoliProduzione AS AP ");
                                parametroQueryA3.Append("ON Tmp.Prodotto = AP.CodArt ");
                                parametroQueryA3.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                                break;
                            #endregion
                            #region Servizio
                            // Services write a smaller set of master fields plus CodCatServizi,
                            // and their purchase unit comes from the base unit column
                            // Tmp.UnitaMisura.
                            case TipoArticolo.Servizio:
                                parametroQueryA1.Clear();

                                parametroQueryA1.Append("UPDATE A ");
                                parametroQueryA1.Append("SET CodIva = Tmp.Iva, CodUnMisBase = Tmp.UnitaMisura, CodStat = Tmp.CatStat, ");
                                parametroQueryA1.Append("CodCatProvvArt = Tmp.CatProvv, CodCatServizi = Tmp.CodCatServizi , CodCatScontoArt = Tmp.CatScontoCliente, CodUnMisVend = Tmp.UnitaMisuraVendite, ");
                                parametroQueryA1.Append("CodContoVend = Tmp.ContropartitaVend, PrezzoVendita = Tmp.PrezzoVendita, ScontoAValore = Tmp.ScontoAValoreVendite, ScontoAValoreAcq = Tmp.ScontoAValoreAcquisti, ");
                                parametroQueryA1.Append("CodCatScontoArtFornitore = Tmp.CatScontoFornitore, CodUnMisAcq = Tmp.UnitaMisura, CodContoAcq = Tmp.ContropartitaAcq, IdFornitore = Tmp.idFornitore, ");
                                parametroQueryA1.Append("PercSconto1 = Tmp.PercentualeScontoVendite1, PercSconto2 = Tmp.PercentualeScontoVendite2, PercSconto3 = Tmp.PercentualeScontoVendite3, PercSconto4 = Tmp.PercentualeScontoVendite4, ");
                                parametroQueryA1.Append("PercSconto1Acq = Tmp.PercentualeScontoAcquisti1, PercSconto2Acq = Tmp.PercentualeScontoAcquisti2, PercSconto3Acq = Tmp.PercentualeScontoAcquisti3, PercSconto4Acq = Tmp.PercentualeScontoAcquisti4, ");
                                parametroQueryA1.Append("CodContoAnaVenComDefault = Tmp.CodContoAnaVenComDefault, CodContoANACdcVen = Tmp.CodContoANACdcVen, CodContoAnaAcqComDefault= Tmp.CodContoAnaAcqComDefault, CodContoANACdcAcq = Tmp.CodContoANACdcAcq, ");
                                parametroQueryA1.Append("FineValidita = Tmp.FineValidita, ");
                                parametroQueryA1.AppendFormat("Utente = @Utente, UltimaModifica = '{0}' ", UserContext.Current.DataApplicazione.Year + UserContext.Current.DataApplicazione.Month.ToString().PadLeft(2, '0') + UserContext.Current.DataApplicazione.Day.ToString().PadLeft(2, '0') + " " + parameterValue);
                                parametroQueryA1.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA1.Append("INNER JOIN MAGanagraficaArticoli AS A ");
                                parametroQueryA1.Append("ON Tmp.Prodotto = A.CodArt ");
                                parametroQueryA1.Append("WHERE IsSelected <> @IsSelectedUnSelected ");

                                //Dati Intra
                                parametroQueryA2.Clear();
                                parametroQueryA2.Append("UPDATE ADI ");
                                // For services only the Intrastat exclusion flag and
                                // CodServizioCPA are written.
                                parametroQueryA2.Append("SET NonGenerareDatiIntrastat = TMP.NonGenerareDatiIntrastat, CodServizioCPA = TMP.CodServizioCPA ");
                                parametroQueryA2.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA2.Append("INNER JOIN MAGArticoliDatiIntra ADI ");
                                parametroQueryA2.Append("ON Tmp.Prodotto = ADI.CodArt ");
                                parametroQueryA2.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
                                break;
                            #endregion
                            #region Kit
                            // Kits update only the master table; as with services, the purchase
                            // unit takes the base unit.
                            case TipoArticolo.Kit:
                                parametroQueryA1.Clear();

                                parametroQueryA1.Append("UPDATE A ");
                                parametroQueryA1.Append("SET CodIva = Tmp.Iva, CodUnMisBase = Tmp.UnitaMisura, ");
                                parametroQueryA1.Append("CodUnMisVend = Tmp.UnitaMisuraVendite, CodContoVend = Tmp.ContropartitaVend, ScontoAValore = Tmp.ScontoAValoreVendite, ScontoAValoreAcq = Tmp.ScontoAValoreAcquisti, ");
                                parametroQueryA1.Append("CodUnMisAcq = Tmp.UnitaMisura, CodContoAcq = Tmp.ContropartitaAcq, PrezzoVendita = Tmp.PrezzoVendita, IdFornitore = Tmp.idFornitore, ");
                                parametroQueryA1.Append("PercSconto1 = Tmp.PercentualeScontoVendite1, PercSconto2 = Tmp.PercentualeScontoVendite2, PercSconto3 = Tmp.PercentualeScontoVendite3, PercSconto4 = Tmp.PercentualeScontoVendite4, ");
                                parametroQueryA1.Append("PercSconto1Acq = Tmp.PercentualeScontoAcquisti1, PercSconto2Acq = Tmp.PercentualeScontoAcquisti2, PercSconto3Acq = Tmp.PercentualeScontoAcquisti3, PercSconto4Acq = Tmp.PercentualeScontoAcquisti4, ");
                                parametroQueryA1.Append("CodContoAnaVenComDefault = Tmp.CodContoAnaVenComDefault, CodContoANACdcVen = Tmp.CodContoANACdcVen, CodContoAnaAcqComDefault= Tmp.CodContoAnaAcqComDefault, CodContoANACdcAcq = Tmp.CodContoANACdcAcq, ");
                                parametroQueryA1.Append("FineValidita = Tmp.FineValidita, ");
                                parametroQueryA1.AppendFormat("Utente = @Utente, UltimaModifica = '{0}' ", UserContext.Current.DataApplicazione.Year + UserContext.Current.DataApplicazione.Month.ToString().PadLeft(2, '0') + UserContext.Current.DataApplicazione.Day.ToString().PadLeft(2, '0') + " " + parameterValue);
                                parametroQueryA1.AppendFormat("FROM {0} Tmp ", Entity.ProdottidaModificare.TableName);
                                parametroQueryA1.Append("INNER JOIN MAGanagraficaArticoli AS A ");
                                parametroQueryA1.Append("ON Tmp.Prodotto = A.CodArt ");
                                parametroQueryA1.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
                                #endregion
                                break;
                        }
                        #endregion

                        // A separate connection holds the transaction, so every query of the save
                        // shares one unit of work.
                        DataDB dataDB = DataDBFactory.DBCreate();

                        try
                        {
                            dataDB.Open();

                            dataDB.BeginTransaction();

                            // The master-table update always runs first, then the extra tables for
                            // the article kind; with Kit no extra query runs.
                            dataDB.ExecuteCommand(parametroQueryA1.ToString(), parameters);
                            switch (Entity.TipoProdotto)
                            {
                                case TipoArticolo.Prodotto:
                                    dataDB.ExecuteCommand(parametroQueryA2.ToString(), parameters);
                                    dataDB.ExecuteCommand(parametroQueryA3.ToString(), parameters);
                                    break;
                                case TipoArticolo.Servizio:
                                    dataDB.ExecuteCommand(parametroQueryA2.ToString(), parameters);
                                    break;
                            }

                            // The commit is reached only if every query succeeded, and the success
                            // message is added after it.
                            dataDB.CommitTransaction();

                            resultEntity.MessageList.Add(new MessageItem("Operazione avvenuta con successo", -1, MessageType.Info));
                        }
                        catch (Exception e)
                        {
                            // Rollback is attempted only while a transaction is active.
                            if (dataDB.IsTranctionActive)
                            {
                                dataDB.RollbackTransaction();
                            }

                            // The error text appends e.InnerException; when there is none, only
                            // the prefix is shown.
                            resultEntity.MessageList.Add(new MessageItem("Sono avvenuti degli errori: " + e.InnerException, -1, MessageType.Error));
                        }
                        finally
                        {
                            // Closes the connection on every path, after either commit or
                            // rollback.
                            dataDB.Close();
                        }

                        break;
                    }

                // Unknown action names return null rather than an empty ResultEntity, so callers
                // must handle null.
                default:
                    return null;
            }

            return resultEntity;
        }

        /// <summary>
        /// Maps the CLR type of the property named by NomeProprietaDaModificare to a database
        /// DataType. The name must match a public instance property of ProdottidaModificare;
        /// otherwise GetProperty returns null and reading PropertyType throws
        /// NullReferenceException.
        /// </summary>
        private DataType GetColumnType()
        {
            return DBHelper.GetDbColumnType(typeof(ProdottidaModificare).GetProperty(Entity.NomeProprietaDaModificare, BindingFlags.Instance | BindingFlags.Public).PropertyType);
        }
    }
}
