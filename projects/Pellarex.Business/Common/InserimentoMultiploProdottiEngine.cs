/*
 * Builds a modal for choosing several warehouse products at once and turning the selection into
 * document rows. Read works out, from the company warehouse parameters and the calling document's
 * parameters, which stock indices to compute and show. It also picks the depot that availability
 * is computed on and fills a temporary table through the MAGInserimentoMultiploProdotti stored
 * procedure. On "Ok", Action groups the selected rows of that table into mListaParametriResult and
 * passes control to the subclass's AddRigheResult. Subclasses can use AddRigaResult there, which
 * re-reads the selected rows to attach movement details. The temp table named by Entity.Prodotti
 * is shared by every query, so Read must run before Action.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Acquisti;
using Pellarex.Vendite;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Qualita;

namespace Pellarex.Common
{
    /// <summary>
    /// La possibilità di effettuare più volte la scelta dei prodotti dal magazzino permette sostanzialmente di inserire più righe contemporaneamente.
    /// </summary>
    public abstract class InserimentoMultiploProdottiEngine : ModalEngineBase
    {
        /// <summary>
        /// Grouped selection from the last "Ok" action: one entry per row type, article and unit,
        /// with the summed quantity. Each "Ok" replaces the whole list rather than appending to it.
        /// </summary>
        protected List<RigaParametriResult> mListaParametriResult;

        #region Abstract Methods

        /// <summary>
        /// Each subclass implements this to turn mListaParametriResult into result rows on the
        /// given entity. Action calls it only after the list has been refreshed from the temp
        /// table.
        /// </summary>
        protected abstract void AddRigheResult(ResultEntity result);

        #endregion Abstract Methods

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InserimentoMultiploProdottiEngine"/> class.
        /// </summary>
        /// <param name="itemName">The name of the custom style class associated with this object.</param>
        protected InserimentoMultiploProdottiEngine(string itemName) : base(itemName)
        {
            // Starts as an empty list, so subclasses can read it before any "Ok" action without a
            // null check.
            this.mListaParametriResult = new List<RigaParametriResult>();
        }

        #endregion Constructors

        #region Protected Properties

        /// <summary>
        /// Uses 'as', so it returns null when mEntity is some other entity type.
        /// </summary>
        protected InserimentoMultiploProdottiEntity Entity
        {
            get
            {
                return this.mEntity as InserimentoMultiploProdottiEntity;
            }
        }

        #endregion Protected Properties

        #region Read

        /// <summary>
        /// Resolves the calculation date and depot, sets the index and visibility flags, and then
        /// loads the products temp table. The flags set here are passed to the stored procedure and
        /// also stored on the entity.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            InserimentoMultiploProdottiParamEntity Param = param as InserimentoMultiploProdottiParamEntity;

            Entity.CalcolaIndiciMagazzino = parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
            Entity.CalcolaIndiciMagazzinoDettagliato = parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato;
            // The availability date defaults to the application date. Depending on
            // TipoDataCalcoloDisponibileDettagli it becomes the document date or the registration
            // date. The two tests check different values of the same enum, so at most one of them
            // applies.
            DateTime dataDisponibile = UserContext.Current.DataApplicazione;
            if (parametriAziendaMagazzino.TipoDataCalcoloDisponibileDettagli == Enum.TipoDataCalcoloIndiciMagazzino.DataDocumento)
            {
                dataDisponibile = Param.DataDocumento;
            }
            if (parametriAziendaMagazzino.TipoDataCalcoloDisponibileDettagli == Enum.TipoDataCalcoloIndiciMagazzino.DataRegistrazione)
            {
                dataDisponibile = Param.DataRegistrazione;
            }
            // Stays false unless DeterminaDepositoCalcolo finds a depot whose stock can be
            // evaluated.
            bool depositoTrovato = false;
            string depositoCalcolo = this.DeterminaDepositoCalcolo(Param.Causale, Param.Deposito, Param.DataRegistrazione, Param.TipoDocumento, ref depositoTrovato);
            // With no depot, every index calculation and availability column is switched off. The
            // procedure then receives false flags and an empty depot string.
            if (!depositoTrovato)
            {
                Entity.CalcolaIndiciMagazzino = false;
                Entity.CalcolaIndiciMagazzinoDettagliato = false;
                Entity.VisualizzaDisponibile = false;
                Entity.VisualizzaPresuntoDisponibile = false;
                Entity.VisualizzaVendibile = false;
            }
            else
            {
                // Indices are computed only when the caller asked for at least one column and the
                // company enables the calculation; detailed indices also need their own company
                // flag. Example: a caller asks only for Vendibile, and the company enables the
                // basic but not the detailed calculation. This gives CalcolaIndiciMagazzino true
                // and CalcolaIndiciMagazzinoDettagliato false.
                Entity.CalcolaIndiciMagazzino = (Param.VisualizzaDisponibile || Param.VisualizzaPresuntoDisponibile || Param.VisualizzaVendibile) && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                Entity.CalcolaIndiciMagazzinoDettagliato = Entity.CalcolaIndiciMagazzino && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdottiDettagliato;

                // For passive-cycle documents the visible columns come from the company warehouse
                // parameters, and the caller's flags are ignored. Every other family uses the
                // caller's flags. In both cases a column shows only if the company enables the
                // index calculation.
                if (Param.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                {
                    Entity.VisualizzaDisponibile = parametriAziendaMagazzino.VisualizzaDisponibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                    Entity.VisualizzaPresuntoDisponibile = parametriAziendaMagazzino.VisualizzaPresuntoDisponibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                    Entity.VisualizzaVendibile = parametriAziendaMagazzino.VisualizzaVendibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                }
                else
                {
                    Entity.VisualizzaDisponibile = Param.VisualizzaDisponibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                    Entity.VisualizzaPresuntoDisponibile = Param.VisualizzaPresuntoDisponibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                    Entity.VisualizzaVendibile = Param.VisualizzaVendibile && parametriAziendaMagazzino.AbilitaCalcoloIndiciInserimentoMultiploProdotti;
                }
            }

            // These parameters go to MAGInserimentoMultiploProdotti by name, so the names must
            // match the procedure's parameters.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("DataDisponibile", DataType.Date, dataDisponibile));
            dataParameters.Add(new DataParameter("Deposito", DataType.String, depositoCalcolo));
            dataParameters.Add(new DataParameter("TipoDocumento", DataType.Int, Param.TipoDocumento));
            dataParameters.Add(new DataParameter("IdDocumento", DataType.Int, Param.IdDocumento));
            dataParameters.Add(new DataParameter("Utente", DataType.String, Pellarex.EstroAF.UserContext.Current.User));
            dataParameters.Add(new DataParameter("CalcolaIndici", DataType.Boolean, Entity.CalcolaIndiciMagazzino));
            dataParameters.Add(new DataParameter("CalcolaIndiciDettagliati", DataType.Boolean, Entity.CalcolaIndiciMagazzinoDettagliato));
            dataParameters.Add(new DataParameter("CalcolaPresunto", DataType.Boolean, Entity.VisualizzaPresuntoDisponibile));
            dataParameters.Add(new DataParameter("CalcolaVendibile", DataType.Boolean, Entity.VisualizzaVendibile));
            // The procedure output is loaded into a temp table registered as "Prodotti" with
            // CodArt as key. Its TableName is what Action and AddDettagliMovimentazioneRiga query
            // later, filtering on IsSelected.
            Entity.Prodotti = CreateTempTableSP<RigaInserimentoMultiploProdotti>("Prodotti", "MAGInserimentoMultiploProdotti", dataParameters, "CodArt");
            Entity.TipoDocumento = Param.TipoDocumento;
            Entity.TipoAnagrafica = Param.TipoAnagrafica;
            Entity.IdAnagrafica = Param.IdAnagrafica;
            Entity.NrDettaglio = Param.NrDettaglio;

            // NuovaRigaQtaZero is taken from the settings of the module that matches the document
            // family. For any other family it keeps the value the entity already had.
            if (Param.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
                Entity.NuovaRigaQtaZero = parametriAziendaVendite.NuovaRigaQtaZeroVendite;
            }
            else if (Param.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
            {
                ParametriAziendaAcquisti parametriAziendaAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(this.AlbeTor);
                Entity.NuovaRigaQtaZero = parametriAziendaAcquisti.NuovaRigaQtaZeroAcquisti;
            }
            else if (Param.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
            {
                Entity.NuovaRigaQtaZero = parametriAziendaMagazzino.NuovaRigaQtaZeroMagazzino;
            }
            return Entity;
        }
        #endregion Read

        #region Action

        /// <summary>
        /// Only "Ok" is handled; every other action name returns null and is not passed to the base
        /// class.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();
            if (actionName == "Ok")
            {
                DataDB db = DataDBFactory.DBCreate();
                // Grouping merges the selected rows that share row type, article and unit, summing
                // their quantities. Example: two selected lines of the same article and unit with
                // Qta 3 and 2 become one entry with Qta 5.
                string sql = string.Format("SELECT TipoRiga, CodArt, CodUnMis, Qta = SUM(Qta) FROM {0} WHERE IsSelected = 1 GROUP BY TipoRiga, CodArt, CodUnMis ", Entity.Prodotti.TableName);
                // The list is replaced before AddRigheResult runs, so the subclass always sees the
                // current selection.
                this.mListaParametriResult = db.ExecuteRead<List<RigaParametriResult>>(sql.ToString());
                this.AddRigheResult(resultEntity);
                return resultEntity;

            }
            return null;
        }
        #endregion Action

        #region Methods

        /// <summary>
        /// Adds to righeResult one row for a selected product (article, unit, summed quantity and,
        /// on document rows, the row type), with its movement details.
        /// </summary>
        protected virtual void AddRigaResult<T>(List<T> righeResult, RigaParametriResult parametri) where T : RigaDocumentoBaseResult, new()
        {
            T rigaResult = new T();
            rigaResult.Articolo = parametri.Articolo;
            rigaResult.UnitaMisura = parametri.UnitaMisura;
            rigaResult.Quantita = parametri.Quantita;
            // Only RigaDocumentoOperativoResult carries TipoRiga, so other result types skip this
            // assignment.
            if (rigaResult is RigaDocumentoOperativoResult rigaDocumento)
            {
                rigaDocumento.TipoRiga = parametri.TipoRiga;
            }
            this.AddDettagliMovimentazioneRiga(parametri, rigaResult);
            righeResult.Add(rigaResult);
        }

        /// <summary>
        /// Metodo generico per aggiungere i dettagli movimentazioni
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parametri"></param>
        /// <param name="rigaResult"></param>
        protected virtual void AddDettagliMovimentazioneRiga<T>(RigaParametriResult parametri, T rigaResult) where T : RigaDocumentoBaseResult
        {
            // Movement details are built only for depot-to-depot movements, or when causale 1 does
            // not carry a positive sign on the available quantity. A non-transfer row whose
            // causale 1 is positive gets no details.
            if (rigaResult.Causale1_MovimentoDaDepositoADeposito || rigaResult.Causale1_FlagQtaDisponibile != Enum.Segno.Positivo)
            {
                // Re-reads the selected rows without grouping, so each lot, serial number,
                // location and variant line becomes its own detail. The query runs again on every
                // call.
                DataDB db = DataDBFactory.DBCreate();
                string sql = string.Format("SELECT TipoRiga, CodArt, CodUnMis, Qta, Disponibile, DisponibileBase, PresuntoDisponibile, PresuntoDisponibileBase, " +
                    "Vendibile, VendibileBase, IdLotto, CodLotto, IdMatricola, CodMatricola, CodMatricolaEsterna, Anno, DescrizioneDettaglio, IdAnagrafica, DataProduzione, " +
                    "DataCarico, DataScadenza, Riferimento, StatoQualita,IdCoordinataX, CodCoordinataX, IdCoordinataY, CodCoordinataY, IdCoordinataZ, CodCoordinataZ, " +
                    "IdCoordinataW, CodCoordinataW, IdVariante1, CodVariante1, IdVariante2, CodVariante2, IdVariante3, CodVariante3, IdVariante4, CodVariante4, IdVariante5, CodVariante5 " +
                    "FROM {0} WHERE IsSelected = 1 ",
                    Entity.Prodotti.TableName);
                List<RigaParametriResult> rows = db.ExecuteRead<List<RigaParametriResult>>(sql.ToString());
                // Numbering starts at 1 in query order. Both legs of a transfer share the same
                // number, which pairs the causale 2 detail with its causale 1 detail.
                int index = 1;
                // Rows are matched on article only, so selected lines with the same article but a
                // different unit or row type also end up on this row.
                foreach (RigaParametriResult rowDettagli in rows.Where(a => a.Articolo == parametri.Articolo))
                {
                    this.AggiungiDettaglioMovimentazione(rigaResult, index, rowDettagli, 1);
                    if (rigaResult.Causale1_MovimentoDaDepositoADeposito)
                    {
                        this.AggiungiDettaglioMovimentazione(rigaResult, index, rowDettagli, 2);
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Builds one movement detail. nrDettaglio is 1 for the causale 1 side and 2 for the
        /// causale 2 side. nrDettaglioMovimentazione is the detail's sequence number, which is
        /// shared by both sides.
        /// </summary>
        private void AggiungiDettaglioMovimentazione<T>(T rigaResult, int nrDettaglioMovimentazione, RigaParametriResult rowDettagli, int nrDettaglio) where T : RigaDocumentoBaseResult
        {
            RigaDettaglioMovimentazioneBase rigaDettaglio = new RigaDettaglioMovimentazioneBase();
            rigaDettaglio.State = EntityState.Unchanged;
            rigaDettaglio.IdDocumento = 0;
            rigaDettaglio.IdRiga = 0;
            rigaDettaglio.NrDettaglio = nrDettaglio;
            rigaDettaglio.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            if (nrDettaglio == 1)
            {
                rigaDettaglio.FlagQtaDisponibile = rigaResult.Causale1_FlagQtaDisponibile;

                // On a depot-to-depot transfer, the side with a positive sign is flagged with
                // NrRigaDettaglioFiltrato 1. It is also linked, through
                // NrDettaglioMovimentazioneLink, to the detail with the same sequence number.
                if (rigaResult.Causale1_MovimentoDaDepositoADeposito && rigaResult.Causale1_FlagQtaDisponibile == Enum.Segno.Positivo)
                {
                    rigaDettaglio.NrRigaDettaglioFiltrato = 1;
                    rigaDettaglio.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                }
            }
            else
            {
                rigaDettaglio.FlagQtaDisponibile = rigaResult.Causale2_FlagQtaDisponibile;

                if (rigaResult.Causale1_MovimentoDaDepositoADeposito && rigaResult.Causale2_FlagQtaDisponibile == Enum.Segno.Positivo)
                {
                    rigaDettaglio.NrRigaDettaglioFiltrato = 1;
                    rigaDettaglio.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                }
            }
            // For serial-managed articles each detail counts as 1, whatever the selected quantity.
            // Otherwise the absolute quantity is used, and the base quantity is that value times
            // the conversion factor. Example: Qta -4 with factor 12 gives 4 and 48.
            if (rigaResult.GestitoMatricole)
            {
                rigaDettaglio.QtaDettaglio = 1;
                rigaDettaglio.QtaDettaglioBase = 1;
            }
            else
            {
                rigaDettaglio.QtaDettaglio = Math.Abs(rowDettagli.Quantita);
                rigaDettaglio.QtaDettaglioBase = Math.Abs(rowDettagli.Quantita) * rigaResult.FattoreConversione;
            }
            rigaDettaglio.QtaGiacenza = rowDettagli.Disponibile;
            rigaDettaglio.QtaGiacenzaBase = rowDettagli.DisponibileBase;
            rigaDettaglio.QtaPresuntoDisponibile = rowDettagli.PresuntoDisponibile;
            rigaDettaglio.QtaPresuntoDisponibileBase = rowDettagli.PresuntoDisponibileBase;
            rigaDettaglio.QtaVendibile = rowDettagli.Vendibile;
            rigaDettaglio.QtaVendibileBase = rowDettagli.VendibileBase;
            rigaDettaglio.FattoreConversione = rigaResult.FattoreConversione;
            rigaDettaglio.IdLotto = rowDettagli.IdLotto;
            rigaDettaglio.Lotto = rowDettagli.Lotto;
            rigaDettaglio.IdMatricola = rowDettagli.IdMatricola;
            rigaDettaglio.Matricola = rowDettagli.Matricola;
            rigaDettaglio.MatricolaEsterna = rowDettagli.MatricolaEsterna;
            rigaDettaglio.Anno = rowDettagli.Anno;
            rigaDettaglio.DescrizioneLottoMatricola = rowDettagli.DescrizioneLottoMatricola;
            rigaDettaglio.IdFornitoreLottoMatricola = rowDettagli.IdFornitoreLottoMatricola;
            rigaDettaglio.DataProduzione = rowDettagli.DataProduzione;
            rigaDettaglio.DataCarico = rowDettagli.DataCarico;
            rigaDettaglio.DataScadenza = rowDettagli.DataScadenza;
            rigaDettaglio.Riferimento = rowDettagli.Riferimento;
            rigaDettaglio.StatoQualita = rowDettagli.StatoQualita;
            rigaDettaglio.IdVariante1 = rowDettagli.IdVariante1;
            rigaDettaglio.IdVariante2 = rowDettagli.IdVariante2;
            rigaDettaglio.IdVariante3 = rowDettagli.IdVariante3;
            rigaDettaglio.IdVariante4 = rowDettagli.IdVariante4;
            rigaDettaglio.IdVariante5 = rowDettagli.IdVariante5;
            rigaDettaglio.Variante1 = rowDettagli.Variante1;
            rigaDettaglio.Variante2 = rowDettagli.Variante2;
            rigaDettaglio.Variante3 = rowDettagli.Variante3;
            rigaDettaglio.Variante4 = rowDettagli.Variante4;
            rigaDettaglio.Variante5 = rowDettagli.Variante5;
            // Location coordinates are copied for non-transfer rows. On a transfer they are copied
            // only to the side whose own causale sign is negative, so a side with a non-negative
            // sign gets none.
            if (!rigaResult.Causale1_MovimentoDaDepositoADeposito ||
                (rigaResult.Causale1_MovimentoDaDepositoADeposito && rigaResult.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo && nrDettaglio == 1) ||
                (rigaResult.Causale1_MovimentoDaDepositoADeposito && rigaResult.Causale2_FlagQtaDisponibile == Enum.Segno.Negativo && nrDettaglio == 2))
            {
                rigaDettaglio.IdCoordinataX = rowDettagli.IdCoordinataX;
                rigaDettaglio.IdCoordinataY = rowDettagli.IdCoordinataY;
                rigaDettaglio.IdCoordinataZ = rowDettagli.IdCoordinataZ;
                rigaDettaglio.IdCoordinataW = rowDettagli.IdCoordinataW;
                rigaDettaglio.CoordinataX = rowDettagli.CoordinataX;
                rigaDettaglio.CoordinataY = rowDettagli.CoordinataY;
                rigaDettaglio.CoordinataZ = rowDettagli.CoordinataZ;
                rigaDettaglio.CoordinataW = rowDettagli.CoordinataW;
            }
            // The details list is created on the first detail added, so earlier details on the row
            // are kept.
            if (rigaResult.DettagliMovimentazione == null)
            {
                rigaResult.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
            }
            rigaResult.DettagliMovimentazione.Add(rigaDettaglio);
        }

        /// <summary>
        /// Returns the depot whose stock is evaluated and sets depositoTrovato. With a causale, a
        /// non-transfer uses deposito. A transfer uses deposito when causale 1 is negative,
        /// otherwise Deposito2 when causale 2 exists and is negative. Without a causale, only the
        /// listed sales document types use deposito. In every other case it returns an empty string
        /// and leaves depositoTrovato false.
        /// </summary>
        private string DeterminaDepositoCalcolo(string causale, string deposito, DateTime dataRegistrazione, Enum.TipologiaDocumento tipoDocumento, ref bool depositoTrovato)
        {
            string depositoCalcolo = "";
            if (!string.IsNullOrWhiteSpace(causale))
            {
                var causaleResult = AlbeTorCommon.GetCausaleMagazzinoResult(this.AlbeTor, causale, dataRegistrazione, false);
                // A causale with no resolved code leaves the depot unfound.
                if (causaleResult.CausaleMagazzino.Causale != null)
                {
                    if (causaleResult.CausaleMagazzino.MovimentoDaDepositoADeposito)
                    {
                        if (causaleResult.CausaleMagazzino.FlagQtaDisponibile == Enum.Segno.Negativo)
                        {
                            depositoCalcolo = deposito;
                            depositoTrovato = true;
                        }
                        else if (!string.IsNullOrWhiteSpace(causaleResult.CausaleMagazzino.CausaleMagazzino2.Causale)
                            && causaleResult.CausaleMagazzino.CausaleMagazzino2.FlagQtaDisponibile == Enum.Segno.Negativo)
                        {
                            depositoCalcolo = causaleResult.CausaleMagazzino.Deposito2;
                            depositoTrovato = true;
                        }
                    }
                    else
                    {
                        depositoCalcolo = deposito;
                        depositoTrovato = true;
                    }
                }
            }
            else
            {
                // Per i documenti di vendita non occorre causale
                if (tipoDocumento == Enum.TipologiaDocumento.DDTEmesso ||
                    tipoDocumento == Enum.TipologiaDocumento.Fattura ||
                    tipoDocumento == Enum.TipologiaDocumento.OrdineDaCliente ||
                    tipoDocumento == Enum.TipologiaDocumento.NotaPerCliente ||
                    tipoDocumento == Enum.TipologiaDocumento.Preventivo ||
                    tipoDocumento == Enum.TipologiaDocumento.Consegna)
                {
                    depositoCalcolo = deposito;
                    depositoTrovato = true;
                }
            }
            return depositoCalcolo;
        }
        #endregion Methods
    }
}
