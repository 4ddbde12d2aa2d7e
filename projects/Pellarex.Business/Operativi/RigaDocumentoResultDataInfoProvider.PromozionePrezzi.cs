/*
 * Helper members that fill a document line result (mEntityInstance) from the incoming line
 * parameters (mRigaDocumentoOperativoParamEntity) and from company settings. ImpostaPrezzi decides
 * whether prices come from a price lookup or straight from the parameters, and
 * GeneraRigaPromozione then reads mEntityInstance.PrezziProdotto.Dettaglio to split a qualifying
 * line into a paid part and a linked free part. Other helpers set accrual/deferral dates, weights
 * and package counts, read per-customer or per-supplier article limits, turn descriptions into
 * notes, and build an in-memory default "Ricalcolo" import schema. They share state through
 * mEntityInstance, the parameter entity, mParametriAziendaConti and the cached VAT rate
 * mAliquotaIva, so each helper relies on fields that earlier steps have set.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Acquisti;
using static Pellarex.Common.ProdottiArticoli;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        #region Helper

        /// <summary>
        /// Maps a document type to the register it belongs to. The default label shares the first
        /// group, so any type not listed, including new enum values, maps to
        /// TipoRegistro.Documento; listing types there only documents them and does not change the
        /// result.
        /// </summary>
        private TipoRegistro GetTipoRegistroDaTipoDocumento(TipologiaDocumento tipoDocumento)
        {
            switch (tipoDocumento)
            {
                case TipologiaDocumento.Preventivo:
                case TipologiaDocumento.PreventivoAcquisto:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.OrdineAFornitoreInterno:
                case TipologiaDocumento.OrdineInterno:
                case TipologiaDocumento.ChiusuraAttivitaOrdini:
                default:
                    return TipoRegistro.Documento; //Default = Documenti

                case TipologiaDocumento.DDT:
                case TipologiaDocumento.FatturaDifferita:
                case TipologiaDocumento.RichiestaFornitura:
                case TipologiaDocumento.Faseggio:
                case TipologiaDocumento.Prelevamento:
                case TipologiaDocumento.RientroMerce:
                    return TipoRegistro.MovimentoMagazzino;

                case TipologiaDocumento.FatturaImmediata:
                case TipologiaDocumento.FatturaAccompagnatoria:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.Scontrini:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.PrefatturaDiVendita:
                case TipologiaDocumento.PrefatturaDiAcquisto:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.NotaDebitoAcquisto:
                case TipologiaDocumento.FatturaPrenotata:
                case TipologiaDocumento.ChiusuraAttivitaBolle:
                case TipologiaDocumento.FatturaDiAnticipo:
                case TipologiaDocumento.NotaDiCreditoDiAnticipo:
                    return TipoRegistro.Scadenzario;
            }
        }

        protected void GeneraRigaPromozione()
        {
            long tStart = Logger.StartTime("*** Riga Promozione ***");

            if (mEntityInstance.PrezziProdotto.Dettaglio.TipoPromozione == TipoPromozione.Promozione
                && mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo
                && mEntityInstance.Quantita >= mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale
                )
            {

                #region Creazione nuova riga

                // The new line starts from CreateEntityInstance and is then overwritten by the
                // copy below, except IdListino, which stays as CreateEntityInstance left it.
                RigaDocumentoOperativoResult entityPromozione = CreateEntityInstance();

                List<string> proprietaDaNonCopiare = new List<string>() { "IdListino" };

                //Copio Tutti i dati dalla riga del documento
                EntityMapper.Copy(mEntityInstance, entityPromozione, proprietaDaNonCopiare);

                // A fresh price object is assigned before copying, so the discount changes made to
                // the promotion line further down do not alter the prices of the original line.
                entityPromozione.PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
                EntityMapper.Copy(mEntityInstance.PrezziProdotto, entityPromozione.PrezziProdotto);

                #endregion Creazione nuova riga

                #region Calcoli

                decimal qtaPrezzo;
                decimal qtaPromozione;
                // Both start at zero and are always assigned by the calculation below; the
                // assignment only gives them a defined value.
                qtaPrezzo = qtaPromozione = decimal.Zero;

                decimal qtaDocumento = mEntityInstance.Quantita;
                //Ricaviamo il resto
                decimal restoQta = qtaDocumento % mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;

                //Ricaviamo la parte di quantità totale da cui partire per il calcolo del prezzo 
                decimal qtaMultiplo = qtaDocumento - restoQta;

                //Facciamo una regola del 3 per ricavare il prezzo multiplo da moltiplicare alla qtaMultiplo (e non scalare)
                qtaPrezzo = (qtaMultiplo * mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata / mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale);

                //Calcoliamo la rimanenza. Spesso qtaMultiplo - qtaPrezzo è diverso dal resto che abbiamo ricavato 
                qtaPromozione = qtaMultiplo - qtaPrezzo;

                // Quantita has just changed, so QuantitaBase is recomputed from it with the line's
                // conversion factor and rounding; otherwise the base quantity would still reflect
                // the full original quantity.
                mEntityInstance.Quantita = qtaPrezzo + restoQta;
                mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);

                // The promotion line gets only the free quantity, and its base quantity is
                // recomputed with its own copied conversion factor.
                entityPromozione.Quantita = qtaPromozione;
                entityPromozione.QuantitaBase = ProdottiBase.ArrotondaQuantita(entityPromozione.Quantita * entityPromozione.FattoreConversione);

                //Registro l'associazione delle due righe
                entityPromozione.RigaCollegata = mRigaDocumentoOperativoParamEntity.IdRiga;

                #endregion Calcoli

                // With PromozioniScontoMerce on, the free goods stay an article line, and a 100%
                // first discount with every other discount cleared brings its value to zero. When
                // the settings are missing or the flag is off, the line becomes an Omaggio line
                // instead.
                if (mParametriAziendaConti != null && mParametriAziendaConti.PromozioniScontoMerce)
                {
                    entityPromozione.TipoRiga = TipoRigaDocumento.Articolo;
                    entityPromozione.PrezziProdotto.Sconto1 = 100;
                    entityPromozione.PrezziProdotto.Sconto2 = decimal.Zero;
                    entityPromozione.PrezziProdotto.Sconto3 = decimal.Zero;
                    entityPromozione.PrezziProdotto.Sconto4 = decimal.Zero;
                    entityPromozione.PrezziProdotto.ImportoSconto = decimal.Zero;
                }
                else
                {
                    // On the Omaggio path the copied discounts are kept unless mNoScontoSuOmaggio
                    // asks to clear them all.
                    entityPromozione.TipoRiga = TipoRigaDocumento.Omaggio;

                    //Se il flag è attivo si blocca lo sconto sulla riga omaggio
                    if (mNoScontoSuOmaggio)
                    {
                        entityPromozione.PrezziProdotto.Sconto1 = decimal.Zero;
                        entityPromozione.PrezziProdotto.Sconto2 = decimal.Zero;
                        entityPromozione.PrezziProdotto.Sconto3 = decimal.Zero;
                        entityPromozione.PrezziProdotto.Sconto4 = decimal.Zero;
                        entityPromozione.PrezziProdotto.ImportoSconto = decimal.Zero;
                    }
                }

                //Salvo l'id della promozione nella nuova riga aggiunta
                entityPromozione.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
                // The free line is attached to the main line's RighePromozioni rather than
                // returned. Together with RigaCollegata (set from the parameter IdRiga) and
                // IdPromozione, this is what ties the two lines together.
                mEntityInstance.RighePromozioni.Add(entityPromozione);
            }

            // Timing stops on both paths, whether or not a promotion line was created.
            Logger.StopTime(tStart);
        }

        /// <summary>
        /// Builds the default "Ricalcolo" schema from a SELECT of literal values with no FROM
        /// clause. The database only echoes the constants back, and ExecuteRead maps them onto a
        /// SchemaImportazioneFile. TipoFamiglia is the Cliente value for the Fattura family and the
        /// Fornitore value for every other family.
        /// </summary>
        private SchemaImportazioneFile ComponiSchemaRicalcoloDefault()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT CodSchema = 'Ricalcolo', AggiornaDescrizione = CAST(0 AS BIT), AggiungiArticoliNuovi = CAST(0 AS BIT), LunghezzaFissa = CAST(0 AS BIT), ");
            sql.AppendFormat("TipoDecodificaArticoli = CAST(0 AS INT), TipoSeparatore = ';', TipoFile = CAST(0 AS INT), TipoFamiglia = CAST({0} AS INT), ", mRigaDocumentoOperativoParamEntity.TipoFamiglia == TipoFamigliaDocumento.Fattura ? (int)TipoAnagrafica.Cliente : (int)TipoAnagrafica.Fornitore);
            sql.AppendFormat("TipoBarCode = CAST(0 AS INT), SchemaBarCodeSoloDocumenti = CAST(0 AS BIT), GestisceLotti = CAST(0 AS BIT), GestisceMatricole = CAST(0 AS BIT), AggiornaPrezziSconti = CAST(0 AS INT) ");



            // This instance is discarded, because the next line replaces it with the object
            // returned by ExecuteRead.
            SchemaImportazioneFile schemaFile = new SchemaImportazioneFile();
            schemaFile = DataDBFactory.DBCreate().ExecuteRead<SchemaImportazioneFile>(sql.ToString());

            // Attaches the four column definitions; without them the schema has no fields to
            // match.
            schemaFile.SetRighe(ComponiRigheSchemaRicalcoloDefault());

            return schemaFile;
        }

        /// <summary>
        /// Produces four column definitions for the schema, each read back from a literal SELECT:
        /// TipoRiga as Int32, CodArt and Descrizione as String, and Quantita as Decimal. IdRiga and
        /// NrRiga run 1 to 4 and give the column order. Lunghezza is 0, consistent with the
        /// schema's LunghezzaFissa = 0.
        /// </summary>
        private List<SchemaImportazioneFileRighe> ComponiRigheSchemaRicalcoloDefault()
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            List<SchemaImportazioneFileRighe> righe = new List<SchemaImportazioneFileRighe>();

            #region Tipo Riga

            // The builder and connection are reused for every row, so each block clears the
            // builder first; without Clear the queries would run together into invalid SQL.
            sql.Clear();

            sql.AppendFormat("SELECT CodSchema = 'Ricalcolo', IdRiga = CAST(1 AS INT), NrRiga = CAST(1 AS INT), Codice = 'TipoRiga', ");
            sql.AppendFormat("Descrizione = 'Tipo Riga', Lunghezza = CAST(0 AS INT), DataType = 'System.Int32' ");

            righe.Add(db.ExecuteRead<SchemaImportazioneFileRighe>(sql.ToString()));

            #endregion Tipo Riga

            #region Codice Prodotto

            sql.Clear();

            sql.AppendFormat("SELECT CodSchema = 'Ricalcolo', IdRiga = CAST(2 AS INT), NrRiga = CAST(2 AS INT), Codice = 'CodArt', ");
            sql.AppendFormat("Descrizione = 'Codice Prodotto', Lunghezza = CAST(0 AS INT), DataType = 'System.String' ");

            righe.Add(db.ExecuteRead<SchemaImportazioneFileRighe>(sql.ToString()));

            #endregion Codice Prodotto

            #region Descrizione

            sql.Clear();

            sql.AppendFormat("SELECT CodSchema = 'Ricalcolo', IdRiga = CAST(3 AS INT), NrRiga = CAST(3 AS INT), Codice = 'Descrizione', ");
            sql.AppendFormat("Descrizione = 'Descrizione', Lunghezza = CAST(0 AS INT), DataType = 'System.String' ");

            righe.Add(db.ExecuteRead<SchemaImportazioneFileRighe>(sql.ToString()));

            #endregion Descrizione

            #region QuantitaPedSFa

            sql.Clear();

            sql.AppendFormat("SELECT CodSchema = 'Ricalcolo', IdRiga = CAST(4 AS INT), NrRiga = CAST(4 AS INT), Codice = 'Quantita', ");
            sql.AppendFormat("Descrizione = 'Quantita', Lunghezza = CAST(0 AS INT), DataType = 'System.Decimal' ");

            righe.Add(db.ExecuteRead<SchemaImportazioneFileRighe>(sql.ToString()));

            #endregion QuantitaPedSFa

            return righe;
        }

        /// <summary>
        /// Joins the short and the extended description, inserting a newline only when both are
        /// non-blank. Short "A" and extended "B" give "A\nB", a blank short text with "B" gives
        /// "B", and two blank texts give an empty string. The result is always a one-element list.
        /// </summary>
        private List<string> FormattaDescrizione(DescrizioniLinguaProdotto descrizioneEdi)
        {
            string descrizione = string.Empty;
            if (!string.IsNullOrWhiteSpace(descrizioneEdi.DescrizioneBreve))
            {
                descrizione += descrizioneEdi.DescrizioneBreve;
            }
            if (!string.IsNullOrWhiteSpace(descrizioneEdi.DescrizioneEstesa))
            {
                descrizione += (string.IsNullOrWhiteSpace(descrizione) ? "" : "\n") + descrizioneEdi.DescrizioneEstesa;
            }
            return new List<string>() { descrizione };
        }

        /// <summary>
        /// Adds one note per non-blank entry. Empty or whitespace entries, such as the empty string
        /// FormattaDescrizione returns when both texts are blank, add nothing.
        /// </summary>
        private void AggiungiRigheDescrizioni(List<string> descrizioni)
        {
            foreach (var descrizione in descrizioni)
            {
                if (!string.IsNullOrWhiteSpace(descrizione))
                {
                    Nota nota = new Nota(0, 0, descrizione);
                    mEntityInstance.Note.Add(nota);
                }
            }
        }

        /// <summary>
        /// Splits only on '\n', so any '\r' stays at the end of a segment. Empty segments are kept:
        /// "A\n\nB" gives three items, the middle one empty, and AggiungiRigheDescrizioni later
        /// skips it.
        /// </summary>
        private List<string> MandaACapoDescrizioni(string descrizione)
        {
            List<string> lstDescrizioni = new List<string>();
            string[] strArray = descrizione.Split(new char[1] { '\n' });
            for (int y = 0; y < strArray.Length; y++)
            {
                lstDescrizioni.Add(strArray[y]);
            }
            return lstDescrizioni;
        }

        /// <summary>
        /// The accrual/deferral fields are reset first, so a line without an account, or with an
        /// account that does not generate accruals, ends with zero days and null dates. The start
        /// date is DataCompetenza when set. Otherwise it is DataDocumento, falling back to
        /// DataRegistrazione, when DataCompetenzaDaDataDocumento is on, and DataRegistrazione when
        /// that setting is off.
        /// </summary>
        private void ImpostaRisconti()
        {
            long tStart = Logger.StartTime("*** RISCONTI ***");
            mEntityInstance.NrGiorniRateiRisconti = 0;
            mEntityInstance.DataInizioRateiRisconti = DBHelper.NullDateValue;
            mEntityInstance.DataFineRateiRisconti = DBHelper.NullDateValue;
            if (!string.IsNullOrWhiteSpace(mEntityInstance.ContoContabile) && GetPianoDeiConti().IsValid)
            {
                mEntityInstance.GeneraRateiRisconti = this.GetPianoDeiConti().GeneraRateiRisconti;
                if (this.GetPianoDeiConti().GeneraRateiRisconti)
                {
                    mEntityInstance.NrGiorniRateiRisconti = this.GetPianoDeiConti().NumeroGiorniRateiRisconti;
                    if (DBHelper.IsNullDate(mRigaDocumentoOperativoParamEntity.DataCompetenza))
                    {
                        if (this.mParametriAziendaConti.DataCompetenzaDaDataDocumento)
                        {
                            if (DBHelper.IsNullDate(this.mRigaDocumentoOperativoParamEntity.DataDocumento))
                            {
                                this.mEntityInstance.DataInizioRateiRisconti = this.mRigaDocumentoOperativoParamEntity.DataRegistrazione;
                            }
                            else
                            {
                                this.mEntityInstance.DataInizioRateiRisconti = this.mRigaDocumentoOperativoParamEntity.DataDocumento;
                            }
                        }
                        else
                        {
                            this.mEntityInstance.DataInizioRateiRisconti = this.mRigaDocumentoOperativoParamEntity.DataRegistrazione;
                        }
                    }
                    else
                    {
                        this.mEntityInstance.DataInizioRateiRisconti = this.mRigaDocumentoOperativoParamEntity.DataCompetenza;
                    }
                    // The end date is counted inclusively, as the start plus N-1 days, so a 30-day
                    // period ends 29 days after its start. If the start is still the default
                    // value, the end stays at NullDateValue.
                    if (!DBHelper.IsDefaultValues(mEntityInstance.DataInizioRateiRisconti))
                    {
                        mEntityInstance.DataFineRateiRisconti = mEntityInstance.DataInizioRateiRisconti.AddDays((double)(mEntityInstance.NrGiorniRateiRisconti - 1));
                    }
                }
            }
            Logger.StopTime(tStart);
        }

        /// <summary>
        /// Looks up QtaMin in the customer table when the party type is Cliente and in the supplier
        /// table for any other type, using parameters for the values. Only the first row is read. A
        /// missing row and a stored zero both return 1, so callers always get a positive minimum
        /// when a positive value or no value is stored.
        /// </summary>
        private decimal GetQtaMinimaOrdinabile(string mArticolo, int mIdAnagrafica, TipoAnagrafica mTipoAnagrafica)
        {
            StringBuilder mSql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable mDataTable = new DataTable();
            DataParameters mParam = new DataParameters();
            mParam.Add(new DataParameter("@articolo", DataType.String, mArticolo));
            mParam.Add(new DataParameter("@idAnagrafica", DataType.Int, mIdAnagrafica));
            mSql.AppendFormat("SELECT QtaMin FROM {0} WHERE CodArt = @articolo AND IdAnagrafica =@idAnagrafica ", mTipoAnagrafica == TipoAnagrafica.Cliente ? "MAGArticoliClienti" : "MAGArticoliFornitori");
            db.ExecuteRead(mDataTable, mSql.ToString(), mParam);
            if (mDataTable.Rows.Count > 0)
            {
                if ((decimal)mDataTable.Rows[0]["QtaMin"] == decimal.Zero)
                {
                    return decimal.One;
                }
                else
                {
                    return (decimal)mDataTable.Rows[0]["QtaMin"];
                }
            }
            return decimal.One;
        }

        /// <summary>
        /// Uses the same lookup as GetQtaMinimaOrdinabile but reads GestisciMultipli from the first
        /// row. It returns false when the article has no row for that customer or supplier.
        /// </summary>
        private bool GetGestisciMultipli(string mArticolo, int mIdAnagrafica, TipoAnagrafica mTipoAnagrafica)
        {
            StringBuilder mSql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable mDataTable = new DataTable();
            DataParameters mParam = new DataParameters();
            mParam.Add(new DataParameter("@articolo", DataType.String, mArticolo));
            mParam.Add(new DataParameter("@idAnagrafica", DataType.Int, mIdAnagrafica));
            mSql.AppendFormat("SELECT GestisciMultipli FROM {0} WHERE CodArt = @articolo AND IdAnagrafica =@idAnagrafica ", mTipoAnagrafica == TipoAnagrafica.Cliente ? "MAGArticoliClienti" : "MAGArticoliFornitori");
            db.ExecuteRead(mDataTable, mSql.ToString(), mParam);
            if (mDataTable.Rows.Count > 0)
            {
                return ((bool)mDataTable.Rows[0]["GestisciMultipli"] ? true : false);
            }
            return false;
        }

        /// <summary>
        /// Works only when mProdottiOperativi is a ProdottiArticoli; for other product kinds
        /// nothing changes. Weights and volume are the per-unit values times the base quantity. The
        /// conversion factor is looked up with the line's current Articolo before that field is
        /// overwritten with CodiceProdotto, so the order of these two steps matters.
        /// </summary>
        private void ImpostaPesiColliArticolo()
        {
            long tStart = Logger.StartTime("***************** ImpostaPesiColliArticolo ******************");
            var CastProdottiOperativi = mProdottiOperativi as ProdottiArticoli;
            if (CastProdottiOperativi != null)
            {
                var dataLayer = base.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

                decimal qtaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * dataLayer.FattConvUnMis(mEntityInstance.Articolo, mEntityInstance.UnitaMisura));
                mEntityInstance.QuantitaBase = qtaBase;

                mEntityInstance.Articolo = CastProdottiOperativi.CodiceProdotto;

                mEntityInstance.PesoNetto = CastProdottiOperativi.PesoNetto * qtaBase;
                mEntityInstance.PesoLordo = CastProdottiOperativi.PesoLordo * qtaBase;
                mEntityInstance.Cubaggio = CastProdottiOperativi.Cubaggio * qtaBase;
                // With a pieces-per-package value, the package count is rounded up: 25 pieces at
                // 12 per package give 2.083, floor 2, and the nonzero remainder makes it 3.
                // Without it, packages-per-piece times quantity is rounded down, for example 2 *
                // 2.5 = 5.
                if (CastProdottiOperativi.NrPezziPerCollo != 0)
                {
                    decimal nrColli = (qtaBase / CastProdottiOperativi.NrPezziPerCollo);
                    int numeroColli = System.Convert.ToInt32(Math.Floor(qtaBase / CastProdottiOperativi.NrPezziPerCollo));
                    if ((nrColli - numeroColli) != 0)
                    {
                        numeroColli++;
                    }
                    mEntityInstance.NumeroColli = numeroColli;
                }
                else
                {
                    mEntityInstance.NumeroColli = System.Convert.ToInt32(Math.Floor((decimal)CastProdottiOperativi.NrColliPerPezzo * qtaBase));
                }
            }
            Logger.StopTime(tStart);
        }

        /// <summary>
        /// Prices are left untouched when the source is REST_SALVA_DOCUMENTO. An unregistered
        /// service, or a line whose parameters carry both a unit value and a first discount, takes
        /// every value straight from the parameters. When either value is zero, prices are looked
        /// up instead, except for supplier orders and purchase quotes. Example: unit value 10 with
        /// Sconto1 0 triggers the lookup, then 10 replaces the looked-up price, while the looked-up
        /// Sconto1 is kept unless the paste schema lists PercentualeSconto1.
        /// </summary>
        private void ImpostaPrezzi(bool servizioNonCensito)
        {
            PrezziScontiProdottoRigaDocumento prezziScontiProdotto = null;

            long tStart = Logger.StartTime("***************** PREZZI ******************");
            if (mRigaDocumentoOperativoParamEntity.RestSource != "REST_SALVA_DOCUMENTO") //Non calcola i prezzi se la fonte è REST_SALVA_DOCUMENTO
            {
                if (!servizioNonCensito)
                {
                    if ((mRigaDocumentoOperativoParamEntity.ValoreUnitario == 0 || mRigaDocumentoOperativoParamEntity.Sconto1 == 0))
                    {
                        if (mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.OrdineAFornitore &&
                            mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.PreventivoAcquisto)
                        {
                            if (!string.IsNullOrWhiteSpace(mEntityInstance.Iva) && (mAliquotaIva == null || mAliquotaIva.Iva != mEntityInstance.Iva))
                            {
                                // The VAT rate is loaded when the line has a VAT code and no rate
                                // for that code is cached. Without one, the lookup below gets a rate of 0.
                                mAliquotaIva = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, mEntityInstance.Iva);
                            }
                            prezziScontiProdotto = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.AlbeTor, mRigaDocumentoOperativoParamEntity, mEntityInstance, mAliquotaIva != null ? mAliquotaIva.Aliquota : 0);
                            // The looked-up result is marked valid unconditionally before the
                            // parameter overrides are applied.
                            prezziScontiProdotto.IsValid = true;
                            // A parameter value replaces the looked-up one when it is nonzero or
                            // when its field is in the paste schema, so an explicit zero from an
                            // import still wins; each check fetches the schema again.
                            // ImportoSconto below has no schema check and is applied only when
                            // nonzero.
                            if (mRigaDocumentoOperativoParamEntity.ValoreUnitario != 0 || CampoInSchemaCopiaIncolla("ValoreUnitario"))
                                prezziScontiProdotto.ValoreUnitario = mRigaDocumentoOperativoParamEntity.ValoreUnitario;
                            if (mRigaDocumentoOperativoParamEntity.Sconto1 != 0 || CampoInSchemaCopiaIncolla("PercentualeSconto1"))
                                prezziScontiProdotto.Sconto1 = mRigaDocumentoOperativoParamEntity.Sconto1;
                            if (mRigaDocumentoOperativoParamEntity.Sconto2 != 0 || CampoInSchemaCopiaIncolla("PercentualeSconto2"))
                                prezziScontiProdotto.Sconto2 = mRigaDocumentoOperativoParamEntity.Sconto2;
                            if (mRigaDocumentoOperativoParamEntity.Sconto3 != 0 || CampoInSchemaCopiaIncolla("PercentualeSconto3"))
                                prezziScontiProdotto.Sconto3 = mRigaDocumentoOperativoParamEntity.Sconto3;
                            if (mRigaDocumentoOperativoParamEntity.Sconto4 != 0 || CampoInSchemaCopiaIncolla("PercentualeSconto4"))
                                prezziScontiProdotto.Sconto4 = mRigaDocumentoOperativoParamEntity.Sconto4;
                            if (mRigaDocumentoOperativoParamEntity.ScontoAValore != 0 || CampoInSchemaCopiaIncolla("ScontoAValore"))
                                prezziScontiProdotto.ScontoAValore = mRigaDocumentoOperativoParamEntity.ScontoAValore;
                            if (mRigaDocumentoOperativoParamEntity.ImportoSconto != 0)
                                prezziScontiProdotto.ImportoSconto = mRigaDocumentoOperativoParamEntity.ImportoSconto;
                        }
                    }
                    else
                    {
                        prezziScontiProdotto = new PrezziScontiProdottoRigaDocumento(mRigaDocumentoOperativoParamEntity.ValoreUnitario
                            , mRigaDocumentoOperativoParamEntity.Sconto1
                            , mRigaDocumentoOperativoParamEntity.Sconto2
                            , mRigaDocumentoOperativoParamEntity.Sconto3
                            , mRigaDocumentoOperativoParamEntity.Sconto4
                            , mRigaDocumentoOperativoParamEntity.ScontoAValore
                            , mRigaDocumentoOperativoParamEntity.ImportoSconto);
                    }
                }
                else
                {
                    prezziScontiProdotto = new PrezziScontiProdottoRigaDocumento(mRigaDocumentoOperativoParamEntity.ValoreUnitario
                        , mRigaDocumentoOperativoParamEntity.Sconto1
                        , mRigaDocumentoOperativoParamEntity.Sconto2
                        , mRigaDocumentoOperativoParamEntity.Sconto3
                        , mRigaDocumentoOperativoParamEntity.Sconto4
                        , mRigaDocumentoOperativoParamEntity.ScontoAValore
                        , mRigaDocumentoOperativoParamEntity.ImportoSconto);
                }

                // The value stays null on the supplier-order and purchase-quote path, and in that
                // case the line keeps the prices it already had.
                if (prezziScontiProdotto != null)
                {
                    mEntityInstance.PrezziProdotto = prezziScontiProdotto;
                }
            }
            Logger.StopTime(tStart);
        }
        #endregion Helper

        /// <summary>
        /// Reports whether the import schema named in the parameters has a column whose Codice
        /// equals the field name, ignoring case through ToUpper. It returns false when no schema
        /// name is set, when the schema is not valid or when it has no rows. It is virtual, so a
        /// derived provider can change the rule ImpostaPrezzi uses for overrides.
        /// </summary>
        protected virtual bool CampoInSchemaCopiaIncolla(string nomeCampo)
        {
            if (!string.IsNullOrWhiteSpace(mRigaDocumentoOperativoParamEntity.SchemaImportazione))
            {
                var schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, mRigaDocumentoOperativoParamEntity.SchemaImportazione);
                if (schemaImportazione.IsValid && schemaImportazione.Righe != null && schemaImportazione.Righe.Count > 0)
                {
                    if (schemaImportazione.Righe.Where((a) => a.Codice.ToUpper() == nomeCampo.ToUpper()).Count() > 0)
                        return true;
                }
            }
            return false;
        }
    }
}
