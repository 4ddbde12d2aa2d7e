/*
 * Handles a modal that unloads tested rows of a test report from stock ahead of time. Read loads
 * the report rows that have samples, have Esito = 1 and have not been unloaded yet, copies them
 * into numbered detail rows, and records whether the article is managed by lot or serial number.
 * The "Ok" action replaces the report's rows with the selected details, has
 * MovimentoMagazzinoPrepare fill a warehouse movement from the report, and runs the movement
 * engine's checks. If the movement validates, it is numbered and saved, and the selected rows are
 * marked DettaglioScaricato, all in one transaction.
 */
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using static Pellarex.EstroAF.EntityMapper;
using Pellarex.Common;
using System.Linq;
using Pellarex.Magazzino;
using Pellarex.Enum;

namespace Pellarex.Qualita
{
    public class ScaricoAnticipatoDettagliEngine : ModalEngineBase
    {
        protected ScaricoAnticipatoDettagliEntity Entity => (ScaricoAnticipatoDettagliEntity)this.mEntity;

        protected ScaricoAnticipatoDettagliEngine(string item) : base(item) { }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param is ScaricoAnticipatoDettagliParamEntity paramEntity)
            {
                // The lot and serial flags come from the record of the report's article, read
                // through AlbeTorCommon.GetProdottiArticoli.
                Pellarex.Common.ProdottiArticoli pa = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, paramEntity.RapportoCollaudoEntity.Articolo);

                Entity.GestitoLotti = pa.GestitoLotti;
                Entity.GestitoMatricole = pa.GestitoMatricole;
                Entity.RapportoCollaudoEntity = paramEntity.RapportoCollaudoEntity;

                DataDB db = DataDBFactory.DBCreate();
                DataParameters dp = new DataParameters();
                dp.Add(new DataParameter("IdRapporto", DataType.Int, this.Entity.RapportoCollaudoEntity.IdRapporto));
                // A row qualifies only when it has at least one sample, Esito = 1 and
                // DettaglioScaricato = 0. The CASE expressions yield NULL codes both when the id
                // is 0 and when the LEFT JOIN finds no lot or serial.
                string q = @"SELECT R.*, 
	                                   CodLotto = CASE WHEN AL.IdLotto > 0 THEN AL.CodLotto END,
	                                   CodMatricola = CASE WHEN AM.IdMatricola > 0 THEN AM.CodMatricola END
                                FROM QLTRapportoCollaudoRighe R
                                LEFT JOIN MAGAnagraficaLotti AL
                                    ON R.IdLotto = AL.IdLotto
                                LEFT JOIN MAGAnagraficaMatricole AM
                                    ON R.IdMatricola = AM.IdMatricola
                                WHERE R.IdRapporto = @IdRapporto AND R.NrTotaleCampioni > 0 AND R.Esito = 1 AND R.DettaglioScaricato = 0 
                                ORDER BY R.NrRiga";

                List<RigaRapportoCollaudo> rows = db.ExecuteRead<List<RigaRapportoCollaudo>>(q, dp);

                // Each row is copied field by field into the unloading row type and appended to
                // RigheDettagli; the SQL ORDER BY NrRiga decides the append order.
                foreach (RigaRapportoCollaudo row in rows)
                {
                    RigaRapportoCollaudoScaricoAnticipato rigaNuova = new RigaRapportoCollaudoScaricoAnticipato();
                    Pellarex.EstroAF.EntityMapper.Copy(row, rigaNuova);
                    Entity.RigheDettagli.Add(rigaNuova);
                }

                // Numbering starts at 1 and follows list order: rows with NrRiga 2, 5 and 7 get
                // NrRiga scarico 1, 2 and 3.
                int nrRiga = 1;
                foreach (RigaRapportoCollaudoScaricoAnticipato hd in Entity.RigheDettagli)
                {
                    hd.NrRigaScarico = nrRiga++;
                }
            }
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // base.Action runs first, but its return value is not used; the result is built from
            // scratch below.
            base.Action(actionName);
            ResultEntity result = new ResultEntity();
            if (actionName == "Ok")
            {
                // The report's rows are replaced with the selected details only, so the movement
                // filled below covers just those rows.
                Entity.RapportoCollaudoEntity.RigheRapporto.Clear();

                foreach (RigaRapportoCollaudoScaricoAnticipato rigaRapporto in Entity.RigheDettagli.Where(x => x.Selezionato))
                {
                    // IdRiga is saved before the row is marked Added and attached, then written
                    // back, so the row keeps the id that is later marked as unloaded and returned
                    // to the caller.
                    int idRiga = rigaRapporto.IdRiga;
                    rigaRapporto.State = EntityState.Added;
                    Entity.RapportoCollaudoEntity.RigheRapporto.Add(rigaRapporto);
                    rigaRapporto.IdRiga = idRiga;
                }

                MovimentiMagazzinoEngine mme = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
                mme.LinkedEngineName = "Movimento di Magazzino collegato al rapporto di collaudo corrente";

                // The movement engine's read supplies the entity that the prepare layer fills from
                // the report with the ScaricoAnticipato action type.
                MovimentiMagazzinoEntity movimentiMagazzinoEntity = mme.ExecuteRead<MovimentiMagazzinoEntity>();

                MovimentoMagazzinoPrepare prepare = CreateDataLayer<MovimentoMagazzinoPrepare>(typeof(MovimentoMagazzinoPrepare).Name);

				prepare.FillMovimentoMagazzinoEntity(Entity.RapportoCollaudoEntity, movimentiMagazzinoEntity, TipoAzioneQualita.ScaricoAnticipato);

                // Warnings are turned off before the check, and every message from the check goes
                // into the result, whether or not the movement validates.
                movimentiMagazzinoEntity.WarningOff = true;
                result.MessageList.AddRange(mme.ExecuteCheckEntity());

                // Without validation nothing is written, and the result carries only the check
                // messages.
                if (movimentiMagazzinoEntity.IsValidated)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    try
                    {
                        // The numbering, the movement save and the row update share one
                        // transaction; an exception rolls back an active transaction and returns
                        // its message as an error, and the connection is closed in every case.
                        db.Open();
                        db.BeginTransaction();

                        // The number is taken inside the transaction and set before ExecuteUpdate,
                        // so the saved movement carries it.
                        NumerazioneDocumento pm = SetProssimoNumero(db, movimentiMagazzinoEntity);
                        movimentiMagazzinoEntity.NumeroRegistrazione = pm.UltimoNumero;

                        mme.ExecuteUpdate(db);

                        List<RigaRapportoCollaudo> listRigheRap = Entity.RapportoCollaudoEntity.RigheRapporto.ToList();
                        List<int> idRigheDettagliScaricati = new List<int>();

                        // Setting DettaglioScaricato and Modified keeps these rows out of any
                        // later Read, whose query requires DettaglioScaricato = 0; their ids are
                        // returned under "IdRigaDettagliScaricati".
                        foreach (RigaRapportoCollaudo row in listRigheRap)
                        {
                            row.DettaglioScaricato = true;
                            row.State = EntityState.Modified;
                            idRigheDettagliScaricati.Add(row.IdRiga);
                        }

                        db.ExecuteUpdate(listRigheRap, $"SELECT * FROM QLTRapportoCollaudoRighe");
                        db.CommitTransaction();
                        result.Data.Add("IdRigaDettagliScaricati", idRigheDettagliScaricati);
                        MessageItem m = new MessageItem("Movmento di scarico dal deposito di qualità effettuato con successo", -1, MessageType.Info);
                        result.MessageList.Add(m);
                    }
                    catch (System.Exception e)
                    {
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        MessageItem messageItem = new MessageItem("{0}", -1, MessageType.Error, new string[] { e.Message.ToString() });
                        result.MessageList.Add(messageItem);
                    }
                    finally
                    {
                        db.Close();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Passes the open db on to the numbering data layer, so the next document number is
        /// assigned within the caller's transaction.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db, DocumentoEntityBase documentoCollegato)
        {
            NumerazioneDocumentoDataLayer pm = this.CreateDataLayer<NumerazioneDocumentoDataLayer>(typeof(NumerazioneDocumentoDataLayer).Name);
            return pm.SetProssimoNumero(db, documentoCollegato);
        }
    }
}
