/*
 * Loads the detail data for one article in a stock dashboard: the article's management flags, a
 * temporary table of availability rows split by deposit, lot, serial, coordinates and variants,
 * the article's variant categories and, when the company enables it, its attribute family. Read
 * drives the whole sequence; it stores the parameter entity in mParamEntity, which every private
 * helper then reads, so none of them may run before it. The availability table comes from one of
 * two queries. If the caller already supplies a detail table, its rows are copied and joined with
 * lot or serial attributes; otherwise quantities are summed from the current user's stock index
 * rows, with optional attribute filters. Article properties are loaded first because the copy path
 * chooses its attribute table from the serial flag.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Modal engine whose entity is the article detail entity; all query work is private and is
    /// reached only through Read.
    /// </summary>
    public class CruscottoArticoliDettagliEngine : ModalEngineBase
    {
        /// <summary>
        /// Holds the article code, the deposit code and, when present, the detail table to copy. It
        /// is null until Read runs, and stays null if Read receives another parameter type.
        /// </summary>
        private CruscottoArticoliDettagliParamEntity mParamEntity;

        /// <summary>
        /// Protected, so only derived engines can create it; the item name goes unchanged to
        /// ModalEngineBase.
        /// </summary>
        protected CruscottoArticoliDettagliEngine(string itemName)
            : base(itemName) 
        { 
        }

        protected CruscottoArticoliDettagliEntity Entity
        {
            // Uses an as cast, so it yields null when mEntity is of another type; every helper
            // writes through this property without a null check.
            get { return mEntity as CruscottoArticoliDettagliEntity; }
        }

        /// <summary>
        /// Precondition: param must be a CruscottoArticoliDettagliParamEntity, otherwise
        /// mParamEntity is null and the first helper throws on its Articolo access. Returns the
        /// same Entity object the helpers filled.
        /// </summary>
        protected override EstroAF.AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            mParamEntity = param as CruscottoArticoliDettagliParamEntity;

            // Same cast as mParamEntity, used only to pass the attribute filters to the summing
            // query.
            CruscottoArticoliDettagliParamEntity paramCruscotto = param as CruscottoArticoliDettagliParamEntity;
                        
            // Must come before the temporary table: LeggiTemporaneoDettagli picks lot or serial
            // attributes from Entity.GestitoMatricole, which is set here.
            AssegnaProprietaArticolo();

            // Company parameters are read once and are used only for the attribute flag below.
            ParametriAzienda parametriAzienda = Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);

            // When a detail table is supplied, its rows are copied and enriched; no summing runs
            // on this path and the attribute filters are not applied.
            if (mParamEntity.DisponibilitaArticoliDettagli != null)
            {
                Entity.DisponibilitaArticoliDettagliFiltrata = LeggiTemporaneoDettagli();
            }
            else
            {
                // Without a supplied table, the rows are rebuilt by summing the current user's
                // stock index rows, applying any attribute filters.
                Entity.DisponibilitaArticoliDettagliFiltrata = RiempiTemporaneoDettagli(paramCruscotto.FiltriAttributi);
            }

            // Called before the lines below that set members of Entity.CodiciCategorieVarianti.
            AssegnaCodiciCategorieVarianti();

            // Verifica se i l parametro ABILITAGESTIONEATTRIBUTIDETTAGLI è attivo                   
            Entity.CodiciCategorieVarianti.AbilitaGestioneAttributiDettagli = parametriAzienda.AbilitaGestioneAttributiDettagli;

            // The family query runs only when the company parameter is on; otherwise
            // FamigliaAttributi is left as it was.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                LeggiFamigliaAttributi();
            }

            return Entity;
        }

        /// <summary>
        /// Reads up to five variant category codes configured for the article and their
        /// descriptions. It uses one LEFT JOIN per slot, so a code with no category row still comes
        /// back, with a null description.
        /// </summary>
        private void AssegnaCodiciCategorieVarianti()
        {
            // Each helper gets its own DataDB from the factory rather than sharing one.
            DataDB Db = DataDBFactory.DBCreate();

            StringBuilder sql = new StringBuilder();
            DataParameter paramCodArt = new DataParameter("Articolo", DataType.String, mParamEntity.Articolo);

            sql.Append(@"SELECT AV.CodCategoriaVariante1, CV1.Descrizione AS DescrizioneCategoriaVariante1,
                                AV.CodCategoriaVariante2, CV2.Descrizione AS DescrizioneCategoriaVariante2,
                                AV.CodCategoriaVariante3, CV3.Descrizione AS DescrizioneCategoriaVariante3,
                                AV.CodCategoriaVariante4, CV4.Descrizione AS DescrizioneCategoriaVariante4,
                                AV.CodCategoriaVariante5, CV5.Descrizione AS DescrizioneCategoriaVariante5
                        FROM MAGArticoliVarianti AV 
                        LEFT JOIN MAGCategorieVarianti CV1 
                            ON AV.CodCategoriaVariante1 = CV1.Codice 
                        LEFT JOIN MAGCategorieVarianti CV2 
                            ON AV.CodCategoriaVariante2 = CV2.Codice 
                        LEFT JOIN MAGCategorieVarianti CV3 
                            ON AV.CodCategoriaVariante3 = CV3.Codice 
                        LEFT JOIN MAGCategorieVarianti CV4 
                            ON AV.CodCategoriaVariante4 = CV4.Codice 
                        LEFT JOIN MAGCategorieVarianti CV5 
                            ON AV.CodCategoriaVariante5 = CV5.Codice 
                        WHERE CodArt = @Articolo");

            // An article with no row in MAGArticoliVarianti yields null here.
            CodiciVariantiArticolo codiciVariantiArticolo = Db.ExecuteRead<CodiciVariantiArticolo>(sql.ToString(), paramCodArt);

            // Falls back to an empty instance, so the entity always receives an object, even for
            // an article without variants.
            if (codiciVariantiArticolo == null)
            {
                codiciVariantiArticolo = new CodiciVariantiArticolo();
            }

            Entity.AssegnaCodiciCategorieVarianti(codiciVariantiArticolo);
        }

        /// <summary>
        /// Copies the rows of the caller's detail table into a new temporary table. It adds 30
        /// attribute columns (ten text, five number, five date, ten boolean) from the lot or serial
        /// attribute table, joined on that row's key.
        /// </summary>
        private TempTable LeggiTemporaneoDettagli()
        {
            string AliasAttr, KeyName = "";

            StringBuilder miaString = new StringBuilder();

            DataDB Db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@Deposito", DataType.String, mParamEntity.Deposito));

            // The default is lot attributes keyed by IdLotto.
            AliasAttr = "MAGAttributiLotto";
            KeyName = "IdLotto";

            // A serial-managed article switches both the table and the join key, whatever its lot
            // flag. Example: with GestitoMatricole true the join becomes LEFT JOIN
            // MAGAttributiMatricola ATTR ON D.IdMatricola = ATTR.IdMatricola.
            if (Entity.GestitoMatricole)
            {
                AliasAttr = "MAGAttributiMatricola";
                KeyName = "IdMatricola";
            }


            // D.* requires the source table to carry the join key and every column named in ORDER
            // BY. The LEFT JOIN keeps rows that have no attribute record, leaving their attribute
            // columns null.
            miaString.Append(@"SELECT D.*, 
                                 AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                 AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
				                 AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
				                 AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                          INTO " + TempTablePlaceHolder + @" 
                          FROM " + mParamEntity.DisponibilitaArticoliDettagli.TableName + " D" + @"
                          LEFT JOIN " + AliasAttr + " ATTR" + @" ON D." + KeyName + @" = ATTR." + KeyName + @" ");
            // ISNULL on both sides lets a null deposit match rows whose CodDep is null. With
            // @Deposito null both sides become '%', so those rows (and any whose CodDep is
            // literally '%') pass; with 'D1' only rows with CodDep 'D1' pass.
            miaString.Append(@"WHERE ISNULL(D.CodDep,'%') = ISNULL(@Deposito,'%')");

            // For a non-blank deposit, NrCoordinate is set again from the deposit record. This
            // overrides the value AssegnaProprietaArticolo read from MAGDepositi.
            if (!string.IsNullOrWhiteSpace(mParamEntity.Deposito))
            {
                Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, mParamEntity.Deposito);
                // Precondition: the deposit code must resolve, since deposito is used without a
                // null check.
                Entity.NrCoordinate = (int)deposito.NumeroCoordinate;
            }

            // Rows come out grouped by deposit, then lot and serial, then location coordinates,
            // then variants.
            miaString.Append(" ORDER BY CodDep, Lotto, Matricola, CoordinataX, CoordinataY, CoordinataZ, CoordinataW, Variante1, Variante2, Variante3, Variante4, Variante5");

            // The SELECT ... INTO targets TempTablePlaceHolder. The finished text goes to
            // CreateTempTable under the same name and row type the summing path uses.
            return CreateTempTable<CruscottoArticoliDisponibilita>("DisponibilitaArticoliDettagliFiltrata", miaString.ToString(), parameters);
        }

        /// <summary>
        /// Rebuilds availability rows from _MAGIndiciMagazzino for the article, grouped by deposit,
        /// lot, serial, year, four coordinates, five variants, attribute, job and sub-job, with
        /// every quantity summed. Text goes into one builder in strict SQL order: select list,
        /// optional attribute columns, INTO and joins, attribute joins, WHERE, attribute
        /// conditions, GROUP BY and optional attribute group terms.
        /// </summary>
        private TempTable RiempiTemporaneoDettagli(List<FiltroAttributiDettaglio> filtriAttributi)
        {
            StringBuilder miaString = new StringBuilder();
            // The data layer is used only for the three attribute-filter helpers.
            ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodArt", DataType.String, mParamEntity.Articolo));
            parameters.Add(new DataParameter("@CodDep", DataType.String, mParamEntity.Deposito));
            // Fixed at 0, so only index rows with TipoDoc 0 are read.
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, 0));
            // Index rows are filtered by user, so only rows stored under the current user are
            // summed.
            parameters.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));

            // Descriptions default to '' through ISNULL. Anno is the lot year when IdLotto > 0,
            // else the serial year when IdMatricola > 0, else null because the CASE has no ELSE.
            // Example: Disponibile 100, OrdinatoFornitore 20, ImpegnatoCliente 30 and the rest 0
            // gives QtaPresuntoDisponibile 90 (adds all ordered, subtracts all five commitments)
            // and QtaVendibile 70 (subtracts only the commitments).
            miaString.Append(@"
                            SELECT ISNULL(Lotti.CodLotto, '') As Lotto,
                            ISNULL(Matricole.CodMatricola, '') As Matricola,
                            ISNULL(Matricole.CodMatricolaEsterna, '') As MatricolaEsterna,
                                    
                            CASE WHEN Indici.IdLotto > 0 THEN Lotti.Anno
                                    WHEN Indici.IdMatricola > 0 THEN Matricole.Anno
                            END As Anno,
                            Indici.CodDep As CodDep,
                            ISNULL(CoordinateX.Descrizione, '') As CoordinataX, ISNULL(CoordinateY.Descrizione, '') As CoordinataY, 
                            ISNULL(CoordinateZ.Descrizione, '') As CoordinataZ, ISNULL(CoordinateW.Descrizione, '') As CoordinataW,
                            ISNULL(Varianti1.Descrizione, '') As Variante1, ISNULL(Varianti2.Descrizione, '') As Variante2, ISNULL(Varianti3.Descrizione, '') As Variante3, 
                            ISNULL(Varianti4.Descrizione, '') As Variante4, ISNULL(Varianti5.Descrizione, '') As Variante5,
                            Indici.IdLotto,
                            Indici.IdMatricola,
                            Indici.IdCoordinataX,
                            Indici.IdCoordinataY,
                            Indici.IdCoordinataZ,
                            Indici.IdCoordinataW,
                            Indici.IdVariante1,
                            Indici.IdVariante2,
                            Indici.IdVariante3,
                            Indici.IdVariante4,
                            Indici.IdVariante5,
			                ISNULL(Indici.Attributo, '') As Attributo,
                            ISNULL(Indici.CodCommessa, '') As CodCommessa,
                            ISNULL(Indici.CodSottoCommessa, '') As CodSottoCommessa,
                            SUM(QtaDisponibile) AS QtaDisponibile,
                            SUM(QtaGiacenza) AS QtaGiacenza,
                            SUM(QtaImpegnatoCliente) AS QtaImpegnatoCliente,
                            SUM(QtaImpegnatoProduzione) AS QtaImpegnatoProduzione,
                            SUM(QtaImpegnatoTerzista) AS QtaImpegnatoTerzista,
                            SUM(QtaOrdinatoFornitore) AS QtaOrdinatoFornitore,
                            SUM(QtaOrdinatoProduzione) AS QtaOrdinatoProduzione,
                            SUM(QtaOrdinatoTerzista) AS QtaOrdinatoTerzista,
                            SUM(QtaImpegnatoPressoTerzista) AS QtaImpegnatoPressoTerzista,
                            SUM(QtaImpegnatoPressoProduzione) AS QtaImpegnatoPressoProduzione,                    
                            SUM(QtaDisponibile) + SUM(QtaOrdinatoFornitore) + SUM(QtaOrdinatoProduzione) + SUM(QtaOrdinatoTerzista) -
                            SUM(QtaImpegnatoCliente) - SUM(QtaImpegnatoTerzista) - SUM(QtaImpegnatoProduzione) - SUM(QtaImpegnatoPressoTerzista) - SUM(QtaImpegnatoPressoProduzione) AS QtaPresuntoDisponibile,
                            SUM(QtaDisponibile) - SUM(QtaImpegnatoCliente) - SUM(QtaImpegnatoTerzista) - SUM(QtaImpegnatoProduzione) - 
                            SUM(QtaImpegnatoPressoTerzista) - SUM(QtaImpegnatoPressoProduzione) AS QtaVendibile");

            // Attribute columns exist only when filters are given. Each one takes the lot
            // attribute when IdLotto > 0 and otherwise the serial attribute. The same 30
            // expressions must be repeated in the GROUP BY branch below, or SQL Server rejects the
            // query.
            if (filtriAttributi != null && filtriAttributi.Count > 0)
            {
                // ATTL and ATTM are the aliases handed to the data layer's join and where helpers,
                // so a rename must be made in both places.
                miaString.Append(@",AttText1 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText1 ELSE ATTM.AttText1 END,
                            AttText2 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText2 ELSE ATTM.AttText2 END,
                            AttText3 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText3 ELSE ATTM.AttText3 END, 
                            AttText4 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText4 ELSE ATTM.AttText4 END, 
                            AttText5 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText5 ELSE ATTM.AttText5 END, 
                            AttText6 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText6 ELSE ATTM.AttText6 END, 
                            AttText7 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText7 ELSE ATTM.AttText7 END, 
                            AttText8 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText8 ELSE ATTM.AttText8 END, 
                            AttText9 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText9 ELSE ATTM.AttText9 END, 
                            AttText10 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText10 ELSE ATTM.AttText10 END,
                            AttNum1 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum1 ELSE ATTM.AttNum1 END, 
                            AttNum2 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum2 ELSE ATTM.AttNum2 END,  
                            AttNum3 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum3 ELSE ATTM.AttNum3 END,  
                            AttNum4 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum4 ELSE ATTM.AttNum4 END,  
                            AttNum5 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum5 ELSE ATTM.AttNum5 END,  
				            AttDate1 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate1 ELSE ATTM.AttDate1 END,  
                            AttDate2 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate2 ELSE ATTM.AttDate2 END,   
                            AttDate3 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate3 ELSE ATTM.AttDate3 END,   
                            AttDate4 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate4 ELSE ATTM.AttDate4 END,   
                            AttDate5 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate5 ELSE ATTM.AttDate5 END,  
				            AttBool1 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool1 ELSE ATTM.AttBool1 END,   
                            AttBool2 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool2 ELSE ATTM.AttBool2 END,   
                            AttBool3 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool3 ELSE ATTM.AttBool3 END,   
                            AttBool4 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool4 ELSE ATTM.AttBool4 END,   
                            AttBool5 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool5 ELSE ATTM.AttBool5 END,  
                            AttBool6 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool6 ELSE ATTM.AttBool6 END,   
                            AttBool7 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool7 ELSE ATTM.AttBool7 END,   
                            AttBool8 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool8 ELSE ATTM.AttBool8 END,   
                            AttBool9 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool9 ELSE ATTM.AttBool9 END,   
                            AttBool10 = CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool10 ELSE ATTM.AttBool10 END");
            }            
            
            // Every lookup is a LEFT JOIN, so an index row keeps its quantities even when its lot,
            // serial, coordinate or variant id has no match; its description then falls back to
            // ''.
            miaString.Append(@" INTO " + TempTablePlaceHolder + @"
                            FROM _MAGIndiciMagazzino Indici
                            LEFT JOIN MAGAnagraficaLotti Lotti
                            ON Indici.IdLotto = Lotti.IdLotto
                            LEFT JOIN MAGAnagraficaMatricole Matricole
                            ON Indici.IdMatricola = Matricole.IdMatricola
                            LEFT JOIN MAGCoordinate CoordinateX
                            ON Indici.IdCoordinataX = CoordinateX.IdCoordinata
                            LEFT JOIN MAGCoordinate CoordinateY
                            ON Indici.IdCoordinataY = CoordinateY.IdCoordinata
                            LEFT JOIN MAGCoordinate CoordinateZ
                            ON Indici.IdCoordinataZ = CoordinateZ.IdCoordinata
                            LEFT JOIN MAGCoordinate CoordinateW
                            ON Indici.IdCoordinataW = CoordinateW.IdCoordinata
                            LEFT JOIN MAGVariantiRighe Varianti1
                            ON Indici.IdVariante1 = Varianti1.IdVariante
                            LEFT JOIN MAGVariantiRighe Varianti2
                            ON Indici.IdVariante2 = Varianti2.IdVariante
                            LEFT JOIN MAGVariantiRighe Varianti3
                            ON Indici.IdVariante3 = Varianti3.IdVariante
                            LEFT JOIN MAGVariantiRighe Varianti4
                            ON Indici.IdVariante4 = Varianti4.IdVariante
                            LEFT JOIN MAGVariantiRighe Varianti5
                            ON Indici.IdVariante5 = Varianti5.IdVariante ");

            // Placed after the last fixed join and before WHERE, because the helper writes into
            // the same builder.
            dataLayer.AggiungiJoinFiltriAttributi(filtriAttributi, miaString, "Indici", "ATTL", "ATTM");

            // Index rows with all ten quantities at zero are dropped before grouping; a row with
            // only QtaGiacenza 5 is kept. The ISNULL deposit test lets a null @CodDep match rows
            // with a null CodDep, as in LeggiTemporaneoDettagli.
            miaString.Append(@"
                        WHERE (QtaDisponibile<> 0 OR
                                QtaGiacenza <> 0 OR
                                QtaImpegnatoCliente <> 0 OR
                                QtaImpegnatoProduzione <> 0 OR
                                QtaImpegnatoTerzista <> 0 OR
                                QtaOrdinatoFornitore <> 0 OR
                                QtaOrdinatoProduzione <> 0 OR
                                QtaOrdinatoTerzista <> 0 OR
                                QtaImpegnatoPressoTerzista <> 0 OR
                                QtaImpegnatoPressoProduzione <> 0) AND
                                Indici.Utente = @Utente AND Indici.TipoDoc = @TipoDocumento AND
                                Indici.CodArt = @CodArt AND ISNULL(Indici.CodDep,'%') = ISNULL(@CodDep,'%')");

            // Called at this point so that its text lands between the fixed conditions and GROUP
            // BY.
            dataLayer.AggiungiWhereFiltriAttributi(filtriAttributi, miaString, false, "Indici", "ATTL", "ATTM");
            
            // Groups on each id together with its description, and repeats the Anno CASE and the
            // ISNULL expressions exactly as written in the select list. SQL Server requires every
            // non-aggregated select expression to appear here.
            miaString.Append(@"
                        GROUP BY Indici.CodDep, Indici.IdLotto, Lotti.CodLotto, Indici.IdMatricola, Matricole.CodMatricola, Matricole.CodMatricolaEsterna, 
			                        CASE WHEN Indici.IdLotto > 0 THEN Lotti.Anno
                                        WHEN Indici.IdMatricola > 0 THEN Matricole.Anno
                                    END,

                                    Indici.IdCoordinataX, CoordinateX.Descrizione, Indici.IdCoordinataY, CoordinateY.Descrizione, Indici.IdCoordinataZ, 
                                    CoordinateZ.Descrizione, Indici.IdCoordinataW, CoordinateW.Descrizione, Indici.IdVariante1, Varianti1.Descrizione, 
                                    Indici.IdVariante2, Varianti2.Descrizione, Indici.IdVariante3, Varianti3.Descrizione, Indici.IdVariante4, Varianti4.Descrizione, 
                                    Indici.IdVariante5, Varianti5.Descrizione, ISNULL(Indici.Attributo, ''), ISNULL(Indici.CodCommessa, ''), 
                                    ISNULL(Indici.CodSottoCommessa, '')");

            // Uses the same condition as the select-list branch, so the attribute columns and
            // their group terms are always added or left out together.
            if (filtriAttributi != null && filtriAttributi.Count > 0)
            {
                miaString.Append(@"     ,CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText1 ELSE ATTM.AttText1 END,
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText2 ELSE ATTM.AttText2 END,
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText3 ELSE ATTM.AttText3 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText4 ELSE ATTM.AttText4 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText5 ELSE ATTM.AttText5 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText6 ELSE ATTM.AttText6 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText7 ELSE ATTM.AttText7 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText8 ELSE ATTM.AttText8 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText9 ELSE ATTM.AttText9 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttText10 ELSE ATTM.AttText10 END,
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum1 ELSE ATTM.AttNum1 END, 
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum2 ELSE ATTM.AttNum2 END,  
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum3 ELSE ATTM.AttNum3 END,  
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum4 ELSE ATTM.AttNum4 END,  
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttNum5 ELSE ATTM.AttNum5 END,  
				                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate1 ELSE ATTM.AttDate1 END,  
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate2 ELSE ATTM.AttDate2 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate3 ELSE ATTM.AttDate3 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate4 ELSE ATTM.AttDate4 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttDate5 ELSE ATTM.AttDate5 END,  
				                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool1 ELSE ATTM.AttBool1 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool2 ELSE ATTM.AttBool2 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool3 ELSE ATTM.AttBool3 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool4 ELSE ATTM.AttBool4 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool5 ELSE ATTM.AttBool5 END,  
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool6 ELSE ATTM.AttBool6 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool7 ELSE ATTM.AttBool7 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool8 ELSE ATTM.AttBool8 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool9 ELSE ATTM.AttBool9 END,   
                                    CASE WHEN Indici.IdLotto > 0 THEN ATTL.AttBool10 ELSE ATTM.AttBool10 END");
            }

            // Filter parameters are added once the text is complete, with an empty prefix.
            dataLayer.AggiungiParametriFiltriAttributi(filtriAttributi, parameters, "");

            // Uses the same target name and row type as LeggiTemporaneoDettagli, so Read stores
            // either result in DisponibilitaArticoliDettagliFiltrata.
            return CreateTempTable<CruscottoArticoliDisponibilita>("DisponibilitaArticoliDettagliFiltrata", miaString.ToString(), parameters);
        }

        /// <summary>
        /// Copies the article's management flags and variant count into Entity. It works out
        /// whether lot or serial numbering restarts each year and reads the deposit's coordinate
        /// count.
        /// </summary>
        private void AssegnaProprietaArticolo()
        {            
            // Precondition: the article must be found, since its result is used without a null
            // check.
            ProdottiArticoli prodottiArticoli = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, mParamEntity.Articolo);

            Entity.GestitoLotti = prodottiArticoli.GestitoLotti;
            Entity.GestitoMatricole = prodottiArticoli.GestitoMatricole;
            Entity.MatricolaEsterna = prodottiArticoli.MatricolaEsterna;
            Entity.NrVarianti = (int)prodottiArticoli.NumeroVarianti;

            // Stays false when the article has no numbering class for the kind of tracking it
            // uses.
            bool numerazionePerAnno = false;

            if (prodottiArticoli.GestitoLotti && !string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneLotti))
            {
                // Both lookups are cast to ClasseNumerazioneLottiMatricole, the type lot and
                // serial classes share.
                numerazionePerAnno = ((ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, prodottiArticoli.ClasseNumerazioneLotti)).NumerazionePerAnno;
            }

            // Checked after the lot case, so for an article with both lots and serials and both
            // classes set, the serial class decides. Example: lot class per year true and serial
            // class false gives false.
            if (prodottiArticoli.GestitoMatricole && !string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneMatricole))
            {
                numerazionePerAnno = ((ClasseNumerazioneLottiMatricole)AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, prodottiArticoli.ClasseNumerazioneMatricole)).NumerazionePerAnno;
            }

            Entity.NumerazionePerAnno = numerazionePerAnno;

            // With a blank deposit, NrCoordinate is not set here or in LeggiTemporaneoDettagli.
            if (!string.IsNullOrWhiteSpace(mParamEntity.Deposito))
            {
                string sql = "SELECT DISTINCT MAGDepositi.NumeroCoordinate FROM MAGDepositi WHERE CodDep = @CodDep ";
                DataDB Db = DataDBFactory.DBCreate();
                // NumeroCoordinate is read as a 16-bit integer and widened to int; DISTINCT
                // collapses repeated CodDep rows that share a value.
                Entity.NrCoordinate = (int)Db.ExecuteScalar<System.Int16>(sql, new DataParameter("@CodDep", DataType.String, mParamEntity.Deposito));
            }
        }

        /// <summary>
        /// Looks up the article's attribute family code and stores the matching family on
        /// Entity.CodiciCategorieVarianti; Read calls it only when the company enables detail
        /// attributes.
        /// </summary>
        private void LeggiFamigliaAttributi()
        {
            DataDB Db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("Articolo", DataType.String, mParamEntity.Articolo));

            // The query reads into a DataTable so that a missing article shows up as zero rows.
            DataTable risultatoQuery = new DataTable();
            sql.Append("SELECT CodFamigliaAttributo FROM MAGAnagraficaArticoli WHERE CodArt = @Articolo");
            Db.ExecuteRead(risultatoQuery, sql.ToString(), parameters);

            string codFamigliaAttributi = "";
            // Only the first row is used. With no row the code stays '', and that empty code is
            // still passed to GetFamigliaAttributi.
            if (risultatoQuery.Rows.Count > 0)
            {
                codFamigliaAttributi = DataTableHelper.GetField<string>(risultatoQuery.Rows[0], "CodFamigliaAttributo");
            }

            Entity.CodiciCategorieVarianti.FamigliaAttributi = Pellarex.Common.AlbeTorCommon.GetFamigliaAttributi(AlbeTor, codFamigliaAttributi);
        }
    }    
}
