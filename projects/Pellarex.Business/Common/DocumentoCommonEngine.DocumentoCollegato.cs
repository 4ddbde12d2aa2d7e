/*
 * Supports a document engine when a document is linked to others, mainly through lot,
 * serial-number and variant detail data. Existence checks look up lot, serial, variant or
 * coordinate ids by code. Name resolvers map a linked document type, and sometimes a row of the
 * current document, to the movement, fulfilment, row or detail-row table names of that document
 * family. Other routines delete this document's detail rows, refresh the customer/supplier product
 * data and run the family-specific stored procedure that updates linked rows. Several virtual
 * hooks return null or do nothing by default; GestioneDettagliFittiziDaImportazione calls the
 * null-returning ones and skips the work when they return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using CommonEntity;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        /// <summary>
        /// Takes from the original list every fulfilment entry with the same document, row, detail
        /// and movement-detail numbers as the given movement detail. It numbers them from 1 in list
        /// order, appends them to the output list and marks every output entry with those four keys
        /// as Added. For example, three matching entries get NrDettaglioEvasione 1, 2 and 3. Output
        /// entries with those keys that were added by earlier calls are marked Added again.
        /// </summary>
        private void CreaEvasioneFittiziConAccorpamento(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneDocCollegato, ref List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneDocCollegatoOriginale, ref List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneDocCollegatoOutput)
        {
            var listaEvasioni = righeDettaglioEvasioneDocCollegatoOriginale.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento &&
                                                                                    a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga &&
                                                                                    a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio &&
                                                                                    a.NrDettaglioMovimentazione == rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione).ToList();
            // The counter is captured by the lambda and incremented once per entry, so numbering
            // follows the order the Where returned.
            int nrEvasione = 1;
            listaEvasioni.ForEach(a => a.NrDettaglioEvasione = nrEvasione++);
            righeDettaglioEvasioneDocCollegatoOutput.AddRange(listaEvasioni);
            // This second filter runs on the whole output list, not only on the entries just
            // added.
            righeDettaglioEvasioneDocCollegatoOutput.Where(a => a.IdDocumento == rigaDettaglioMovimentazioneDocCollegato.IdDocumento &&
                                                                 a.IdRiga == rigaDettaglioMovimentazioneDocCollegato.IdRiga &&
                                                                 a.NrDettaglio == rigaDettaglioMovimentazioneDocCollegato.NrDettaglio &&
                                                                  a.NrDettaglioMovimentazione == rigaDettaglioMovimentazioneDocCollegato.NrDettaglioMovimentazione).
                                                                  ToList().ForEach(a => a.State = EntityState.Added);

        }

        /// <summary>
        /// Returns true and the id of the existing lot or serial record for an article, or false
        /// with idEsistente left at 0. The lot check wins when both GestitoLotti and
        /// GestitoMatricole are true.
        /// </summary>
        protected bool IsDettaglioPresente(string articolo, RigaDettaglioMovimentazioneBase rigaDettaglio, bool GestitoLotti, bool GestitoMatricole, bool numerazionePerAnno, ref int idEsistente)
        {
            // Reset first so that a false result always leaves idEsistente at 0.
            idEsistente = 0;
            StringBuilder sbCommand = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dtDett = new System.Data.DataTable();
            DataParameters dataParameters;
            dataParameters = new DataParameters();
            // All four parameters are added whatever branch is taken; only the ones named in the
            // chosen query are referenced.
            dataParameters.Add(new DataParameter("@Articolo", DataType.String, articolo));
            dataParameters.Add(new DataParameter("@Lotto", DataType.String, rigaDettaglio.Lotto));
            dataParameters.Add(new DataParameter("@Matricola", DataType.String, rigaDettaglio.Matricola));
            dataParameters.Add(new DataParameter("@Anno", DataType.Int, rigaDettaglio.Anno));
            if (GestitoLotti)
            {
                sbCommand.Append("SELECT IdLotto FROM MAGAnagraficaLotti ");
                sbCommand.Append("WHERE CodArt = @Articolo AND CodLotto = @Lotto ");
            }
            else if (GestitoMatricole)
            {
                sbCommand.Append("SELECT IdMatricola FROM MAGAnagraficaMatricole ");
                sbCommand.Append("WHERE CodArt = @Articolo AND CodMatricola = @Matricola ");
            }

            // With per-year numbering the same lot or serial code can exist in several years, so
            // the match is narrowed to the detail's year.
            if (numerazionePerAnno)
                sbCommand.Append("AND Anno = @Anno");

            // The query is first read into a table only to test whether any row exists; the id is
            // then taken by running the same query again as a scalar.
            db.ExecuteRead(dtDett, sbCommand.ToString(), dataParameters);
            if (dtDett.Rows.Count > 0)
            {
                idEsistente = db.ExecuteScalar<int>(sbCommand.ToString(), dataParameters);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same two-step lookup as IsDettaglioPresente, on the variant table by variant code only.
        /// </summary>
        protected bool IsVariantePresente(string codiceVariante, ref int idEsistente)
        {
            idEsistente = 0;
            StringBuilder sbCommand = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dtDett = new System.Data.DataTable();
            DataParameters dataParameters;
            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@CodVariante", DataType.String, codiceVariante));
            sbCommand.Append("SELECT IdVariante FROM MAGVariantiRighe ");
            sbCommand.Append("WHERE CodVariante = @CodVariante  ");

            db.ExecuteRead(dtDett, sbCommand.ToString(), dataParameters);
            if (dtDett.Rows.Count > 0)
            {
                idEsistente = db.ExecuteScalar<int>(sbCommand.ToString(), dataParameters);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds a coordinate by description. A stored TipoCoordinata of 0 also matches, whatever
        /// type was asked for.
        /// </summary>
        protected bool IsCoordinataPresente(string coordinata, Enum.TipoCoordinata tipoCoordinata, ref int idEsistente)
        {
            idEsistente = 0;
            StringBuilder sbCommand = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dtDett = new System.Data.DataTable();
            DataParameters dataParameters;
            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, coordinata));
            // The enum is cast to short before being passed as an Int parameter.
            dataParameters.Add(new DataParameter("@TipoCoordinata", DataType.Int, (short)tipoCoordinata));
         
            sbCommand.Append("SELECT IdCoordinata FROM MAGCoordinate ");
            sbCommand.Append("WHERE Descrizione = @Descrizione and (TipoCoordinata = @TipoCoordinata OR TipoCoordinata = 0) ");

            db.ExecuteRead(dtDett, sbCommand.ToString(), dataParameters);
            if (dtDett.Rows.Count > 0)
            {
                idEsistente = db.ExecuteScalar<int>(sbCommand.ToString(), dataParameters);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Convenience overload: wraps the scalar values in a temporary movement detail and
        /// delegates to the overload above, so both share one query builder.
        /// </summary>
        protected bool IsDettaglioPresente(string articolo, string lotto, string matricola, int anno, bool GestitoLotti, bool GestitoMatricole, bool numerazionePerAnno, ref int idEsistente)
        {
            RigaDettaglioMovimentazioneBase rigaDettaglio = new RigaDettaglioMovimentazioneBase();
            rigaDettaglio.Articolo = articolo;
            rigaDettaglio.Lotto = lotto;
            rigaDettaglio.Matricola = matricola;
            rigaDettaglio.Anno = anno;
            return IsDettaglioPresente(articolo, rigaDettaglio, GestitoLotti, GestitoMatricole, numerazionePerAnno, ref idEsistente);
        }
        /// <summary>
        /// For each non-deleted row that manages lots or serial numbers, collects its movement
        /// details and hands them to AggiungiAnagraficaDettaglio; the whole loop is timed through
        /// the Logger.
        /// </summary>
        private void AggiungiAnagraficheDettagli(DataDB db)
        {
            long stopWatchId = Logger.StartTime(null, mItemName);
            foreach (RigaDocumentoBase riga in Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a=>(a.GestitoLotti || a.GestitoMatricole)&& a.State != EntityState.Deleted))
            {
                List<RigaDettaglioMovimentazioneBase> dettagli = new List<RigaDettaglioMovimentazioneBase>();

                // Normal rows use detail 1. For deposit-to-deposit movements the side is picked
                // from the availability flag: a value of -1 selects detail 1 and any other value
                // selects detail 2.
                int nrDettaglio = 1;
                if(riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    nrDettaglio = (int)riga.Causale1_FlagQtaDisponibile == -1 ? 1 : 2;
                }
                // IdDocumento 0 also matches, so details not yet tied to a saved document are
                // included with those already linked to this one.
                dettagli = this.Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglio).ToList();
                AggiungiAnagraficaDettaglio(db, riga, dettagli);
            }

            Logger.StopTime(stopWatchId);
        }

        /// <summary>
        /// Builds a readable reference such as "&lt;type description&gt; N.ro 15 del &lt;date&gt;".
        /// The document date is used, or the registration date when the document date is a null
        /// date, formatted with the current user's format info.
        /// </summary>
        protected virtual string GeneraRiferimentoDettaglio()
        {
            StringBuilder sb = new StringBuilder();
            FormatInfo info = CurrentUserContext.Data(UserContext.Current);
            sb.Append(UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true));
            sb.AppendFormat(" N.ro {0} del {1}", Entity.NumeroDocumento, DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.ToString(info) : Entity.DataDocumento.ToString(info));

            return sb.ToString();
        }
        /// <summary>
        /// Removes this document's stored detail rows and then its movement details, both filtered
        /// by the document id.
        /// </summary>
        private void Storna(DataDB db)
        {
            DataParameters dataParameters = new DataParameters();
            StringBuilder sb = new StringBuilder();
            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            sb.AppendFormat("DELETE {0} ", Entity.TableNameDettagliRighe);
            sb.AppendFormat("WHERE {0} = @IdDoc", Entity.Pk);
            db.ExecuteCommand(sb.ToString(), dataParameters);
            sb.Clear();
            sb.AppendFormat("DELETE {0} ", Entity.TableNameDettagliMovimentazione);
            sb.AppendFormat("WHERE IdDoc = @IdDoc", Entity.Pk);
            db.ExecuteCommand(sb.ToString(), dataParameters);
        }
        /// <summary>
        /// Acts only for the customer and supplier document types listed and for receipts with no
        /// linked document. A negative sign calls Update on the product data layer; any other sign
        /// calls Delete.
        /// </summary>
        protected void UpdateProdottiClienteFornitore(DataDB db, Segno segno)
        {
            if (Entity.TipoDocumento == TipologiaDocumento.DocumentoFornitori ||
                                                    Entity.TipoDocumento == TipologiaDocumento.FornDocDaLiquidareFatturato ||
                                                    Entity.TipoDocumento == TipologiaDocumento.FornOrdiniDaSaldare ||
                                                    Entity.TipoDocumento == TipologiaDocumento.FornRiepDaLiquidareFatturato || 
                                                    Entity.TipoDocumento == TipologiaDocumento.FornFattureDaSaldare|| 
                                                     Entity.TipoDocumento == TipologiaDocumento.FornRiepFattureDaSaldare|| 
                                                       Entity.TipoDocumento == TipologiaDocumento.DocumentoClienti|| 
                                                        Entity.TipoDocumento == TipologiaDocumento.OrdiniDaSaldare || 
                                                         Entity.TipoDocumento == TipologiaDocumento.RiepFatturatoDaLiquidare || 
                                                         (Entity.TipoDocumento == TipologiaDocumento.ScontrinoCorrispettivo && 
                                                         Entity.TipoDocumentoCollegato == TipologiaDocumento.Nessuno))
            {
                if (segno == Segno.Negativo)
                {
                    CreateDataLayer<ProdottiClientiFornitoriDataLayer>(nameof(ProdottiClientiFornitoriDataLayer)).Update(db,Entity.TipologiaControparte, Entity.TipoDocumento, Entity.IdDocumento, Entity.IdAnagrafica);
                }
                else
                    CreateDataLayer<ProdottiClientiFornitoriDataLayer>(nameof(ProdottiClientiFornitoriDataLayer)).Delete(db,Entity.TipologiaControparte, Entity.TipoDocumento, Entity.IdDocumento, Entity.IdAnagrafica);
            }
        }
        /// <summary>
        /// Shortcut for the main overload with rda false and DateTime.MinValue as the delivery
        /// date.
        /// </summary>
        protected void AggiornaRigheDocLink(DataDB db, Segno segno, int idDocumento)
        {
            AggiornaRigheDocLink(db, segno, false, DateTime.MinValue, idDocumento);
        }
        /// <summary>
        /// Virtual hook with an empty body: it does nothing unless a derived engine overrides it.
        /// </summary>
        protected virtual void AggiornaQuantitaEvasioniAccorpate(RigaDettaglioMovimentazioneBase rigaDettMovimentazione, IEnumerable<RigaDettaglioEvasioneCommon> rowsEvasione)
        {

        }
        /// <summary>
        /// Virtual hook with an empty body; the main AggiornaRigheDocLink calls it only for
        /// passive-cycle documents, right after the stored procedure.
        /// </summary>
        protected virtual void AggiornaEvasioniAccorpamento(DataDB db, Segno segno)
        {

        }
        /// <summary>
        /// Runs the stored procedure that updates linked rows for the document's family, with the
        /// document id, sign and current user as common parameters. Families not handled by the
        /// switch run no procedure.
        /// </summary>
        protected void AggiornaRigheDocLink(DataDB db, Segno segno, bool rda, DateTime dataConsegna, int idDocumento)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("idDoc", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("segno", DataType.Int, segno));
            dataParameters.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));

            switch (Entity.TipoFamiglia)
            {
                // Passive-cycle documents also pass the rda flag and delivery date, then let the
                // override update merged fulfilments.
                case TipoFamigliaDocumento.CicloPassivo:
                    dataParameters.Add(new DataParameter("rda", DataType.Boolean, rda));
                    dataParameters.Add(new DataParameter("dataConsegna", DataType.Time, dataConsegna));
                    
                    db.ExecuteStoredProc("PASAggiornaRigheDocLink", dataParameters);
                    AggiornaEvasioniAccorpamento(db, segno);
                    break;
                // Warehouse documents pick a procedure by type: receipts pass the delivery date to
                // their own procedure, packing lists use the packing procedure, and every other
                // type uses the generic warehouse one.
                case TipoFamigliaDocumento.Magazzino:
                    if (Entity.TipoDocumento == TipologiaDocumento.Scontrini)
                    {
                        dataParameters.Add(new DataParameter("dataConsegna", DataType.Time, dataConsegna));
                        db.ExecuteStoredProc("MAGAggiornaRigheDocLinkInATT", dataParameters);
                    }
                    else if (Entity.TipoDocumento == TipologiaDocumento.PackingList)
                    {
                        db.ExecuteStoredProc("ATTPackingAggiornaRigheDocLink", dataParameters);
                    }
                    else
                        db.ExecuteStoredProc("MAGAggiornaRigheDocLink", dataParameters);

                    break;
                case TipoFamigliaDocumento.Produzione:
                    // Production passes the document type so the procedure can tell production
                    // document kinds apart.
                    dataParameters.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
                    db.ExecuteStoredProc("PRDAggiornaRigheDocLink", dataParameters);
                    break;
                case TipoFamigliaDocumento.Attivita:
                case TipoFamigliaDocumento.DocumentiInterni:
                    dataParameters.Add(new DataParameter("dataConsegna", DataType.Time, dataConsegna));
                    db.ExecuteStoredProc("ATTAggiornaRigheDocLink", dataParameters);
                    break;
            }
               
        }
        /// <summary>
        /// Virtual source of fictitious rows; null by default, which
        /// GestioneDettagliFittiziDaImportazione treats as nothing to do.
        /// </summary>
        protected virtual IEnumerable<RigheFittizie> GetRigheFittizie()
        {
            return null;
        }
        /// <summary>
        /// Second virtual source of fictitious rows, read in the middle step of
        /// GestioneDettagliFittiziDaImportazione; null by default.
        /// </summary>
        protected virtual IEnumerable<RigheFittizie> GetRigheFittizie2()
        {
            return null;
        }

        /// <summary>
        /// Virtual hook returning null by default.
        /// </summary>
        protected virtual IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
        {
            return null;
        }

        /// <summary>
        /// Maps a linked document type to the name of its movement-detail table; the production
        /// case also depends on the given row of this document. Unhandled families give an empty
        /// string.
        /// </summary>
        protected virtual string GetTabellaMovimentazione(TipologiaDocumento tipoDocumentoCollegato, int idRiga)
        {
            TipoFamigliaDocumento tipoFamigliaDocCollegato = UtilityGestionale.TipoFamiglia(tipoDocumentoCollegato);
            switch (tipoFamigliaDocCollegato)
            {
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocDettaglioMovimentazione";
                case TipoFamigliaDocumento.Magazzino:
                    if(tipoDocumentoCollegato==TipologiaDocumento.PackingList)
                    {
                        return "ATTPackingDettaglioMovimentazione";
                    }
                    else
                        return "MAGMovDettaglioMovimentazione";
                case TipoFamigliaDocumento.Produzione:
                    // MPS resources have their own table and need no row lookup.
                    if(tipoDocumentoCollegato==TipologiaDocumento.RisorsaLavorMPS)
                    {
                        return "PRDMPSDettaglioMovimentazione";
                    }
                    // The row is looked up in the current entity by idRiga, not in the linked
                    // document.
                    var riga = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a=>a.IdRiga== idRiga).FirstOrDefault();
                    ////Entrambe le testate sono true, poiché possono essere campionamento,collaudo etc

                    if (riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        return "PRDDocDettaglioMovimentazione";
                    }
                    else
                    {
                        // Outside deposit-to-deposit movements, only row 1 with a negative
                        // availability flag maps to the header table; for example idRiga 1 with
                        // Negativo gives PRDDocTesteDettaglioMovimentazione, while idRiga 2 gives
                        // PRDDocDettaglioMovimentazione.
                        if (idRiga == 1 && riga.Causale1_FlagQtaDisponibile == Segno.Negativo)
                            return "PRDDocTesteDettaglioMovimentazione";
                        else
                            return "PRDDocDettaglioMovimentazione";
                    }
                case TipoFamigliaDocumento.Attivita:
                case TipoFamigliaDocumento.DocumentiInterni:
                        return "ATTDocDettaglioMovimentazione";
                        
            }
            return string.Empty;
        }
        /// <summary>
        /// Same mapping as GetTabellaMovimentazione but for fulfilment tables, with receipts having
        /// a table of their own. Unlike the other resolvers, an unhandled family throws.
        /// </summary>
        protected string GetTabellaEvasione(TipologiaDocumento tipoDocumentoCollegato, int idRiga)
        {
            TipoFamigliaDocumento tipoFamigliaDocCollegato = UtilityGestionale.TipoFamiglia(tipoDocumentoCollegato);
            switch (tipoFamigliaDocCollegato)
            {
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocDettaglioEvasione";
                case TipoFamigliaDocumento.Magazzino:
                    if (tipoDocumentoCollegato == TipologiaDocumento.Scontrini)
                        return "MAGScontriniDettaglioEvasione";
                    else if(tipoDocumentoCollegato == TipologiaDocumento.PackingList)
                        return "ATTPackingDettaglioEvasione";
                    else
                        return "MAGMovDettaglioEvasione";
                case TipoFamigliaDocumento.Produzione:
                    if (tipoDocumentoCollegato == TipologiaDocumento.RisorsaLavorMPS)
                    {
                        return "PRDMPSDettaglioEvasione";
                    }
                    var riga = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == idRiga).FirstOrDefault();
                    //Entrambe le testate sono true, poiché possono essere campionamento,collaudo etc
                    if (riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        return "PRDDocDettaglioEvasione";
                    }
                    else
                    {
                        if (idRiga == 1 && riga.Causale1_FlagQtaDisponibile == Segno.Negativo)
                            return "PRDDocTesteDettaglioEvasione";
                        else
                            return "PRDDocDettaglioEvasione";
                    }
                case TipoFamigliaDocumento.Attivita:
                case TipoFamigliaDocumento.DocumentiInterni:
                    return "ATTDocDettaglioEvasione";
                // The thrown exception carries the document id, row id and document type as debug
                // data, which helps identify which link could not be resolved.
                default:
                    var e = new Exception("Problema link documento");
                    StringBuilder debugData = new StringBuilder();
                    debugData.AppendLine($"IdDoc: {Entity.IdDocumento}");
                    debugData.AppendLine($"IdRiga: {idRiga}");
                    debugData.AppendLine($"TipoDoc: " + Entity.TipoDocumento);
                    e.AddDebugData(debugData.ToString());
                    throw e;

            }
        }
        /// <summary>
        /// Maps a linked document type to its row table. Warehouse types have no case here, so
        /// they, like any other unhandled family, return an empty string.
        /// </summary>
        protected string GetTabellaRighe(TipologiaDocumento tipoDocumentoCollegato, int idRiga)
        {
            TipoFamigliaDocumento tipoFamigliaDocCollegato = UtilityGestionale.TipoFamiglia(tipoDocumentoCollegato);
            switch (tipoFamigliaDocCollegato)
            {
                case TipoFamigliaDocumento.Attivita:
                case TipoFamigliaDocumento.DocumentiInterni:
                    return "ATTDocRighe";
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocRighe";
                case TipoFamigliaDocumento.Produzione:
                    if (tipoDocumentoCollegato == TipologiaDocumento.RisorsaLavorMPS)
                    {
                        return "PRDMPSRighe";
                    }
                    var riga = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == idRiga).FirstOrDefault();
                    //Entrambe le testate sono true, poiché possono essere campionamento,collaudo etc, in questo caso non si ha proprio tab.righe
                    if (riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        return "PRDDocRighe";
                    }
                    else
                    {
                        // Row 1 with a negative flag maps to the production header table,
                        // following the same rule as the other resolvers.
                        if (idRiga == 1 && riga.Causale1_FlagQtaDisponibile == Segno.Negativo)
                            return "PRDDocTeste";
                        else
                            return "PRDDocRighe";
                    }
            }
            return string.Empty;
        }
        /// <summary>
        /// Maps a linked document type to its detail-row table, with the same receipt, packing list
        /// and production cases as the fulfilment mapping.
        /// </summary>
        protected string GetTabellaDettaglioRighe(TipologiaDocumento tipoDocumentoCollegato, int idRiga)
        {
            TipoFamigliaDocumento tipoFamigliaDocCollegato = UtilityGestionale.TipoFamiglia(tipoDocumentoCollegato);

            switch (tipoFamigliaDocCollegato)
            {
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocDettaglioRighe";
                case TipoFamigliaDocumento.Magazzino:
                    if (tipoDocumentoCollegato == TipologiaDocumento.Scontrini)
                        return "MAGScontriniDettaglioRighe";
                    else if (tipoDocumentoCollegato == TipologiaDocumento.PackingList)
                        return "ATTPackingDettaglioRighe";
                    else
                        return "MAGMovDettaglioRighe";
                case TipoFamigliaDocumento.Produzione:
                    if (tipoDocumentoCollegato == TipologiaDocumento.RisorsaLavorMPS)
                    {
                        return "PRDMPSDettaglioRighe";
                    }
                    var riga = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == idRiga).FirstOrDefault();


                    // Unlike the other resolvers, a row missing from the current entity falls back
                    // to the ordinary production detail-row table.
                    if (riga == null)
                        return "PRDDocDettaglioRighe";

                        //Entrambe le testate sono true, poiché possono essere campionamento,collaudo etc
                        if (riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        return "PRDDocDettaglioRighe";
                    }
                    else
                    {
                        if (idRiga == 1 && riga.Causale1_FlagQtaDisponibile == Segno.Negativo)
                            return "PRDDocTesteDettaglio";
                        else
                            return "PRDDocDettaglioRighe";
                    }

                case TipoFamigliaDocumento.Attivita:
                case TipoFamigliaDocumento.DocumentiInterni:
                    return "ATTDocDettaglioRighe";

            }
            return string.Empty;
        }
        /// <summary>
        /// Gestione dettagli fittizi
        /// </summary>
        protected virtual void GestioneDettagliFittiziDaImportazione(DataDB db)
        {
            // First pass over the default source: only rows with a linked document whose matching
            // row exists in this document and is not deposit-to-deposit, or is deposit-to-deposit
            // with an availability flag of -1.
            IEnumerable<RigheFittizie> righeFittizie = GetRigheFittizie();
            if(righeFittizie!=null)
            {
                foreach (var riga in righeFittizie.Where(a => a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno))
                {
                    var rigaDocData = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    if (rigaDocData != null)
                    {
                        if (!rigaDocData.Causale1_MovimentoDaDepositoADeposito ||
                        (rigaDocData.Causale1_MovimentoDaDepositoADeposito && (int)rigaDocData.Causale1_FlagQtaDisponibile == -1))
                        {
                            GestioneDettaglioFittizioDaImportazione(db, riga);
                        }
                    }
                }
            }
            // Second source: every row with a linked document is processed, with no lookup of the
            // document row.
            righeFittizie = GetRigheFittizie2();
            if (righeFittizie != null)
            {
                foreach (var riga in righeFittizie.Where(a => a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno))
                {
                    GestioneDettaglioFittizioDaImportazione(db, riga);
                }
            }
            // The deposit processing runs between the two passes over GetRigheFittizie, so the
            // first set of rows is handled before it and the negative deposit-to-deposit rows
            // after it.
            GestioneDettaglioFittizioDaImportazioneVersamento(db);

            // GetRigheFittizie is called again, so an override is evaluated twice within one run.
            righeFittizie = GetRigheFittizie();
            if (righeFittizie != null)
            {
                foreach (var riga in righeFittizie.Where(a => a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno))
                {
                    var rigaDocData = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    if (rigaDocData != null)
                    {
                        // Final pass: only deposit-to-deposit rows whose availability flag equals
                        // Segno.Negativo; rows with no matching document row are skipped here too.
                        if (rigaDocData.Causale1_MovimentoDaDepositoADeposito && rigaDocData.Causale1_FlagQtaDisponibile == Segno.Negativo)
                        {
                            GestioneDettaglioFittizioDaImportazione(db, riga);
                        }
                    }
                }
            }
        }

    }
}
