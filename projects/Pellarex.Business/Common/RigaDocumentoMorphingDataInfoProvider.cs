/*
 * Builds a RigaDocumentoMorphingResult for one document row from two SQL reads whose tables are
 * picked by the document family. The first read returns the row itself, enriched with item, lot,
 * serial, depot and causal flags. The second returns its movement details. CreateEDI creates the
 * result through an overridable factory and stores it in mEntityInstance, then
 * FillRigaDocumentoMorphing writes both reads into that shared instance, so the instance must
 * exist before filling. The detail read first looks in the SSTTrasformazioneDocumenti staging
 * tables when a transformation id is given, and falls back to the live movement and evasion tables
 * when there is none or it yields no rows. Query text is assembled from fixed fragments and table
 * names, while the document, row and transformation ids go in as typed parameters.
 */
namespace Pellarex.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Pellarex.Enum;
    using EstroAF;
    using EstroAF.Engines;
    using EstroAF.Factories;

    public class RigaDocumentoMorphingDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Result being built by the current CreateEDI call, shared with FillRigaDocumentoMorphing
        /// and replaced on every call, so a provider instance holds only the most recent result.
        /// </summary>
        protected RigaDocumentoMorphingResult mEntityInstance;

        /// <summary>
        /// The EDI name is ignored: every request to this provider resolves to
        /// RigaDocumentoMorphingResult.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaDocumentoMorphingResult);
        }

        /// <summary>
        /// Declares the parameter type that CreateEDI later expects to find in EDIParam.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaDocumentoMorphingParamEntity);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // EDIParam must be a RigaDocumentoMorphingParamEntity; with any other type the as cast
            // gives null and the fill step fails on its first property read.
            RigaDocumentoMorphingParamEntity lParamEntity = this.EDIParam as RigaDocumentoMorphingParamEntity;
            // The instance is created and stored before filling because FillRigaDocumentoMorphing
            // writes straight into mEntityInstance instead of returning values.
            this.mEntityInstance = this.CreateEntityInstance();
            this.FillRigaDocumentoMorphing(lParamEntity);
            return this.mEntityInstance;
        }

        /// <summary>
        /// Override point for subclasses that need a derived result type; whatever it returns is
        /// what the fill step populates and CreateEDI returns.
        /// </summary>
        protected virtual RigaDocumentoMorphingResult CreateEntityInstance()
        {
            return new RigaDocumentoMorphingResult();
        }

        /// <summary>
        /// Maps the document type to its family for each read and passes the ids through; the row
        /// and the details are read independently, each through its own DataDB from DataDBFactory.
        /// </summary>
        protected virtual void FillRigaDocumentoMorphing(RigaDocumentoMorphingParamEntity parametri)
        {
            this.mEntityInstance.RigaDocumento = this.LeggiRigaDocumento(
                parametri.IdDocumento,
                parametri.IdRiga,
                UtilityGestionale.TipoFamiglia(parametri.TipoDocumento));
            // The transformation id, cross-area and edit flags affect only the detail read;
            // LeggiDettagliDocumento shows how each one changes the query.
            this.mEntityInstance.DettagliMovimentazione = this.LeggiDettagliDocumento(
                parametri.IdDocumento,
                parametri.IdRiga,
                UtilityGestionale.TipoFamiglia(parametri.TipoDocumento),
                parametri.IdTrasformazioneDocumenti,
                parametri.CrossArea,
                parametri.Modifica);
        }

        /// <summary>
        /// Reads the row, or for production the document header, with flags from the item master,
        /// lot and serial numbering classes, Intrastat data and bill of materials. It also reads
        /// the causal and depot of detail 1 and, outside production, of detail 2. Every join is
        /// LEFT, so the row still comes back when its item or details are missing, with the ISNULL
        /// columns defaulting to 0 or an empty string.
        /// </summary>
        private RigaDocumentoBase LeggiRigaDocumento(int idDocumento, int idRiga, TipoFamigliaDocumento tipoFamiglia)
        {
            StringBuilder lSBld = new StringBuilder();
            DataDB lDB = DataDBFactory.DBCreate();

            // {R} and {D} are placeholders, replaced with the family's table names only after the
            // whole text has been built.
            lSBld.Append("SELECT DISTINCT R.*,");
            // Joined columns carry a Causale1_, Deposito1_ prefix or a numeric suffix so that the
            // values of the two details stay distinguishable from each other and from R.*.
            lSBld.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, ");
            lSBld.Append("Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, ");

            // Production has no second detail, so the Dettaglio2, Causale2 and Deposito2 columns
            // are added only here. They must stay in step with the joins added under the same
            // condition below.
            if (tipoFamiglia != TipoFamigliaDocumento.Produzione)
            {
                lSBld.Append("Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
                lSBld.Append("Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
                lSBld.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, ");

                lSBld.Append("Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
                lSBld.Append("Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            }

            // NoMagazzino is inverted: 0 gives 1 and 1 gives 0. Anything else, including NULL when
            // no item row matches, gives 0, so a row counts as a stock row only when its item
            // explicitly has NoMagazzino = 0.
            lSBld.Append("IsRigaDiMagazzino = CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END, ");
            lSBld.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, ");
            lSBld.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            lSBld.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            lSBld.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            lSBld.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            lSBld.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria,0) as MatricolaEsternaObbligatoria, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            lSBld.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            lSBld.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            lSBld.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            lSBld.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            // In the C# string, '''' becomes a SQL literal holding one quote character, used as
            // the NULL substitute. With no PRDDistintaTesta row the CASE yields 0, and with a
            // matching CodDistinta it yields 1. TipoDistinta is the last select column, so it has
            // no trailing comma before FROM.
            lSBld.Append("IsDistintaBase = CONVERT(BIT,CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END), ");
            lSBld.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");

            lSBld.Append("FROM {R} R ");

            if (tipoFamiglia == TipoFamigliaDocumento.Produzione)
            {
                // For production the detail hangs off the header, so detail 1 is matched on IdRiga
                // = 1 whatever the row in R.
                lSBld.Append("LEFT JOIN {D} As Dettaglio1 ON R.IdDoc = Dettaglio1.IdDoc AND Dettaglio1.IdRiga = 1 AND Dettaglio1.NrDettaglio = 1 ");
            }
            else
            {
                lSBld.Append("LEFT JOIN {D} As Dettaglio1 ON R.IdDoc = Dettaglio1.IdDoc AND R.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1 ");
            }

            lSBld.Append("LEFT JOIN MAGCausaliMagazzino As Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
            lSBld.Append("LEFT JOIN MAGDepositi As Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");

            if (tipoFamiglia != TipoFamigliaDocumento.Produzione)
            {
                lSBld.Append("LEFT JOIN {D} As Dettaglio2 ON R.IdDoc = Dettaglio2.IdDoc AND R.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2 ");
                lSBld.Append("LEFT JOIN MAGCausaliMagazzino As Causale2 ON Dettaglio2.CodCausale = Causale2.CodCausale ");
                lSBld.Append("LEFT JOIN MAGDepositi As Deposito2 ON Dettaglio2.CodDep = Deposito2.CodDep ");
            }

            // The item-dependent joins chain off MAGAnagraficaArticoli, so when R.CodArt has no
            // item row, every lot, serial, Intrastat and bill-of-materials column is NULL or takes
            // its ISNULL default.
            lSBld.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            lSBld.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            lSBld.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            lSBld.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            lSBld.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");

            // The production filter drops IdRiga, so idRiga has no effect there and every header
            // row with that IdDoc matches.
            if (tipoFamiglia == TipoFamigliaDocumento.Produzione)
            {
                lSBld.Append("WHERE R.IdDoc = @IdDocumento ");
            }
            else
            {
                lSBld.Append("WHERE R.IdDoc = @IdDocumento AND R.IdRiga = @IdRiga ");
            }

            string lRigaTable = string.Empty;
            string lDetTable = string.Empty;

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        lRigaTable = "ATTDocRighe";
                        lDetTable = "ATTDocDettaglioRighe";
                        break;
                    }

                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        lRigaTable = "PASDocRighe";
                        lDetTable = "PASDocDettaglioRighe";
                        break;
                    }

                case TipoFamigliaDocumento.Produzione:
                    {
                        lRigaTable = "PRDDocTeste";
                        lDetTable = "PRDDocTesteDettaglio";
                        break;
                    }
            }

            // Replace runs once the text is complete, so every {R} and {D} occurrence is
            // substituted in one pass, including those inside conditional joins.
            lSBld.Replace("{R}", lRigaTable);
            lSBld.Replace("{D}", lDetTable);

            DataParameters lParameters = new DataParameters();
            // Both parameters are always supplied, although the production WHERE clause refers
            // only to @IdDocumento.
            lParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            lParameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            return lDB.ExecuteRead<RigaDocumentoBase>(lSBld.ToString(), lParameters);
        }

        /// <summary>
        /// Returns the movement details of one row. With a nonzero idTrasformazioneDocumenti it
        /// first reads the saved transformation details. When that id is 0 or the read returns no
        /// rows, it rebuilds the details from the live movement, detail and evasion tables,
        /// reporting the open quantity and marking non-fictitious entries as Precompilato.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga, TipoFamigliaDocumento tipoFamiglia, int idTrasformazioneDocumenti, bool crossArea, bool modifica)
        {
            DataDB lDB = DataDBFactory.DBCreate();
            StringBuilder lSBld = new StringBuilder();
            DataParameters lParameters = new DataParameters();

            List<RigaDettaglioMovimentazioneBase> lResult = new List<RigaDettaglioMovimentazioneBase>();

            // Parametri aziendali
            ParametriAzienda lParametri = AlbeTorCommon.GetParametriAzienda((EDIAbstractFactoryBase)this.AlbeTor);

            // Staging branch: FlagQtaDisponibile comes back as the constant -1 and all
            // substitution fields as 0, since no causal is joined here. Anno comes from the lot
            // when IdLotto > 0, otherwise from the serial when IdMatricola > 0, otherwise it is
            // NULL.
            if (idTrasformazioneDocumenti != 0)
            {
                lSBld.Clear();

                lSBld.Append("SELECT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
                lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
                lSBld.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                lSBld.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                lSBld.Append("CAST(-1 As INT) AS FlagQtaDisponibile, CAST(0 As INT) AS DettaglioSostituzione, CAST(0 As INT) AS IdDocDettaglioSostituzione, ");
                lSBld.Append("CAST(0 As INT) AS IdRigaDettaglioSostituzione, CAST(0 As INT) AS NrDettaglioMovSostituzione ");
                lSBld.Append("FROM SSTTrasformazioneDocumentiDettaglioMovimentazione DM ");
                // The INNER JOIN to the staging rows supplies CodArt as Articolo and drops any
                // detail whose row is absent.
                lSBld.Append("INNER JOIN SSTTrasformazioneDocumentiRighe R ON DM.IdTrasformazioneDocumenti = R.IdTrasformazioneDocumenti AND DM.IdDoc = R.IdDoc AND DM.IdRiga = R.IdRiga ");
                lSBld.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                lSBld.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                // The staging read is keyed on all three ids, so a transformation id paired with
                // another document or row returns nothing and triggers the fallback.
                lSBld.Append("WHERE DM.IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti AND DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");

                lParameters = new DataParameters();
                lParameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazioneDocumenti));
                lParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
                lParameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

                lResult = lDB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(lSBld.ToString(), lParameters);
            }

            // The fallback runs when no transformation is involved or the saved transformation has
            // no details for this row. When saved rows exist, this block is skipped and those rows
            // are returned as read.
            if ((idTrasformazioneDocumenti == 0) || (lResult.Count == 0))
            {
                lSBld.Clear();

                lSBld.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");

                // In edit mode the NrDettaglioMov column is filled from the evasion record's
                // NrDettaglioMovLink instead of its own NrDettaglioMov.
                if (modifica)
                {
                    lSBld.Append("DE.NrDettaglioMovLink AS NrDettaglioMov, ");
                }
                else
                {
                    lSBld.Append("DE.NrDettaglioMov, ");
                }

                // The open quantity is the detail quantity minus what is already counted: the
                // cross-area quantity with crossArea, otherwise Qta. For example, QtaDettaglio 10
                // and Qta 4 give QtaDettaglio 6, and the Base pair is computed the same way.
                if (crossArea)
                {
                    lSBld.Append("QtaDettaglio = DE.QtaDettaglio - DE.QtaCrossArea, ");
                    lSBld.Append("QtaDettaglioBase = DE.QtaDettaglioBase - DE.QtaCrossAreaBase, ");
                }
                else
                {
                    lSBld.Append("QtaDettaglio = DE.QtaDettaglio - DE.Qta, ");
                    lSBld.Append("QtaDettaglioBase = DE.QtaDettaglioBase - DE.QtaBase, ");
                }

                // Only these three families select QtaNonFatturata and QtaNonFatturataBase, so for
                // production those columns are absent from the result set.
                if ((tipoFamiglia == TipoFamigliaDocumento.CicloAttivo) ||
                    (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo) ||
                    (tipoFamiglia == TipoFamigliaDocumento.RICEVUTO_PASSIVO))
                {
                    lSBld.Append("QtaNonFatturata = DM.QtaNonFatturata, QtaNonFatturataBase = DM.QtaNonFatturataBase, ");
                }

                lSBld.Append("DM.FattoreConversione, ");

                lSBld.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");

                lSBld.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                lSBld.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");

                lSBld.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");

                lSBld.Append("DM.RigaSostituita, DM.Importato, DM.Precompilato, ");

                lSBld.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");

                lSBld.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                lSBld.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                // FlagQtaDisponibile comes from the causal of the owning detail, joined as C on
                // DR.Codcausale, while the substitution fields are constant zeros as in the
                // staging query. This line ends without a comma because it may be the last select
                // column.
                lSBld.Append("C.FlagQtaDisponibile, CAST(0 As INT) AS DettaglioSostituzione, CAST(0 As INT) AS IdDocDettaglioSostituzione, ");
                lSBld.Append("CAST(0 As INT) AS IdRigaDettaglioSostituzione, CAST(0 As INT) AS NrDettaglioMovSostituzione ");

                // The attribute block is optional, so it opens with its own comma. Each CASE picks
                // the lot's attribute when DM.IdLotto > 0, otherwise the serial's when IdMatricola
                // > 0, otherwise NULL. The ATTL and ATTM joins are added further down under the
                // same flag, and the two blocks must move together or the select names missing
                // aliases.
                if (lParametri.AbilitaGestioneAttributiDettagli)
                {
                    lSBld.Append(",");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                    lSBld.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
                }

                string lRigaTable = string.Empty;
                string lDetTable = string.Empty;
                string lMovTable = string.Empty;
                string lEvaTable = string.Empty;

                switch (tipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        {
                            lRigaTable = "ATTDocRighe";
                            lDetTable = "ATTDocDettaglioRighe";
                            lMovTable = "ATTDocDettaglioMovimentazione";
                            lEvaTable = "ATTDocDettaglioEvasione";
                            break;
                        }

                    case TipoFamigliaDocumento.CicloPassivo:
                        {
                            lRigaTable = "PASDocRighe";
                            lDetTable = "PASDocDettaglioRighe";
                            lMovTable = "PASDocDettaglioMovimentazione";
                            lEvaTable = "PASDocDettaglioEvasione";
                            break;
                        }

                    case TipoFamigliaDocumento.Produzione:
                        {
                            lRigaTable = "PRDDocTeste";
                            lDetTable = "PRDDocTesteDettaglio";
                            lMovTable = "PRDDocTesteDettaglioMovimentazione";
                            lEvaTable = "PRDDocTesteDettaglioEvasione";
                            break;
                        }
                }

                lSBld.Replace("{R}", lRigaTable);
                lSBld.Replace("{D}", lDetTable);
                // Movement rows drive the query: each one joins its detail (DR), the row or header
                // (R), and the evasion record with the same detail and movement numbers (DE). The
                // INNER joins drop any movement that lacks one of these.
                lSBld.AppendFormat("FROM {0} DM ", lMovTable);
                lSBld.AppendFormat("INNER JOIN {0} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ", lDetTable);

                if (tipoFamiglia == TipoFamigliaDocumento.Produzione)
                {
                    // Production details belong to the header, so R is matched on DR.IdRiga = 1,
                    // mirroring the detail-1 join in LeggiRigaDocumento.
                    lSBld.AppendFormat("INNER JOIN {0} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = 1 ", lRigaTable);
                }
                else
                {
                    lSBld.AppendFormat("INNER JOIN {0} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ", lRigaTable);
                }

                lSBld.AppendFormat("INNER JOIN {0} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ", lEvaTable);

                lSBld.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                lSBld.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                lSBld.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                if (lParametri.AbilitaGestioneAttributiDettagli)
                {
                    lSBld.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    lSBld.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }

                // Evasion records with Chiusa set are excluded, so closed movements are not
                // returned.
                lSBld.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga AND DE.Chiusa = 0 ");

                lParameters = new DataParameters();
                lParameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
                lParameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

                lResult = lDB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(lSBld.ToString(), lParameters);

                // Rows flagged IsDettaglioFittizio keep the Precompilato value read from the
                // table, and every other row is set to true. ToList copies only references, so the
                // assignments reach the objects held in lResult.
                lResult.Where(a => !a.IsDettaglioFittizio).ToList().ForEach(a =>
                {
                    a.Precompilato = true;
                });
            }

            return lResult;
        }
    }
}
