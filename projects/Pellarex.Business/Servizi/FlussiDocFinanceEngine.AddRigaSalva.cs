/*
 * Turns imported movement lines into rows of a prima nota (accounting journal) entry, links each
 * row to an opening or closing instalment (scadenza), and saves the entry and an optional distinta
 * (bill-of-exchange batch). AddRiga runs once per movement line and fills
 * mPrimaNotaContabileEntity, sometimes reusing an existing row. It may also clear
 * mDistintaEffetti, and Salva reads that flag afterwards. Salva validates and updates the entry
 * and then the distinta. On failure it writes log and discard files both to the given paths and to
 * backup folders under Entity.PathInterscambio. mMessageList is filled in Salva and read by
 * ScriviLog, so the check must run before any log is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.Enum;
using Pellarex.Contabilita;
using Pellarex.Servizi;
using Pellarex.Scadenziario;
using Pellarex.Distinte;

namespace Pellarex.Servizi
{
    public partial class FlussiDocFinanceEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Adds or reuses one accounting row for rigaMovimento. Rows whose account is managed with
        /// instalments get an opening or closing scadenza. Every other row is always added as a new
        /// plain row.
        /// </summary>
        private void AddRiga(PrimaNotaContabileEntity mPrimaNotaContabileEntity, string rigaMovimento)
        {
            PrimaNotaRigaContabile rigaPN;

            // With a distinta in progress, there are three cases. A line not to be counted only
            // creates the distinta header. A line with a chiave coge scadenza id adds slave rows.
            // Any other line clears the flag, so Salva will not save the distinta.
            if (mDistintaEffetti)
            {
                if (mNonConsiderareRigaInDistinta)
                {
                    this.CreaTestaDistinta(this.mDistintaEffettiEntity);
                }
                else if (this.GetIdScadenzaChiaveCoge() != 0)
                {
                    // Slave rows take the company bank from the distinta and the customer bank
                    // from the linked scadenza.
                    DataDB dbUtilities = DataDBFactory.DBCreate();
                    int idBancaDitta = mDistintaEffettiEntity.BancaDitta;
                    int idBancaCliente = GetBancaClienteDaScadenza();
                    this.AggiungiRigheSlave(dbUtilities, mDistintaEffettiEntity, idBancaDitta, idBancaCliente);
                }
                else
                {
                    // This clears the field itself, not a local copy, so later calls of AddRiga
                    // and the later Salva on this engine see false.
                    this.mDistintaEffetti = false;
                }
            }
              
            // IsRigaGestitaScadenze is true for customer/supplier rows and for accounts listed in
            // mContiPatrimonialiGestitiScadenze.
            if (this.IsRigaGestitaScadenze())
            {
                int idAnagrafica = this.GetIdAnagrafica();
                TipoAnagraficaOperativa tipoAnagrafica = default(TipoAnagraficaOperativa);
                TipoRata tipoScadenzaCollegata = default(TipoRata);
                string codiceConto = String.Empty ;

                // A blank chiave coge means an opening instalment, with the account taken from the
                // customer or supplier master record. A non-blank key means closing a linked
                // instalment, with the account taken from the key. If the original instalment
                // cannot be found, the type falls back to Apertura but keeps the account from the
                // key. Any anagrafica type other than Cliente is read as a supplier.
                if (idAnagrafica != 0)
                {
                    tipoAnagrafica = this.GetTipoAnagrafica();
                    tipoScadenzaCollegata = String.IsNullOrWhiteSpace(this.GetChiaveCoge()) ? TipoRata.Apertura : TipoRata.SuScadenzaCollegata;
                    if (tipoScadenzaCollegata == TipoRata.SuScadenzaCollegata)
                    {
                        codiceConto = this.GetCodContoChiaveCoge();
                        if (this.GetInfoScadenzaOriginale().Rows.Count == 0)
                        {
                            tipoScadenzaCollegata = TipoRata.Apertura;
                        }
                    }
                    else if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        codiceConto = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, GetIdAnagrafica()).Conto;
                    }
                    else
                    {
                        codiceConto = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, GetIdAnagrafica()).Conto;
                    }
                }
                else
                {
                    // With no anagrafica, tipoAnagrafica and tipoScadenzaCollegata keep their enum
                    // defaults, and the account comes from the movement line.
                    codiceConto = this.GetCodiceConto();
                }

                // The sign picks which side a reusable row must already hold. A positive line
                // reuses a row with a non-zero dare amount, and any other sign reuses one with
                // non-zero avere. For example, two positive lines for the same customer and
                // account land on one row, while a negative line for that customer gets its own
                // row.
                Segno segno = GetSegnoImporto();
                if (segno == Segno.Positivo)
                {
                    rigaPN = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().FirstOrDefault(a => a.IdAnagrafica == idAnagrafica
                                                                                                                   && a.TipoAnagrafica == tipoAnagrafica
                                                                                                                   && a.TipoScadenzaCollegata == tipoScadenzaCollegata
                                                                                                                   && a.CodiceConto == codiceConto
                                                                                                                   && a.ImportoDareVB != decimal.Zero);
                }
                else
                {
                    rigaPN = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().FirstOrDefault(a => a.IdAnagrafica == idAnagrafica
                                                                                                   && a.TipoAnagrafica == tipoAnagrafica
                                                                                                   && a.TipoScadenzaCollegata == tipoScadenzaCollegata
                                                                                                   && a.CodiceConto == codiceConto
                                                                                                   && a.ImportoAvereVB != decimal.Zero);
                }
                // With no match, a new row is created and added to the collection before it is
                // filled. So its IdRiga is available for the negative IdScadenza below.
                if (rigaPN == null)
                {
                    rigaPN = (PrimaNotaRigaContabile)this.mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                    this.mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaPN);
                }





                // Balance section, allocation model, block date and intercompany account come from
                // the operational anagrafica and its account. Without an anagrafica they come from
                // the managed account list. If the account is not in that list, these fields are
                // left as they were.
                if (idAnagrafica != 0)
                {
                    PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, codiceConto);
                    AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, tipoAnagrafica, this.GetIdAnagrafica());

                    rigaPN.SetInfoAnalitica(pianoDeiConti, this.mPrimaNotaContabileEntity.GeneraMovimentoCommessa, this.mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
                    rigaPN.SezioneBilancio = anagraficaOperativa.SezioneBilancio;
                    rigaPN.CodModelloRiparto = anagraficaOperativa.ModelloRiparto;
                    rigaPN.DataBlocco = pianoDeiConti.DataBlocco;
                    if (this.GestioneInfragruppo())
                    {
                        rigaPN.ContoInfragruppo = anagraficaOperativa.Infragruppo;
                    }

                }
                else
                {
                    PianoDeiConti pianoDeiConti = this.mContiPatrimonialiGestitiScadenze.FirstOrDefault(a => (a.Conto == codiceConto));
                    if (pianoDeiConti != null)
                    {
                        rigaPN.SetInfoAnalitica(pianoDeiConti, this.mPrimaNotaContabileEntity.GeneraMovimentoCommessa, this.mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
                        rigaPN.SezioneBilancio = pianoDeiConti.SezioneBilancio;
                        rigaPN.CodModelloRiparto = pianoDeiConti.ModelloRiparto;
                        rigaPN.DataBlocco = pianoDeiConti.DataBlocco;
                        if (this.GestioneInfragruppo())
                        {
                            rigaPN.ContoInfragruppo = pianoDeiConti.Infragruppo;
                        }
                    }
                }

                rigaPN.TipoRiga = TipoRigaPrimaNota.RigaManuale;
                rigaPN.TipoAnagrafica = tipoAnagrafica;
                rigaPN.IdAnagrafica = idAnagrafica;
                // The negated row id links the row to its instalment. CreaScadenzaApertura sets
                // the same negative value, and filters earlier rates by it, when it numbers rates.
                rigaPN.IdScadenza = -rigaPN.IdRiga;
                rigaPN.GeneraScadenze = true;
                this.ValorizzaDatiDivisaRigaContabile(rigaPN);
                RitenutaDF ritenutaDF = new RitenutaDF();
                // The returned row replaces rigaPN. ritenutaDF is filled by reference here and
                // then passed to CreaScadenzaChiusura.
                rigaPN = this.SetImportiERigheAutomatiche(rigaMovimento, rigaPN, ref ritenutaDF);

                // The account is set only after the amounts. The result and the analytic info are
                // then computed again for this account, replacing the SetInfoAnalitica call made
                // above.
                rigaPN.CodiceConto = codiceConto;
                rigaPN.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(base.AlbeTor, rigaPN.CodiceConto, rigaPN.TipoAnagrafica, rigaPN.IdAnagrafica, this.mPrimaNotaContabileEntity.DataCompetenzaContabile, this.mPrimaNotaContabileEntity.DataRegistrazione));
                rigaPN.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, rigaPN.CodiceConto), this.mPrimaNotaContabileEntity.GeneraMovimentoCommessa, this.mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);

                // The collegata type is written onto the row only now. The lookup above compares
                // it with the computed value, so a reused row must have received the same type on
                // an earlier call. Opening instalments also mark the entry as having manual
                // instalments.
                if (tipoScadenzaCollegata == TipoRata.SuScadenzaCollegata)
                {
                    rigaPN.TipoScadenzaCollegata = TipoRata.SuScadenzaCollegata;
                    this.CreaScadenzaChiusura(rigaPN, rigaMovimento, segno, ritenutaDF);
                }
                else
                {
                    rigaPN.TipoScadenzaCollegata = TipoRata.Apertura;
                    this.mPrimaNotaContabileEntity.ScadenzeManuali = true;
                    this.CreaScadenzaApertura(rigaPN, rigaMovimento, segno);
                }
            }
            else
            {
                // Plain rows are never reused. They look up the account result with no anagrafica
                // (Nessuna, id 0) and get no instalment.
                rigaPN = (PrimaNotaRigaContabile)this.mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
                this.mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaPN);

                rigaPN.TipoRiga = TipoRigaPrimaNota.RigaManuale;
                rigaPN.CodiceConto = GetCodiceConto();
                rigaPN.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(base.AlbeTor, rigaPN.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, this.mPrimaNotaContabileEntity.DataCompetenzaContabile, this.mPrimaNotaContabileEntity.DataRegistrazione));
                rigaPN.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, rigaPN.CodiceConto), this.mPrimaNotaContabileEntity.GeneraMovimentoCommessa, this.mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
                this.ValorizzaDatiDivisaRigaContabile(rigaPN);
                RitenutaDF ritenutaDF = new RitenutaDF();
                rigaPN = this.SetImportiERigheAutomatiche(rigaMovimento, rigaPN, ref ritenutaDF);
            }

            // Applies to both paths, so on a reused row the comment is overwritten by the current
            // line's comment.
            rigaPN.Commento = GetCommentoRiga();
        }
        /// <summary>
        /// The base-currency ISO code maps to the user's base currency code. Any other ISO code is
        /// looked up in the currency table.
        /// </summary>
        private string GetDivisaDaIso()
        {

            if (this.GetIsoDivisa() == Entity.CodIsoValutaBase)
            {
                return CurrentUserContext.DivisaBase(UserContext.Current);
            }
            return AlbeTorCommon.GetValutaDaIso(base.AlbeTor, this.GetIsoDivisa()).Divisa;
        }

        /// <summary>
        /// Exchange rate between a currency amount and its base-currency value, rounded to
        /// Entity.PrecisioneCambio decimals. For example, with importoDivisa 110 and importoVB 100,
        /// a normal currency gives 100/110 ≈ 0.9091 at 4 decimals, while an Inverso currency gives
        /// 1.1. A zero divisor makes decimal.Divide throw.
        /// </summary>
        private decimal GetFixing(string codDivisa, decimal importoDivisa, decimal importoVB)
        {
            decimal fixing;
            if (codDivisa == Entity.CodIsoValutaBase)
            {
                return decimal.One;
            }
            else
            {

                if (AlbeTorCommon.GetValuta(base.AlbeTor, codDivisa).Inverso)
                    fixing = decimal.Divide(importoDivisa, importoVB);
                else
                    fixing = decimal.Divide(importoVB, importoDivisa);
                return Math.Round(fixing, (int)Entity.PrecisioneCambio);
            }
        }

        /// <summary>
        /// Customer/supplier rows always count. Otherwise the row counts only if its account code
        /// appears in the managed account list. A null or empty list means false.
        /// </summary>
        private bool IsRigaGestitaScadenze()
        {

            if (this.IsRigaCF())
            {
                return true;
            }
            else if ((this.mContiPatrimonialiGestitiScadenze != null) && (this.mContiPatrimonialiGestitiScadenze.Count() != 0))
            {
                string codConto = GetCodiceConto();
                return this.mContiPatrimonialiGestitiScadenze.Count(a => (a.Conto == codConto)) != 0; ;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Order matters here. SistemaScostamento adjusts the entry before the check, and the check
        /// result is kept in mMessageList for the log. A valid entry gets the DF login user and is
        /// updated, and only then is the distinta processed. listaScarti is cleared at the end on
        /// every path, which empties the caller's list.
        /// </summary>
        private void Salva(string percorsoLog, string percorsoScarti, string oldIdentificativoPN, List<string> listaScarti, string identificativoDF)
        {
            this.mPrimaNotaContabileEntity.WarningOff = true;
            this.SistemaScostamento();
            this.mMessageList = this.mPrimaNotaContabileEngine.ExecuteCheckEntity();
            if (this.mPrimaNotaContabileEntity.IsValidated)
            {
                this.mPrimaNotaContabileEntity.Utente = Entity.UtenteLoginDF;
                this.mPrimaNotaContabileEntity.UtenteInserimento = Entity.UtenteLoginDF;
                if (this.mDistintaEffetti)
                {
                    this.mPrimaNotaContabileEntity.DaPresentazioneEffetti = true;
                }
                // The entry is already saved at this point, so a distinta that then fails its
                // check leaves the entry stored and only logs the distinta errors.
                this.mPrimaNotaContabileEngine.ExecuteUpdate();
                if (this.mDistintaEffetti)
                {
                    this.SistemaDistinta(listaScarti);
                    this.mDistintaEffettiEntity.WarningOff = true;
                    MessageList messageListDistinta = this.mDistintaEngine.ExecuteCheckEntity();
                    // The distinta is saved unless it is both not validated and has errors.
                    // Warnings alone do not block it, since WarningOff is set and HasErrors is
                    // false.
                    if (this.mDistintaEffettiEntity.IsValidated || (!this.mDistintaEffettiEntity.IsValidated && !messageListDistinta.HasErrors))
                    {
                        this.mDistintaEffettiEntity.Utente = Entity.UtenteLoginDF;
                        this.mDistintaEffettiEntity.UtenteInserimento = Entity.UtenteLoginDF;
                        this.mDistintaEngine.ExecuteUpdate();
                        this.AgganciaScadenzeADistinta();
                    }
                    else
                    {
                        this.SalvaFileLog(percorsoLog, oldIdentificativoPN, identificativoDF, messageListDistinta);
                        this.SalvaFileScarti(percorsoScarti, listaScarti);
                        this.mGeneratoFileLog = true;
                    }
                }


            }
            else
            {
                // An invalid entry is logged with an empty distinta list, so only the entry's own
                // check messages are written.
                this.SalvaFileLog(percorsoLog, oldIdentificativoPN, identificativoDF, new MessageList());
                this.SalvaFileScarti(percorsoScarti, listaScarti);
                this.mGeneratoFileLog = true;
            }
            listaScarti.Clear();
        }
        /// <summary>
        /// The same messages go to two places, the caller's log path and a backup file.
        /// </summary>
        private void SalvaFileLog(string percorsoLog, string identificativo, string identificativoDF, MessageList messageListDistinta)
        {
            this.SalvaLogPercorsoInterscambio(percorsoLog, identificativo, identificativoDF, messageListDistinta);
            this.SalvaLogPercorsoBackup(identificativo, identificativoDF, messageListDistinta);

        }

        /// <summary>
        /// The backup log sits in DIR_BACKUP_LOG under PathInterscambio and is named from
        /// GetRitornoCoge. Any existing file is deleted first, so the backup holds only this call's
        /// messages. The interscambio log, by contrast, is appended to.
        /// </summary>
        private void SalvaLogPercorsoBackup(string identificativo, string identificativoDF, MessageList messageListDistinta)
        {

            string backupDir = Path.Combine(Entity.PathInterscambio, DIR_BACKUP_LOG);
            if (!Directory.Exists(backupDir))
                Directory.CreateDirectory(backupDir);

            string percorsoFileBackupLog = Path.Combine(backupDir, "Log_" + GetRitornoCoge().ToString() + ".txt");

            if (File.Exists(percorsoFileBackupLog))
            {
                File.Delete(percorsoFileBackupLog);
            }
            ScriviLog(percorsoFileBackupLog, identificativo, identificativoDF, messageListDistinta);
        }

        /// <summary>
        /// A missing file is created and written, and an existing one is appended to. Each line
        /// holds the DF registration id, the row identifier and the message's string form. The
        /// entry messages come first, then the distinta messages. Empty lists still create an empty
        /// file.
        /// </summary>
        private void ScriviLog(string percorsoFileBackupLog, string identificativo, string identificativoDF, MessageList messageListDistinta)
        {
            if (!File.Exists(percorsoFileBackupLog))
            {
                File.Create(percorsoFileBackupLog).Dispose();
                using (StreamWriter sw = new StreamWriter(percorsoFileBackupLog))
                {
                    foreach (MessageItem item in this.mMessageList)
                    {
                        sw.WriteLine("Identificativo Registrazione su DF: " + identificativoDF + " Riga: " + identificativo + " Errore: " + item);
                    }
                    foreach (MessageItem item in messageListDistinta)
                    {
                        sw.WriteLine("Identificativo Registrazione su DF: " + identificativoDF + " Riga: " + identificativo + " Errore: " + item);
                    }
                }
            }
            else
            {
                if (File.Exists(percorsoFileBackupLog))
                {
                    using (StreamWriter sw = File.AppendText(percorsoFileBackupLog))
                    {
                        foreach (MessageItem item in this.mMessageList)
                        {
                            sw.WriteLine("Identificativo Registrazione su DF: " + identificativoDF + " Riga: " + identificativo + " Errore: " + item);
                        }
                        foreach (MessageItem item in messageListDistinta)
                        {
                            sw.WriteLine("Identificativo Registrazione su DF: " + identificativoDF + " Riga: " + identificativo + " Errore: " + item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The interscambio log goes straight to the caller's path with no deletion, so repeated
        /// failures accumulate in it.
        /// </summary>
        private void SalvaLogPercorsoInterscambio(string percorsoLog, string identificativo, string identificativoDF, MessageList messageListDistinta)
        {
            ScriviLog(percorsoLog, identificativo, identificativoDF, messageListDistinta);
        }
        /// <summary>
        /// Follows the same two-destination pattern as SalvaFileLog, writing to the caller's path
        /// and to a backup folder.
        /// </summary>
        private void SalvaFileScarti(string percorsoScarti, List<string> scarti)
        {
            SalvaScartiPercorsoInterscambio(percorsoScarti, scarti);
            SalvaScartiPercorsoBackup(scarti);
        }

        /// <summary>
        /// The backup discard file is named from GetRitornoCoge in DIR_BACKUP_SCARTI and replaced
        /// on each call, just like the backup log.
        /// </summary>
        private void SalvaScartiPercorsoBackup(List<string> scarti)
        {
            string backupDir = Path.Combine(Entity.PathInterscambio, DIR_BACKUP_SCARTI);
            if (!Directory.Exists(backupDir))
                Directory.CreateDirectory(backupDir);

            string percorsoFileBackupScarti = Path.Combine(backupDir, "Scarti_" + GetRitornoCoge().ToString() + ".txt");

            if (File.Exists(percorsoFileBackupScarti))
            {
                File.Delete(percorsoFileBackupScarti);
            }
            ScriviScarti(percorsoFileBackupScarti, scarti);
        }

        private static void SalvaScartiPercorsoInterscambio(string percorsoScarti, List<string> scarti)
        {
            ScriviScarti(percorsoScarti, scarti);
        }

        /// <summary>
        /// Writes one line per discarded entry, in list order. The file is created if absent and
        /// appended to otherwise. An empty list still leaves an existing or new empty file.
        /// </summary>
        private static void ScriviScarti(string percorsoScarti, List<string> scarti)
        {
            if (!File.Exists(percorsoScarti))
            {
                File.Create(percorsoScarti).Dispose();
                using (StreamWriter sw = new StreamWriter(percorsoScarti))
                {
                    foreach (string item in scarti)
                    {
                        sw.WriteLine(item);
                    }
                }
            }
            else
            {
                if (File.Exists(percorsoScarti))
                {
                    using (StreamWriter sw = File.AppendText(percorsoScarti))
                    {
                        foreach (string item in scarti)
                        {
                            sw.WriteLine(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one opening instalment for rigaPN and appends it to ScadenzeApertura. The
        /// *Modificata flags are all set to true.
        /// </summary>
        private void CreaScadenzaApertura(PrimaNotaRigaContabile rigaPN, string rigaMovimento, Segno segno)
        {
            RigaScadenza rigaScadenza = new RigaScadenza();

            rigaScadenza.TipoRata = TipoRata.Apertura;
            rigaScadenza.State = Pellarex.EstroAF.EntityState.Added;
            rigaScadenza.IdScadenza = -rigaPN.IdRiga;
            rigaScadenza.IdRiga = rigaPN.IdRiga;
            rigaScadenza.Divisa = rigaPN.CodiceDivisa;
            rigaScadenza.ImportoModificato = true;
            rigaScadenza.DataDocumentoModificata = true;
            rigaScadenza.NumeroDocumentoModificato = true;
            rigaScadenza.DataModificata = true;
            rigaScadenza.AnnotazioneModificata = true;
            rigaScadenza.TipologiaPagamento = Entity.TipologiaPagamentoAperture;

            // Customer and supplier rows copy both banks from the master record. Other anagrafica
            // types leave them unset. BancaDitta set here is replaced at the end by
            // GetBancaDittaDaAlias, so only BancaCliente survives from this switch.
            switch (rigaPN.TipoAnagrafica)
            {
                case TipoAnagraficaOperativa.Cliente:
                    var anagCliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, rigaPN.IdAnagrafica);
                    rigaScadenza.BancaCliente = anagCliente.IdBancaCliente;
                    rigaScadenza.BancaDitta = anagCliente.IdBancaDitta;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    var anagFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, rigaPN.IdAnagrafica);
                    rigaScadenza.BancaCliente = anagFornitore.IdBancaCliente;
                    rigaScadenza.BancaDitta = anagFornitore.IdBancaDitta;
                    break;
            }
            // The rate number is one above the highest existing rate with the same IdScadenza and
            // IdRiga. The first rate gets 1, and with rates 1 and 2 already present the new one
            // gets 3. This happens when AddRiga reuses the same row for several lines.
            Int16 numRata = 0;
            RigaScadenza result = (from a in this.mPrimaNotaContabileEntity.ScadenzeApertura where a.IdScadenza == rigaScadenza.IdScadenza && a.IdRiga == rigaScadenza.IdRiga orderby a.NumeroRata descending select a).FirstOrDefault();
            if (result != null) numRata = result.NumeroRata;
            rigaScadenza.NumeroRata = ++numRata;

            rigaScadenza.TipoAnagrafica = rigaPN.TipoAnagrafica;
            rigaScadenza.IdAnagrafica = this.GetIdAnagrafica();
            rigaScadenza.TipoDocumento = TipologiaDocumento.Interno;
            rigaScadenza.IdDocumento = rigaPN.IdPrimaNota;
            rigaScadenza.NumeroDocumento = GetNumeroDocumento();

            // The due date is the registration date. The sign chooses the side, with positive
            // going to dare and anything else to avere. Each side receives both the currency
            // amount and the base-currency equivalent.
            rigaScadenza.DataScadenza = this.mPrimaNotaContabileEntity.DataRegistrazione;
            rigaScadenza.DataDocumento = this.mPrimaNotaContabileEntity.DataDocumento;
            if (segno == Segno.Positivo)
            {
                rigaScadenza.ImportoDare = this.GetImportoDivisa();
                rigaScadenza.ImportoDareVB = this.GetControvaloreVB();
            }
            else
            {
                rigaScadenza.ImportoAvere = this.GetImportoDivisa();
                rigaScadenza.ImportoAvereVB = this.GetControvaloreVB();
            }

            rigaScadenza.BancaDitta = GetBancaDittaDaAlias();
            this.mPrimaNotaContabileEntity.ScadenzeApertura.Add(rigaScadenza);
        }
    }
}
