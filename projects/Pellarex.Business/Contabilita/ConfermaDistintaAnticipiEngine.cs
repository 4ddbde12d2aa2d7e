/*
 * Prepares and confirms the posting of an advance slip. Read copies the slip data from the
 * parameter entity and decides whether a transitional document, a final document, or both are to
 * be registered. It then fills the posting settings either from an already linked entry or from
 * defaults based on the application date. The "Confirm" action, when at least one document is to
 * be registered, runs a stored procedure that computes bank and credit-line availability and
 * copies the figures for the slip's company bank onto the entity.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class ConfermaDistintaAnticipiEngine : ModalEngineBase
    {
        protected ConfermaDistintaAnticipiEngine(string itemName) : base(itemName) { }

        protected ConfermaDistintaAnticipiEntity Entity { get { return mEntity as ConfermaDistintaAnticipiEntity; } }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                OperazioniConfermaDistintaParamEntity paramEntity = param as OperazioniConfermaDistintaParamEntity;

                Entity.DataDistinta = paramEntity.DataDistinta;
                Entity.NumeroDistinta = paramEntity.NumeroDistinta;
                Entity.StatoDistinta = paramEntity.StatoDistinta;
                Entity.UsaContoTransitorio = paramEntity.UsaContoTransitorio;
                // NumeraDocumento is set on whatever the parameters say.
                Entity.NumeraDocumento = true;
                Entity.DocumentoRegistratoTransitorio = paramEntity.PresentazioneTransitoria;
                Entity.TipoEstinzione = paramEntity.TipoEstinzione;
                Entity.BancaDitta = paramEntity.BancaDitta;

                // The transitional document is registered exactly when the transitional account is
                // used.
                if (paramEntity.UsaContoTransitorio)
                {
                    Entity.RegistraDocumentoTransitorio = true;
                }
                else
                {
                    Entity.RegistraDocumentoTransitorio = false;
                }

                // Outcome by case: Aperta with the transitional account gives false, Aperta
                // without it gives true, Saldata gives true with or without it, and any other
                // state gives false.
                if (paramEntity.StatoDistinta == Pellarex.Enum.StatoDistinteAnticipi.Aperta && paramEntity.UsaContoTransitorio)
                {
                    Entity.RegistraDocumentoDefinitivo = false;
                }
                else if ((paramEntity.StatoDistinta == Pellarex.Enum.StatoDistinteAnticipi.Aperta && !paramEntity.UsaContoTransitorio) || paramEntity.StatoDistinta == Pellarex.Enum.StatoDistinteAnticipi.Saldata)
                {
                    Entity.RegistraDocumentoDefinitivo = true;
                }
                else
                {
                    Entity.RegistraDocumentoDefinitivo = false;
                }

                Entity.CodiceEsercizio = paramEntity.CodiceEsercizio;

                // Riscontrata or Saldata with a linked entry (id not zero) reuse that entry's
                // settings. Every other case, including those two states with id 0, takes the
                // defaults.
                if ((paramEntity.StatoDistinta == Pellarex.Enum.StatoDistinteAnticipi.Riscontrata && paramEntity.IdPrimaNotaCollegata != 0) || (paramEntity.StatoDistinta == Pellarex.Enum.StatoDistinteAnticipi.Saldata && paramEntity.IdPrimaNotaCollegata != 0))
                {
                    GetDatiPrimaNotaCollegata(paramEntity.IdPrimaNotaCollegata);
                }
                else
                {
                    // For slip 12 this gives "Anticipo Distinta 12 del " followed by the date in
                    // the current culture's short format. The registration, document and
                    // competence dates all become the application date.
                    string commento = "Anticipo Distinta " + paramEntity.NumeroDistinta + " del " + paramEntity.DataDistinta.ToShortDateString();
                    Entity.Impostazioni.SetImpostazioniContabiliDistinta(paramEntity.SezionaleContabile, paramEntity.CausaleContabile, 
                                        paramEntity.ProprietaPN, UserContext.Current.DataApplicazione, UserContext.Current.DataApplicazione,
                                        UserContext.Current.DataApplicazione, commento);
                }
            }

            return mEntity;
        }

        private void GetDatiPrimaNotaCollegata(int idPrimaNotaCollegata)
        {
            string sqlCommand = @"SELECT DataRegistrazione, DataCompetenza, DataDocumento, SezionaleIva, CodProprieta, Commento, CodCausale FROM COGPrimeNoteTeste WHERE IdPrimaNota = @idPrimaNota";

            DataDB db = DataDBFactory.DBCreate();
            DataTable tavola = new DataTable();
            
            DateTime dataRegistrazione = DBHelper.NullDateValue;
            DateTime dataDocumento = DBHelper.NullDateValue;
            DateTime dataCompetenza = DBHelper.NullDateValue;
            string sezionaleContabile = string.Empty;
            string proprietaPN = string.Empty;
            string commento = string.Empty;
            string causaleContabile = string.Empty;

            db.ExecuteRead(tavola, sqlCommand, new DataParameter("@idPrimaNota", DataType.Int, idPrimaNotaCollegata));

            // If the entry is not found, the settings are not touched, so the entity keeps what
            // base.Read gave it.
            if(tavola.Rows.Count != 0)
            {
                dataRegistrazione = DataTableHelper.GetField<DateTime>(tavola.Rows[0], "DataRegistrazione");
                dataDocumento = DataTableHelper.GetField<DateTime>(tavola.Rows[0], "DataDocumento");
                dataCompetenza = DataTableHelper.GetField<DateTime>(tavola.Rows[0], "DataCompetenza");
                sezionaleContabile = DataTableHelper.GetField<string>(tavola.Rows[0], "SezionaleIva");
                proprietaPN = DataTableHelper.GetField<string>(tavola.Rows[0], "CodProprieta");
                commento = DataTableHelper.GetField<string>(tavola.Rows[0], "Commento");
                causaleContabile = DataTableHelper.GetField<string>(tavola.Rows[0], "CodCausale");
                // The dates are passed as registration, document, then competence, in the same
                // order as the defaults call in Read.
                Entity.Impostazioni.SetImpostazioniContabiliDistinta(sezionaleContabile, causaleContabile, proprietaPN, dataRegistrazione, dataDocumento, dataCompetenza, commento);
            }
            
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = null;

            // Other action names return null.
            if (actionName == "Confirm")
            {
                resultEntity = Confirm();
            }

            return resultEntity;
        }

        private ResultEntity Confirm()
        {
            ResultEntity resultEntity = new ResultEntity();

            // With neither document to register, no query runs and the availability fields keep
            // their earlier values.
            if (Entity.RegistraDocumentoDefinitivo || Entity.RegistraDocumentoTransitorio)
            {
                DataDB db = DataDBFactory.DBCreate();
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@DataDistinta", DataType.Date, Entity.DataDistinta));
                parameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

                // The procedure's rows land in a temp table keyed by "Banca". The temp table's
                // name is then used in a plain SELECT to pick one bank's row.
                TempTable res = CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioAnticipi", parameters, "Banca");
                DataTable tavola = new DataTable();

                string condizione = "SELECT DisponibileBancaPrinc, DisponibileLineaCredito, CastellettoBanca, CastellettoLinea FROM " + res.TableName + " WHERE IdBanca = @IdBanca";
                db.ExecuteRead(tavola, condizione, new DataParameter("@IdBanca", DataType.Int, Entity.BancaDitta));

                DataRow row = null;

                // If there is no row for the bank, the four amounts are left unchanged. The result
                // carries no data; the amounts reach the caller only through the entity.
                if (tavola != null && tavola.Rows.Count > 0)
                {
                    row = tavola.Rows[0];
                    Entity.DisponibileBanca = DataTableHelper.GetField<decimal>(row, "DisponibileBancaPrinc");
                    Entity.DisponibileLineaCredito = DataTableHelper.GetField<decimal>(row, "DisponibileLineaCredito");
                    Entity.CastellettoBanca = DataTableHelper.GetField<decimal>(row, "CastellettoBanca");
                    Entity.CastellettoLineaCredito = DataTableHelper.GetField<decimal>(row, "CastellettoLinea");
                }
            }

            return resultEntity;
        }
    }

}
