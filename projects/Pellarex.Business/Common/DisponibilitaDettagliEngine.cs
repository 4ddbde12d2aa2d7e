/*
 * Builds the data for a modal that lists an article's available stock details in one warehouse.
 * Each row shows a lot, serial, variants, coordinates and attributes, and can be paired with the
 * stock movements behind it. Read copies the incoming parameters onto the entity, chooses the
 * calculation date, sets up the remaining quantities for a multiple unload, and then calls
 * LeggiDati. The "Refresh" action calls LeggiDati again on the state Read left behind. LeggiDati
 * picks the warehouse, loads and filters the availability rows, and turns each into a display row
 * through InserisciRigaDisponibileDettaglio. Except in multiple unload, it also loads the
 * movements and links them to those rows through a shared RelationInfo key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Enum;


namespace Pellarex.Common
{
    public class DisponibilitaDettagliEngine : ModalEngineBase
    {
        #region Properties

        /// <summary>
        /// Casts the base entity on every access, so the engine only works when the base class
        /// holds a DisponibilitaDettagliModalEntity; any other type throws InvalidCastException
        /// here.
        /// </summary>
        public DisponibilitaDettagliModalEntity Entity { get { return (DisponibilitaDettagliModalEntity)mEntity; } }

        #endregion Properties

        #region Methods

        protected DisponibilitaDettagliEngine(string itemName) : base(itemName)
        {
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The "as" cast gives null when the parameters are of another type, and the next line
            // then throws NullReferenceException, so callers must pass this parameter type.
            Entity.ParametriDettagli = param as ParametriDettagliDisponibiltaDettagliModal;

            // DataRegistrazione on the entity holds the calculation date, not necessarily the
            // caller's registration date. LeggiDati passes it to both the availability query and
            // the movement procedure.
            Entity.DataRegistrazione = DeterminaDataCalcolo(Entity.ParametriDettagli.DataDocumento, Entity.ParametriDettagli.DataRegistrazione);
            Entity.DataPresuntaConsegna = Entity.ParametriDettagli.DataPresuntaConsegna;
            // Movements are read from the first day of the calculation month. For example, a
            // calculation date of 17 March gives 1 March.
            Entity.DataInizioMovimentazione = DateHelper.FirstDayOfMonth(Entity.DataRegistrazione);
            // Read always sets this flag, so LeggiDati always drops rows whose available quantity
            // is zero or negative.
            Entity.SoloDettagliDisponibili = true;

            // In multiple unload the entity must be the
            // DisponibilitaDettagliScaricoMultiploModalEntity subtype; the casts below throw
            // InvalidCastException otherwise.
            if (Entity.ParametriDettagli.ScaricoMultiplo)
            {
                // The unload criterion and its direction come from the company warehouse settings,
                // not from the caller's parameters.
                ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

                Entity.CriterioScarico = parametriMagazzino.CriterioScaricoManuale;
                Entity.CriterioScaricoManualeDiscendente = parametriMagazzino.CriterioScaricoManualeDiscendente;

                // The quantity still to select is the total minus what is already selected,
                // floored at zero. Quantita 10 and QuantitaSelezionata 4 give 6; 10 and 12 give 0.
                // Only the document-unit values are tested; the base-unit remainder is simply
                // computed from its own pair of values.
                if (Entity.ParametriDettagli.Quantita - Entity.ParametriDettagli.QuantitaSelezionata > 0)
                {
                    ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaDaSelezionare = Entity.ParametriDettagli.Quantita - Entity.ParametriDettagli.QuantitaSelezionata;
                    ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaDaSelezionareBase = Entity.ParametriDettagli.QuantitaBase - Entity.ParametriDettagli.QuantitaSelezionataBase;
                }
                else
                {
                    ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaDaSelezionare = 0;
                    ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaDaSelezionareBase = 0;
                }

                ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaSelezionata = Entity.ParametriDettagli.QuantitaSelezionata;
                ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).QtaTotale = Entity.ParametriDettagli.Quantita;
                ((DisponibilitaDettagliScaricoMultiploModalEntity)Entity).NrCoordinateCarico = Entity.ParametriDettagli.NrCoordinateCarico;
            }

            // Runs last because LeggiDati reads the dates and parameters set above.
            Entity.DettagliMovimentazione = LeggiDati();

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // A null result from the base class is replaced with an empty one, so the Refresh
            // branch can always add to result.Data.
            ResultEntity result = base.Action(actionName) ?? new ResultEntity();

            // Only "Refresh" reloads the rows, using the dates and parameters fixed at Read; any
            // other action returns the base result unchanged.
            if (actionName == "Refresh")
            {
                result.Data.Add("DettagliMovimentazione", LeggiDati());
            }

            return result;
        }

        private DateTime DeterminaDataCalcolo(DateTime dataDocumento, DateTime dataRegistrazione)
        {
            #region variabili locali
            // The application date is the starting value and the final fallback.
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;
            #endregion variabili locali

            #region logica

            // A company warehouse setting chooses which date to use. Any setting other than the
            // two cases below keeps the application date.
            switch (AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).TipoDataCalcoloDisponibileDettagli)
            {
                case TipoDataCalcoloIndiciMagazzino.DataDocumentoODataRegistrazione:
                    // The document date is preferred; a null document date falls back to the
                    // registration date.
                    dataCalcolo = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento;
                    break;

                case TipoDataCalcoloIndiciMagazzino.DataRegistrazione:
                    dataCalcolo = dataRegistrazione;
                    break;
            }

            // If the chosen date is itself null, the application date is used. For example, with
            // the DataRegistrazione setting and a null registration date, the result is
            // UserContext.Current.DataApplicazione.
            if (!DBHelper.IsNullDate(dataCalcolo))
            {
                return dataCalcolo;
            }

            #endregion logica

            return UserContext.Current.DataApplicazione;
        }

        /// <summary>
        /// Builds one display row from an availability row and appends it to righeMaster. The
        /// contatore value becomes the row number, and every id equal to zero means the row has no
        /// value for that field.
        /// </summary>
        private void InserisciRigaDisponibileDettaglio(RigaDisponibileDettaglio rigaDisponibile, int contatore, List<RigaDettaglioDisponibilitaDettagli> righeMaster)
        {
            #region Variabili
            #endregion Variabili

            #region Logica
            RigaDettaglioDisponibilitaDettagli dettaglioDisponibilita = new RigaDettaglioDisponibilitaDettagli();
            dettaglioDisponibilita.NrDettaglioMovimentazione = contatore;
            dettaglioDisponibilita.Articolo = rigaDisponibile.Articolo;

            if (rigaDisponibile.IdLotto != 0)
            {
                dettaglioDisponibilita.IdLotto = rigaDisponibile.IdLotto;
                
                // Only IdLotto is set when the lot lookup is not valid; the lot's descriptive
                // fields stay at their defaults.
                AnagraficaLotto lotto = AlbeTorCommon.GetAnagraficaLotto(AlbeTor, dettaglioDisponibilita.IdLotto);
                
                if (lotto.IsValid)
                {
                    dettaglioDisponibilita.Lotto = lotto.Lotto;
                    dettaglioDisponibilita.DataCarico = lotto.DataCarico;
                    dettaglioDisponibilita.DataProduzione = lotto.DataProduzione;
                    dettaglioDisponibilita.DataScadenza = lotto.DataScadenza;
                    dettaglioDisponibilita.DescrizioneLottoMatricola = lotto.Descrizione;
                    dettaglioDisponibilita.IdFornitoreLottoMatricola = lotto.IdAnagrafica;
                    dettaglioDisponibilita.Anno = lotto.Anno;
                    dettaglioDisponibilita.StatoQualita = lotto.StatoQualita;

                    //La data carico nei documenti di carico non è obbligatoria se i dettagli sono gestiti dalla data documento,
                    //in questo caso le righe generano dettagli senza data carico facendo in modo che la data documento venga scritta sul dettaglio, in questo caso la data di calcolo
                    //non può essere la data di default (inizio anno) ma deve essere gestita a mano
                    //vedere RMZ20610 – Corretto moviemntazione bilanciati con dettaglio senza lotto
                    if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && DBHelper.IsNullDate(dettaglioDisponibilita.DataCarico))
                    {
                        // This makes a loading row with no stored load date still carry a usable
                        // date. The document date is used first, and the registration date only
                        // when the document date is null.
                        if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
                        {
                            dettaglioDisponibilita.DataCarico = Entity.ParametriDettagli.DataDocumento;
                        }
                        else
                        {
                            dettaglioDisponibilita.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
                        }
                    }
                }
            }

            // The serial block runs after the lot block. When a row has both, the serial's load,
            // production and expiry dates, description, supplier, Anno and StatoQualita overwrite
            // the values copied from the lot.
            if (rigaDisponibile.IdMatricola != 0)
            {
                dettaglioDisponibilita.IdMatricola = rigaDisponibile.IdMatricola;

                AnagraficaMatricola matricola = AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, dettaglioDisponibilita.IdMatricola);

                if (matricola.IsValid)
                {
                    dettaglioDisponibilita.Matricola = matricola.Matricola;
                    dettaglioDisponibilita.DataCarico = matricola.DataCarico;
                    dettaglioDisponibilita.DataProduzione = matricola.DataProduzione;
                    dettaglioDisponibilita.DataScadenza = matricola.DataScadenza;
                    dettaglioDisponibilita.DescrizioneLottoMatricola = matricola.Descrizione;
                    dettaglioDisponibilita.IdFornitoreLottoMatricola = matricola.IdAnagrafica;
                    dettaglioDisponibilita.MatricolaEsterna = matricola.MatricolaEsterna;
                    dettaglioDisponibilita.Anno = matricola.Anno;
                    dettaglioDisponibilita.StatoQualita = matricola.StatoQualita;

                    //La data carico nei documenti di carico non è obbligatoria se i dettagli sono gestiti dalla data documento,
                    //in questo caso le righe generano dettagli senza data carico facendo in modo che la data documento venga scritta sul dettaglio, in questo caso la data di calcolo
                    //non può essere la data di default (inizio anno) ma deve essere gestita a mano
                    //vedere RMZ20610 – Corretto moviemntazione bilanciati con dettaglio senza lotto
                    if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && DBHelper.IsNullDate(dettaglioDisponibilita.DataCarico))
                    {
                        if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
                        {
                            dettaglioDisponibilita.DataCarico = Entity.ParametriDettagli.DataDocumento;
                        }
                        else
                        {
                            dettaglioDisponibilita.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
                        }
                    }
                }
            }

            // One data layer serves all the variant and coordinate lookups below. Each non-zero id
            // costs one description lookup for each row.
            MagazzinoDataLayer dataLayer = CreateDataLayer<MagazzinoDataLayer>("MagazzinoDataLayer");

            if (rigaDisponibile.IdVariante1 != 0)
            {
                dettaglioDisponibilita.IdVariante1 = rigaDisponibile.IdVariante1;
                dettaglioDisponibilita.Variante1 = dataLayer.GetVarianteDescrizione(rigaDisponibile.IdVariante1);
            }

            if (rigaDisponibile.IdVariante2 != 0)
            {
                dettaglioDisponibilita.IdVariante2 = rigaDisponibile.IdVariante2;
                dettaglioDisponibilita.Variante2 = dataLayer.GetVarianteDescrizione(rigaDisponibile.IdVariante2);
            }

            if (rigaDisponibile.IdVariante3 != 0)
            {
                dettaglioDisponibilita.IdVariante3 = rigaDisponibile.IdVariante3;
                dettaglioDisponibilita.Variante3 = dataLayer.GetVarianteDescrizione(rigaDisponibile.IdVariante3);
            }

            if (rigaDisponibile.IdVariante4 != 0)
            {
                dettaglioDisponibilita.IdVariante4 = rigaDisponibile.IdVariante4;
                dettaglioDisponibilita.Variante4 = dataLayer.GetVarianteDescrizione(rigaDisponibile.IdVariante4);
            }

            if (rigaDisponibile.IdVariante5 != 0)
            {
                dettaglioDisponibilita.IdVariante5 = rigaDisponibile.IdVariante5;
                dettaglioDisponibilita.Variante5 = dataLayer.GetVarianteDescrizione(rigaDisponibile.IdVariante5);
            }

            if (rigaDisponibile.IdCoordinataX != 0)
            {
                dettaglioDisponibilita.IdCoordinataX = rigaDisponibile.IdCoordinataX;
                dettaglioDisponibilita.CoordinataX = dataLayer.GetCoordinataDescrizione(rigaDisponibile.IdCoordinataX);
            }

            if (rigaDisponibile.IdCoordinataY != 0)
            {
                dettaglioDisponibilita.IdCoordinataY = rigaDisponibile.IdCoordinataY;
                dettaglioDisponibilita.CoordinataY = dataLayer.GetCoordinataDescrizione(rigaDisponibile.IdCoordinataY);
            }

            if (rigaDisponibile.IdCoordinataZ != 0)
            {
                dettaglioDisponibilita.IdCoordinataZ = rigaDisponibile.IdCoordinataZ;
                dettaglioDisponibilita.CoordinataZ = dataLayer.GetCoordinataDescrizione(rigaDisponibile.IdCoordinataZ);
            }

            if (rigaDisponibile.IdCoordinataW != 0)
            {
                dettaglioDisponibilita.IdCoordinataW = rigaDisponibile.IdCoordinataW;
                dettaglioDisponibilita.CoordinataW = dataLayer.GetCoordinataDescrizione(rigaDisponibile.IdCoordinataW);
            }

            dettaglioDisponibilita.Attributo = rigaDisponibile.Attributo;
            dettaglioDisponibilita.Commessa = rigaDisponibile.Commessa;
            dettaglioDisponibilita.SottoCommessa = rigaDisponibile.SottoCommessa;
            // The displayed quantities are in the document unit: the base quantity divided by
            // FattoreConversione, with 0 treated as 1 to avoid dividing by zero. A base quantity
            // of 24 with factor 12 gives 2; with factor 0 it stays 24. The Base fields keep the
            // undivided value.
            dettaglioDisponibilita.QtaGiacenza = (rigaDisponibile.QtaDisponibile / (Entity.ParametriDettagli.FattoreConversione != 0 ? Entity.ParametriDettagli.FattoreConversione : 1));
            dettaglioDisponibilita.QtaGiacenzaBase = rigaDisponibile.QtaDisponibile;
            dettaglioDisponibilita.QtaPresuntoDisponibile = (rigaDisponibile.QtaPresuntoDisponibile / (Entity.ParametriDettagli.FattoreConversione != 0 ? Entity.ParametriDettagli.FattoreConversione : 1));
            dettaglioDisponibilita.QtaPresuntoDisponibileBase = rigaDisponibile.QtaPresuntoDisponibile;
            dettaglioDisponibilita.QtaVendibile = (rigaDisponibile.QtaVendibile / (Entity.ParametriDettagli.FattoreConversione != 0 ? Entity.ParametriDettagli.FattoreConversione : 1));
            dettaglioDisponibilita.QtaVendibileBase = rigaDisponibile.QtaVendibile;
            dettaglioDisponibilita.FattoreConversione = Entity.ParametriDettagli.FattoreConversione;
            dettaglioDisponibilita.QtaDisponibileNonFatturata = rigaDisponibile.QtaDisponibileNonFatturata;
            dettaglioDisponibilita.QtaDisponibileNonFatturataBase = rigaDisponibile.QtaDisponibileNonFatturata * Entity.ParametriDettagli.FattoreConversione;
   
            // Attribute values are copied only when the company enables detail attributes;
            // LeggiDati passes the same flag to the availability query.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                dettaglioDisponibilita.AttributoText1 = rigaDisponibile.AttributoText1;
                dettaglioDisponibilita.AttributoText2 = rigaDisponibile.AttributoText2;
                dettaglioDisponibilita.AttributoText3 = rigaDisponibile.AttributoText3;
                dettaglioDisponibilita.AttributoText4 = rigaDisponibile.AttributoText4;
                dettaglioDisponibilita.AttributoText5 = rigaDisponibile.AttributoText5;
                dettaglioDisponibilita.AttributoText6 = rigaDisponibile.AttributoText6;
                dettaglioDisponibilita.AttributoText7 = rigaDisponibile.AttributoText7;
                dettaglioDisponibilita.AttributoText8 = rigaDisponibile.AttributoText8;
                dettaglioDisponibilita.AttributoText9 = rigaDisponibile.AttributoText9;
                dettaglioDisponibilita.AttributoText10 = rigaDisponibile.AttributoText10;
                dettaglioDisponibilita.AttributoNum1 = rigaDisponibile.AttributoNum1;
                dettaglioDisponibilita.AttributoNum2 = rigaDisponibile.AttributoNum2;
                dettaglioDisponibilita.AttributoNum3 = rigaDisponibile.AttributoNum3;
                dettaglioDisponibilita.AttributoNum4 = rigaDisponibile.AttributoNum4;
                dettaglioDisponibilita.AttributoNum5 = rigaDisponibile.AttributoNum5;
                dettaglioDisponibilita.AttributoDate1 = rigaDisponibile.AttributoDate1;
                dettaglioDisponibilita.AttributoDate2 = rigaDisponibile.AttributoDate2;
                dettaglioDisponibilita.AttributoDate3 = rigaDisponibile.AttributoDate3;
                dettaglioDisponibilita.AttributoDate4 = rigaDisponibile.AttributoDate4;
                dettaglioDisponibilita.AttributoDate5 = rigaDisponibile.AttributoDate5;
                dettaglioDisponibilita.AttributoBool1 = rigaDisponibile.AttributoBool1;
                dettaglioDisponibilita.AttributoBool2 = rigaDisponibile.AttributoBool2;
                dettaglioDisponibilita.AttributoBool3 = rigaDisponibile.AttributoBool3;
                dettaglioDisponibilita.AttributoBool4 = rigaDisponibile.AttributoBool4;
                dettaglioDisponibilita.AttributoBool5 = rigaDisponibile.AttributoBool5;
                dettaglioDisponibilita.AttributoBool6 = rigaDisponibile.AttributoBool6;
                dettaglioDisponibilita.AttributoBool7 = rigaDisponibile.AttributoBool7;
                dettaglioDisponibilita.AttributoBool8 = rigaDisponibile.AttributoBool8;
                dettaglioDisponibilita.AttributoBool9 = rigaDisponibile.AttributoBool9;
                dettaglioDisponibilita.AttributoBool10 = rigaDisponibile.AttributoBool10;
            }
            
            // Rows are appended in call order, so righeMaster keeps the order of the filtered
            // source list and the contatore numbering.
            righeMaster.Add(dettaglioDisponibilita);
            #endregion Logica            
        }

        private string GetDescrizioneVariante(int idVariante)
        {
            #region Variabili

            DataDB dataLayer = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            System.Data.DataTable dt = new System.Data.DataTable();

            #endregion Variabili

            #region Logica

            sb.Clear();
            sb.Append("SELECT Descrizione ");
            sb.Append("FROM MAGVariantiRighe ");
            sb.Append("WHERE IdVariante = @IdVariante ");

            dataLayer.ExecuteRead(dt, sb.ToString(), new DataParameter("@IdVariante", DataType.Int, idVariante));

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<string>("Descrizione");
            }
            return null;
            #endregion Logica
        }
        private string GetDescrizioneCoordinata(int idCoordinata)
        {
            #region Variabili

            StringBuilder sb = new StringBuilder();
            DataDB dataLayer = DataDBFactory.DBCreate();
            System.Data.DataTable dt = new System.Data.DataTable();

            #endregion Variabili

            #region Logica

            sb.Append("SELECT Descrizione ");
            sb.Append("FROM MAGCoordinate ");
            sb.Append("WHERE IdCoordinata = @IdCoordinata");

            dataLayer.ExecuteRead(dt, sb.ToString(), new DataParameter("IdCoordinata", DataType.Int, idCoordinata));
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<string>("Descrizione");
            }
            return null;
            #endregion Logica
        }

        #endregion Methods

        #region Read
        /// <summary>
        /// Returns the master-detail list shown by the modal: availability rows as masters and,
        /// except in multiple unload, movement rows as their details.
        /// </summary>
        private ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli> LeggiDati()
        {
            // Read once here for the attribute flag passed to the availability query.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            //il depositoDaUtilizzare si ricava in base ai documenti
            string depositoDaUtilizzare = "";
            //il metodo di calcolo cambia se si tratta di un movimento con causale " Da un deposito ad un altro deposito"
            if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == true)
            {
                // For a warehouse-to-warehouse causal, a negative availability sign reads
                // Deposito1 and any other sign reads Deposito2; every other causal reads
                // Deposito1.
                if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                {
                    depositoDaUtilizzare = Entity.ParametriDettagli.Deposito1;
                }
                else
                {
                    depositoDaUtilizzare = Entity.ParametriDettagli.Deposito2;
                }
            }
            else
            {
                depositoDaUtilizzare = Entity.ParametriDettagli.Deposito1;
            }

            //ora creo la collection dei dettagli
            ArticoloMagazzinoDataLayer dataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            // The query uses the calculation date and the presumed delivery date set by Read, and
            // it receives the current document type and id.
            List<RigaDisponibileDettaglio> listaRigheDisponibili = dataLayer.GetIndiciMagazzinoDettagli(
                    Entity.ParametriDettagli.Articolo, depositoDaUtilizzare, Entity.DataRegistrazione, Entity.ParametriDettagli.TipoDocumento, 
                    Entity.ParametriDettagli.IdDocumento, Entity.DataPresuntaConsegna, parametriAzienda.AbilitaGestioneAttributiDettagli, true);

            // In read-only mode only rows whose whole detail key matches the caller's detail
            // survive. Null strings are compared as empty, so a null Commessa matches "".
            if (Entity.ParametriDettagli.SolaLettura == true)
            {
                listaRigheDisponibili = listaRigheDisponibili.Where(a => a.IdLotto == Entity.ParametriDettagli.IdLotto &&
                    a.IdMatricola == Entity.ParametriDettagli.IdMatricola && a.IdVariante1 == Entity.ParametriDettagli.IdVariante1 &&
                    a.IdVariante2 == Entity.ParametriDettagli.IdVariante2 && a.IdVariante3 == Entity.ParametriDettagli.IdVariante3 &&
                    a.IdVariante4 == Entity.ParametriDettagli.IdVariante4 && a.IdVariante5 == Entity.ParametriDettagli.IdVariante5 &&
                    a.IdCoordinataX == Entity.ParametriDettagli.IdCoordinataX && a.IdCoordinataY == Entity.ParametriDettagli.IdCoordinataY &&
                    a.IdCoordinataZ == Entity.ParametriDettagli.IdCoordinataZ && a.IdCoordinataW == Entity.ParametriDettagli.IdCoordinataW &&
                    (a.Attributo ?? "") == (Entity.ParametriDettagli.Attributo ?? "") && (a.Commessa ?? "") == (Entity.ParametriDettagli.Commessa ?? "") &&
                    (a.SottoCommessa ?? "") == (Entity.ParametriDettagli.SottoCommessa ?? "")).ToList();
            }

            // When both lots and serials are managed, the serial class assigned below overwrites
            // this NumerazionePerAnno value.
            if (Entity.ParametriDettagli.GestitoLotti && !string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneLotti))
            {
                ClasseNumerazioneLotti classeLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneLotti);
                Entity.NumerazionePerAnno = classeLotti.NumerazionePerAnno;
            }

            if (Entity.ParametriDettagli.GestitoMatricole && !string.IsNullOrWhiteSpace(Entity.ParametriDettagli.ClasseNumerazioneMatricole))
            {
                ClasseNumerazioneMatricole classeMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, Entity.ParametriDettagli.ClasseNumerazioneMatricole);
                Entity.NumerazionePerAnno = classeMatricole.NumerazionePerAnno;
            }

            List<RigaDettaglioDisponibilitaDettagli> righeMaster = new List<RigaDettaglioDisponibilitaDettagli>();
            // Row numbers start at 1 and increase only for rows that survive every filter.
            int contatore = 1;

            if (Entity.ParametriDettagli.ScaricoMultiplo)
            {
                // Each id in IdDettagliDaFiltrareList removes every availability row whose
                // GetKey() equals it.
                foreach (string id in Entity.ParametriDettagli.IdDettagliDaFiltrareList)
                {
                    listaRigheDisponibili.RemoveAll(a => a.GetKey() == id);
                }
            }

            if (Entity.SoloDettagliDisponibili)
            {
                // Runs on the list after the read-only and multiple-unload filters, so only
                // positive available quantities reach the display rows.
                listaRigheDisponibili.RemoveAll(a => a.QtaDisponibile <= 0);
            }

            foreach (RigaDisponibileDettaglio riga in listaRigheDisponibili)
            {
                InserisciRigaDisponibileDettaglio(riga, contatore, righeMaster);
                contatore++;
            }

            List<RigaMovimentiDettagli> righeDetail = new List<RigaMovimentiDettagli>();
            // In multiple unload no movements are loaded, righeDetail stays empty and no master
            // row gets a RelationInfo.
            if (!Entity.ParametriDettagli.ScaricoMultiplo)
            {
                // The procedure gets the same article, warehouse and calculation date as the
                // availability query, plus the month-start date set by Read.
                DataDB database = DataDBFactory.DBCreate();
                DataParameters dataParams = new DataParameters();

                dataParams.Add(new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo));
                dataParams.Add(new DataParameter("Deposito", DataType.String, depositoDaUtilizzare));
                dataParams.Add(new DataParameter("DataCalcolo", DataType.Date, Entity.DataRegistrazione));
                dataParams.Add(new DataParameter("DataPresuntaConsegna", DataType.Date, Entity.DataPresuntaConsegna));
                dataParams.Add(new DataParameter("VisualizzaDettMovMag", DataType.Boolean, Entity.VisualizzaDettMovMag));
                dataParams.Add(new DataParameter("DataInizioMovimentazione", DataType.Date, Entity.DataInizioMovimentazione));

                righeDetail = database.ExecuteStoredProc<List<RigaMovimentiDettagli>>
                    ("MAGMovimentiDettagli", dataParams);

                // RelationInfo is the key that pairs each availability row with its movement rows,
                // so it must be built exactly as at the next block: the same field order, joined by
                // underscores, with null strings treated as empty. For example, IdLotto 12,
                // IdMatricola 0, every variant and coordinate 0, Commessa "C1" and the other strings
                // null give "12_0_0_0_0_0_0_0_0_0_0__C1_". The separator keeps lot 1 with serial 20
                // apart from lot 12 with serial 0.
                righeMaster.ForEach(a =>
                    a.RelationInfo = a.IdLotto.ToString() + "_" + a.IdMatricola.ToString() + "_" + a.IdVariante1.ToString() 
                    + "_" + a.IdVariante2.ToString() + "_" + a.IdVariante3.ToString() + "_" + a.IdVariante4.ToString() 
                    + "_" + a.IdVariante5.ToString() + "_" + a.IdCoordinataX.ToString() + "_" + a.IdCoordinataY.ToString() 
                    + "_" + a.IdCoordinataZ.ToString() + "_" + a.IdCoordinataW.ToString() 
                    + "_" + (a.Attributo == null ? "" : a.Attributo) + "_" +
                    (a.Commessa == null ? "" : a.Commessa) + "_" + (a.SottoCommessa == null ? "" : a.SottoCommessa));

                // Movement rows must build their key with exactly the same formula as the master
                // rows, or no movement links to its availability row.
                righeDetail.ForEach(a => a.RelationInfo = a.IdLotto.ToString() + "_" + a.IdMatricola.ToString() + "_" + a.IdVariante1.ToString()
                 + "_" + a.IdVariante2.ToString() + "_" + a.IdVariante3.ToString() + "_" + a.IdVariante4.ToString()
                 + "_" + a.IdVariante5.ToString() + "_" + a.IdCoordinataX.ToString() + "_" + a.IdCoordinataY.ToString()
                 + "_" + a.IdCoordinataZ.ToString() + "_" + a.IdCoordinataW.ToString()
                 + "_" + (a.Attributo == null ? "" : a.Attributo) + "_" +
                    (a.Commessa == null ? "" : a.Commessa) + "_" + (a.SottoCommessa == null ? "" : a.SottoCommessa));
            }

            // Masters and details are linked by comparing their RelationInfo properties as
            // strings.
            PropertyRelation relationInfo = new PropertyRelation(nameof(RigaDettaglioDisponibilitaDettagli.RelationInfo), nameof(RigaMovimentiDettagli.RelationInfo), DataType.String);
            return new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(
                righeMaster, righeDetail, relationInfo);
        }

        #endregion
    }
}
