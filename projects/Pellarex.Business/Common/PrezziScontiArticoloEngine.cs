/*
 * Fills a PrezziScontiArticoloEntity from its parameter entity and attaches a list of candidate
 * prices or discounts for one product line. Read calls base.Read, copies every parameter onto the
 * entity, then calls CreaTemporaneoPrezziSconti. That method fetches the price detail and picks
 * one of two paths. GetTemporaneoSconti builds a discount table. GetTemporaneoPrezzi builds a
 * price table and fills it through PopolaTemporaneo. Each temp table gets the column shape of the
 * document rows table through an empty SELECT INTO, then holds one row per price or discount
 * source, tagged in TipoValore, and is read back whole as RigaPrezziSconti items.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Classe di engine per l'entità "PrezziScontiArticolo"
    /// </summary>
    public class PrezziScontiArticoloEngine : ModalEngineBase
    {
        #region Constructors

        /// <summary>
        /// Costruttore della classe "Engine"
        /// </summary>
        /// <param name="itemName">Nomr dell'item associato all'engine</param>
        protected PrezziScontiArticoloEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Public Members

        #region Protected Properties

        /// <summary>
        /// Rappresenta l'entità sottostante all'engine
        /// </summary>
        protected PrezziScontiArticoloEntity Entity
        {
            get
            {
                // The "as" cast gives null when mEntity is not a PrezziScontiArticoloEntity, so
                // every member below needs base.Read to have set mEntity to that type first.
                return mEntity as PrezziScontiArticoloEntity;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Legge ed aggiorna le informazioni necessarie all'entity dell'engine
        /// </summary>
        /// <param name="param">Eventuali parametri di lettura</param>
        /// <returns>L'entity associata all'engine</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // This must run first, because Entity is a view over mEntity and the assignments below
            // write through it.
            mEntity = base.Read(param);
            // The param must be a PrezziScontiArticoloParamEntity: with any other type prmEntity
            // is null and the first assignment below throws.
            var prmEntity = param as PrezziScontiArticoloParamEntity;

            // All these values are copied before CreaTemporaneoPrezziSconti runs, because the list
            // building reads them back from Entity (DettaglioSconti, TipoFamiglia, NumeroSconto,
            // TipoRiga, TipoDocumento and the current value or discount).
            Entity.IdListino = prmEntity.IdListino;
            Entity.DataListino = prmEntity.DataListino;
            Entity.Prodotto = prmEntity.Prodotto;
            Entity.Deposito = prmEntity.Deposito;
            Entity.UnitaMisura = prmEntity.UnitaMisura;
            Entity.Proprieta = prmEntity.Proprieta;
            Entity.Divisa = prmEntity.Divisa;
            Entity.Quantita = prmEntity.Quantita;
            Entity.TipoFamiglia = prmEntity.TipoFamiglia;
            Entity.TipoAnagrafica = prmEntity.TipoAnagrafica;
            Entity.IdAnagrafica = prmEntity.IdAnagrafica;
            Entity.Aliquota = prmEntity.Aliquota;
            Entity.ValoreUnitarioIvato = prmEntity.ValoreUnitarioIvato;
            Entity.CambioDocumento = prmEntity.CambioDocumento;
            Entity.Categoria = prmEntity.Categoria;
            Entity.CausaleMagazzino = prmEntity.CausaleMagazzino;
            Entity.TipoListino = prmEntity.TipoListino;
            Entity.NumeroSconto = prmEntity.NumeroSconto;
            Entity.DettaglioSconti = prmEntity.DettaglioSconti;
            Entity.TipoRiga = prmEntity.TipoRiga;
            Entity.ValoreCorrente = prmEntity.ValoreCorrente;
            Entity.ScontoCorrente = prmEntity.ScontoCorrente;
            Entity.FattoreConversione = prmEntity.FattoreConversione;
            Entity.TipoDocumento = prmEntity.TipoDocumento;

            // Built last, so it sees the fully populated entity.
            Entity.PrezziScontiArticolo = CreaTemporaneoPrezziSconti();

            return Entity;
        }

        /// <summary>
        /// Gets the price and discount detail for the current entity, fills a temp table in
        /// discount or price mode, then reads every row of that table back as the list shown to the
        /// caller.
        /// </summary>
        private ObservableList<RigaPrezziSconti> CreaTemporaneoPrezziSconti()
        {
            PrezziScontiProdottoRigaDocumento prezzi = null;
            prezzi = AlbeTorCommon.GetPrezziScontiProdottoDettaglio(AlbeTor, Entity);

            TempTable tempTablePrezziSconti;

            // DettaglioSconti picks the mode: true lists the sources of the discount in slot
            // NumeroSconto, false lists the sources of the unit price.
            if (Entity.DettaglioSconti)
            {
                // ScontoCorrente goes in as the value of the final manual row.
                tempTablePrezziSconti = GetTemporaneoSconti(Entity.TipoFamiglia, prezzi.Dettaglio, Entity.ScontoCorrente, Entity.NumeroSconto, Entity.TipoAnagrafica);
            }
            else
            {
                tempTablePrezziSconti = GetTemporaneoPrezzi(Entity.TipoFamiglia, prezzi.Dettaglio, Entity.ValoreCorrente);
            }

            DataDB database = DataDBFactory.DBCreate();

            // The table name comes from the TempTable returned by CreateTempTable, so this reads
            // exactly the rows inserted by the chosen builder.
            return database.ExecuteRead<ObservableList<RigaPrezziSconti>>("SELECT * FROM " + tempTablePrezziSconti.TableName);
        }

        /// <summary>
        /// Creates a temp table with Valore and TipoValore columns and inserts one row per discount
        /// source for the slot numeroSconto: listino, anagrafica, prodotto, promozione, optionally
        /// ultima operazione and matrice, and finally the manual value.
        /// </summary>
        private TempTable GetTemporaneoSconti(TipoFamigliaDocumento tipoFamiglia, PrezziScontiProdottoDettaglio sconti, 
            decimal scontoCorrente, Int16 numeroSconto, TipoAnagrafica tipoAnagrafica)
        {
            StringBuilder sql = new StringBuilder();
            // Both parameters are created once and reused for every insert; only their Value
            // changes between ExecuteCommand calls.
            DataParameter prmValore = new DataParameter("@Valore", DataType.Decimal, 0);
            DataParameter prmTipoValore = new DataParameter("@TipoValore", DataType.Int, 0);
            DataParameters prms;

            // A positive slot copies the type of the percentage column PercSconto plus the number,
            // e.g. 2 gives PercSconto2. Zero or negative uses ScontoAValore, matching the default
            // branches of the switches below.
            if (numeroSconto > 0)
            {
                // SELECT INTO with the WHERE 0=1 below creates the table with the source column
                // types but no rows.
                sql.Append("SELECT PercSconto" + numeroSconto.ToString() + " As Valore, TipoRiga AS TipoValore ");
                sql.Append("INTO {0} ");

                // CicloPassivo documents take their column types from PASDocRighe; every other
                // family uses ATTDocRighe.
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    sql.Append("FROM PASDocRighe ");
                }
                else
                {
                    sql.Append("FROM ATTDocRighe ");
                }
                sql.Append("WHERE 0=1 ");
            }
            else
            {
                sql.Append("SELECT  ScontoAValore As Valore, TipoRiga AS TipoValore ");
                sql.Append("INTO {0} ");

                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    sql.Append("FROM PASDocRighe ");
                }
                else
                {
                    sql.Append("FROM ATTDocRighe ");
                }
                sql.Append("WHERE 0=1 ");
            }

            DataDB db;

            // The {0} slot is filled with TempTablePlaceHolder before the statement goes to
            // CreateTempTable.
            var strsql = string.Format(sql.ToString(), TempTablePlaceHolder);
            var temporaneo = CreateTempTable<RigaPrezziSconti>("PrezziScontiArticolo", strsql);

            // The builder is cleared and reused for a single INSERT statement that every source
            // below executes with different parameter values.
            sql.Remove(0, sql.Length);
            sql.Append("INSERT INTO " + temporaneo.TableName + " (Valore, TipoValore) ");
            sql.Append("SELECT @Valore, @TipoValore ");
            db = DataDBFactory.DBCreate();


            prms = new DataParameters();
            prms.Add(prmValore);
            prms.Add(prmTipoValore);

            // Slots 1 to 4 take the matching price-list percentage. Any other number takes the
            // price-list discount amount, so slot 0 stores an amount, not a percentage.
            switch (numeroSconto)
            {
                case 1:
                    prmValore.Value = sconti.ListinoSconto1;
                    break;
                case 2:
                    prmValore.Value = sconti.ListinoSconto2;
                    break;
                case 3:
                    prmValore.Value = sconti.ListinoSconto3;
                    break;
                case 4:
                    prmValore.Value = sconti.ListinoSconto4;
                    break;
                default:
                    prmValore.Value = sconti.ListinoImportoSconto;
                    break;
            }
            // TipoValore tags each row with its source, so the caller can tell rows apart once the
            // Valore columns are read back.
            prmTipoValore.Value = TipoScontoProdotto.ScontoListino;

            db.ExecuteCommand(sql.ToString(), prms);


            switch (numeroSconto)
            {
                case 1:
                    prmValore.Value = sconti.AnagraficaSconto1;
                    break;
                case 2:
                    prmValore.Value = sconti.AnagraficaSconto2;
                    break;
                case 3:
                    prmValore.Value = sconti.AnagraficaSconto3;
                    break;
                case 4:
                    prmValore.Value = sconti.AnagraficaSconto4;
                    break;
                default:
                    prmValore.Value = sconti.AnagraficaScontoAValore;
                    break;
            }
            prmTipoValore.Value = TipoScontoProdotto.ScontoAnagrafica;

            db.ExecuteCommand(sql.ToString(), prms);

            // The product discount depends on the party type: Fornitore uses the purchase figures,
            // Cliente or Vettore the sales figures. For any other type Valore is not reassigned
            // and keeps the anagrafica value from the previous insert.
            switch (numeroSconto)
            {
                case 1:
                    if (tipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        prmValore.Value = sconti.ProdottoAcquistoSconto1;
                    }
                    else if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Vettore)
                    {
                        prmValore.Value = sconti.ProdottoVenditaSconto1;
                    }
                    break;
                case 2:
                    if (tipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        prmValore.Value = sconti.ProdottoAcquistoSconto2;
                    }
                    else if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Vettore)
                    {
                        prmValore.Value = sconti.ProdottoVenditaSconto2;
                    }
                    break;
                case 3:
                    if (tipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        prmValore.Value = sconti.ProdottoAcquistoSconto3;
                    }
                    else if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Vettore)
                    {
                        prmValore.Value = sconti.ProdottoVenditaSconto3;
                    }
                    break;
                case 4:
                    if (tipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        prmValore.Value = sconti.ProdottoAcquistoSconto4;
                    }
                    else if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Vettore)
                    {
                        prmValore.Value = sconti.ProdottoVenditaSconto4;
                    }
                    break;
                default:
                    if (tipoAnagrafica == TipoAnagrafica.Fornitore)
                    {
                        prmValore.Value = sconti.ProdottoAcquistoScontoAValore;
                    }
                    else if (tipoAnagrafica == TipoAnagrafica.Cliente || tipoAnagrafica == TipoAnagrafica.Vettore)
                    {
                        prmValore.Value = sconti.ProdottoVenditaScontoAValore;
                    }
                    break;
            }
            prmTipoValore.Value = TipoScontoProdotto.ScontoProdotto;

            db.ExecuteCommand(sql.ToString(), prms);

            switch (numeroSconto)
            {
                case 1:
                    prmValore.Value = sconti.PromozioneSconto1;
                    break;
                case 2:
                    prmValore.Value = sconti.PromozioneSconto2;
                    break;
                case 3:
                    prmValore.Value = sconti.PromozioneSconto3;
                    break;
                case 4:
                    prmValore.Value = sconti.PromozioneSconto4;
                    break;
                default:
                    prmValore.Value = sconti.PromozioneScontoAValore;
                    break;
            }
            prmTipoValore.Value = TipoScontoProdotto.ScontoPromozione;

            db.ExecuteCommand(sql.ToString(), prms);


            // Rows of type OrdineClienteImpegno skip the last-operation and matrix sources. That
            // leaves five rows in the table instead of seven.
            if (Entity.TipoRiga != TipoRigaDocumento.OrdineClienteImpegno)
            {
                switch (numeroSconto)
                {
                    case 1:
                        prmValore.Value = sconti.UltimaOperazioneSconto1;
                        break;
                    case 2:
                        prmValore.Value = sconti.UltimaOperazioneSconto2;
                        break;
                    case 3:
                        prmValore.Value = sconti.UltimaOperazioneSconto3;
                        break;
                    case 4:
                        prmValore.Value = sconti.UltimaOperazioneSconto4;
                        break;
                    default:
                        prmValore.Value = sconti.UltimaOperazioneScontoAValore;
                        break;
                }
                prmTipoValore.Value = TipoScontoProdotto.ScontoUltimaOperazione;

                db.ExecuteCommand(sql.ToString(), prms);

                switch (numeroSconto)
                {
                    case 1:
                        prmValore.Value = sconti.MatriceSconto1;
                        break;
                    case 2:
                        prmValore.Value = sconti.MatriceSconto2;
                        break;
                    case 3:
                        prmValore.Value = sconti.MatriceSconto3;
                        break;
                    case 4:
                        prmValore.Value = sconti.MatriceSconto4;
                        break;
                    default:
                        prmValore.Value = sconti.MatriceScontoAValore;
                        break;
                }
                prmTipoValore.Value = TipoScontoProdotto.MatriceSconti;

                db.ExecuteCommand(sql.ToString(), prms);
            }

            // The manual row is always inserted last and carries the discount currently on the
            // document line.
            prmValore.Value = scontoCorrente;
            prmTipoValore.Value = TipoScontoProdotto.Manuale;

            db.ExecuteCommand(sql.ToString(), prms);

            // Called after all inserts, before the table is handed back for reading.
            Refresh(temporaneo);

            return temporaneo;
        }

        /// <summary>
        /// Same pattern as GetTemporaneoSconti for prices. The table also gets a DataUltimoPrezzo
        /// column copied from DataConsegna, which holds the date of the last operation.
        /// </summary>
        private TempTable GetTemporaneoPrezzi(TipoFamigliaDocumento tipoFamiglia, PrezziScontiProdottoDettaglio prezzi, decimal valoreUnitario)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT ValoreUnitario As Valore, TipoRiga AS TipoValore, DataConsegna AS DataUltimoPrezzo ");
            sql.Append("INTO {0} ");

            if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                sql.Append("FROM PASDocRighe ");
            }
            else
            {
                sql.Append("FROM ATTDocRighe ");
            }
            sql.Append("WHERE 0=1 ");

            var strsql = string.Format(sql.ToString(), TempTablePlaceHolder);
            var temporaneo = CreateTempTable<RigaPrezziSconti>("PrezziScontiArticolo", strsql);

            // PopolaTemporaneo is virtual, so a derived engine can replace the set of rows
            // inserted here while keeping the table creation.
            PopolaTemporaneo(tipoFamiglia, prezzi, valoreUnitario, temporaneo.TableName);

            Refresh(temporaneo);

            return temporaneo;
        }

        /// <summary>
        /// Inserts the price rows into tempTableName. It starts with the list price. Then come
        /// either three cost rows (Magazzino, unless the document is ScaricoProduzione) or the
        /// last-operation price and the product price. Promotion and manual rows close the set, so
        /// the table gets 6 rows in the first case and 5 in the second.
        /// </summary>
        protected virtual void PopolaTemporaneo(TipoFamigliaDocumento tipoFamiglia, PrezziScontiProdottoDettaglio prezzi, decimal valoreUnitario, string tempTableName)
        {
            DataParameter prmValore = new DataParameter("@Valore", DataType.Decimal, 0);
            DataParameter prmTipoValore = new DataParameter("@TipoValore", DataType.Int, 0);
            // The date defaults to DBHelper.NullDateValue; only the last-operation row below sets
            // a real date.
            DataParameter prmDataUltimoPrezzo = new DataParameter("@DataUltimoPrezzo", DataType.Date, DBHelper.NullDateValue);
            DataParameters prms = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            var sql = new StringBuilder();
            sql.Append("INSERT INTO " + tempTableName + " (Valore, TipoValore, DataUltimoPrezzo) ");
            sql.Append("SELECT @Valore, @TipoValore, @DataUltimoPrezzo ");

            prms.Add(prmValore);
            prms.Add(prmTipoValore);
            prms.Add(prmDataUltimoPrezzo);

            prmValore.Value = prezzi.ListinoImporto;
            prmTipoValore.Value = TipoPrezzoProdotto.ImportoListino;

            db.ExecuteCommand(sql.ToString(), prms);

            // Magazzino documents list last, average and standard cost instead of selling or
            // buying prices. ScaricoProduzione documents are excluded and take the else branch.
            if (tipoFamiglia == TipoFamigliaDocumento.Magazzino && Entity.TipoDocumento != TipologiaDocumento.ScaricoProduzione)
            {
                prmValore.Value = prezzi.ProdottoUltimoCosto;
                prmTipoValore.Value = TipoPrezzoProdotto.CostoUltimo;

                db.ExecuteCommand(sql.ToString(), prms);

                prmValore.Value = prezzi.ProdottoCostoMedio;
                prmTipoValore.Value = TipoPrezzoProdotto.CostoMedio;

                db.ExecuteCommand(sql.ToString(), prms);

                prmValore.Value = prezzi.ProdottoCostoStandard;
                prmTipoValore.Value = TipoPrezzoProdotto.CostoStandard;

                db.ExecuteCommand(sql.ToString(), prms);
            }
            else
            {
                prmValore.Value = prezzi.UltimaOperazioneImporto;
                prmTipoValore.Value = TipoPrezzoProdotto.ImportoUltimaOperazione;
                // Only this row carries a date; it is reset to NullDateValue before the next
                // insert so later rows do not inherit it.
                prmDataUltimoPrezzo.Value = prezzi.DataUltimaOperazione;

                db.ExecuteCommand(sql.ToString(), prms);

                // CicloPassivo uses the product purchase price. Every other family uses the sale
                // price, including Magazzino with ScaricoProduzione.
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    prmValore.Value = prezzi.ProdottoAcquistoImporto;
                }
                else
                {
                    prmValore.Value = prezzi.ProdottoVenditaImporto;
                }
                prmTipoValore.Value = TipoPrezzoProdotto.PrezzoProdotto;
                prmDataUltimoPrezzo.Value = DBHelper.NullDateValue;

                db.ExecuteCommand(sql.ToString(), prms);
            }

            prmValore.Value = prezzi.PromozioneImporto;
            prmTipoValore.Value = TipoPrezzoProdotto.Promozione;
            prmDataUltimoPrezzo.Value = DBHelper.NullDateValue;

            db.ExecuteCommand(sql.ToString(), prms);

            // The manual row stores the unit value passed in from ValoreCorrente.
            prmValore.Value = valoreUnitario;
            prmTipoValore.Value = TipoPrezzoProdotto.Manuale;
            prmDataUltimoPrezzo.Value = DBHelper.NullDateValue;

            db.ExecuteCommand(sql.ToString(), prms);
        }

        /// <summary>
        /// Esegue la action indicata
        /// </summary>
        /// <param name="actionName">Nome della action.</param>
        /// <returns>Il risultato della action</returns>
        protected override ResultEntity Action(string actionName)
        {
            // No action is handled: every actionName gets a new, empty ResultEntity.
            return new ResultEntity();
        }

        #endregion

        #endregion
    }
}
