/*
 * Saves an operational document and keeps its dependent records in step, including the use of the
 * plafond (ceiling) of declarations of intent. Update runs in three stages for Added or Modified
 * documents: it first adjusts flags, links, numbering and authorization state on the entity, then
 * calls base.Update, and only afterwards writes the records that need the saved document's ids.
 * Those records are warehouse links, due dates, Intrastat, fiscal data, declaration plafonds,
 * document links, authorization rows and budget adjustments. Delete removes budget adjustment
 * movements after the base delete. AggiornaPlafondDichiarazioni moves amounts between the
 * STDDichiarazioniIntento totals and their per-document rows in STDDichiarazioniIntentoPN,
 * splitting an amount across two declarations when one alone cannot absorb it.
 */
#region Using directives

using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Tabelle;
using Pellarex.Scadenziario;
using Pellarex.Intrastat;

#endregion

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {

        /// <summary>
        /// Any other entity state goes straight to base.Update with none of the extra work. Every
        /// step that reads Entity.IdDocumento as the saved id runs after base.Update: warehouse and
        /// accounting ids, due dates, Intrastat, authorization rows and budget. Moving those steps
        /// above base.Update would give them an id that is not yet final.
        /// </summary>
        protected override void Update(DataDB db)
        {
            // The token from StartTime is closed by StopTime at the end of the method, so timing
            // covers both switch branches.
            long tok = Pellarex.Common.Logger.StartTime(null, mItemName);
            switch (Entity.EntityState)
            {
                // Everything before base.Update mutates the entity. These changes feed into the
                // base save, so they must stay ahead of it.
                case CardEntityState.Added: case CardEntityState.Modified:
                    UpdateRiferimenti(db);
                    // Gestisco eventuali flags opzioni documento
                    if (Entity.OpzioniDocumento.NumeraDocumento) { Entity.Emesso = Entity.OpzioniDocumento.NumeraDocumento; }
                    // The option flags can only set Emesso, Registrato and Magazzino to true,
                    // never clear them. AggiornaStatoAutorizzativo, called further down, can reset
                    // Registrato and Magazzino to false, so its result wins over these options.
                    if (Entity.OpzioniDocumento.RegistraDocumento) { Entity.Registrato = Entity.OpzioniDocumento.RegistraDocumento; }
                    if (Entity.OpzioniDocumento.RegistraMagazzino) { Entity.Magazzino = Entity.OpzioniDocumento.RegistraMagazzino; }
                    // The cost-centre link method depends on whether cost centres are tracked per
                    // detail row. The same DettagliCdc flag decides below whether
                    // DeleteMovimentiAnalitici runs after the save.
                    if (Entity.DettagliCdc)
                    {
                        AggiornaLinkAnaCdcDettagli();
                    }
                    else
                    {
                        AggiornaLinkMovANACdc();
                        AggiornaLinkMovAnaCdcSpese(db);
                    }
                    AggiornaLinkMovANACom();
                    if (Entity.GeneraMagazzino)
                    {
                        // A number is assigned on every insert. On a modification it is assigned
                        // only when the warehouse movement still reports NumerazioneDaAssegnare,
                        // which keeps an existing registration number from being consumed twice.
                        if ((Entity.EntityState == CardEntityState.Added) ||
                            (Entity.EntityState == CardEntityState.Modified && mMovimentoMagazzinoEntity.NumerazioneDaAssegnare))
                        {
                            NumerazioneDocumento numerazione = this.SetProssimoNumero(db, mMovimentoMagazzinoEntity);
                            mMovimentoMagazzinoEntity.NumeroRegistrazione = numerazione.UltimoNumero;
                        }

                    }
                    // This only has an effect when the Servizi module is licensed and the document
                    // generates an accounting entry. In that case, using transport cost categories
                    // forces shipping costs to be treated as manual.
                    if (Entity.GeneraPrimaNota && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Servizi))
                    {
                        if (Entity.CodaDocumento.UsaCategorieCostoTrasporto)
                        {
                            Entity.CodaDocumento.SpeseSpedizioneManuali = true;
                        }
                    }
                    if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.GestioneAutorizzazioni))
                    {
                        this.AggiornaStatoAutorizzativo();
                        // A document that AggiornaStatoAutorizzativo placed in DaAutorizzare but
                        // that has no authorization rows has nobody to approve it, so it is marked
                        // Autorizzato directly.
                        if (Entity.RigheAutorizzazione.Count() == 0 && Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare)
                        {
                            Entity.StatoAutorizzazione = StatoAutorizzazione.Autorizzato;
                        }
                    }
                    base.Update(db);
                    // The warehouse movement id is read only after base.Update, so it holds
                    // whatever that save assigned. When no movement is generated, the link is
                    // reset to 0 rather than left pointing at an old movement.
                    if (Entity.GeneraMagazzino)
                    {
                        Entity.IdMovimentoMagazzino = mMovimentoMagazzinoEntity.IdDocumento;
                        // The linked movement details are rewritten only when at least one row
                        // that is not being deleted is managed by lot or serial number.
                        if (Entity.GetRigheDocumento<RigaDocumentoBase>().FirstOrDefault(a => (a.GestitoLotti || a.GestitoMatricole) && a.State != EntityState.Deleted) != null)
                        {
                            UpdateDettagliMovimentoLinked(db);
                        }

                    }
                    else
                    {
                        Entity.IdMovimentoMagazzino = 0;
                    }
                    if (Entity.GeneraPrimaNota)
                    {
                        Entity.IdPrimaNota = mPrimaNotaEntity.IdDocumento;
                    }
                    // Due dates, Intrastat and subsidised fiscal data are written here only when
                    // the document does not generate its own accounting entry (prima nota).
                    if (!Entity.GeneraPrimaNota)
                    {
                        if (Entity.GeneraScadenze)
                        {
                            ScadenzeDataLayer ScaDL = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                            // The document type is passed twice, in two separate argument
                            // positions of ScadenzeDataLayer.Update.
                            ScaDL.Update(db, Entity.TipoDocumento, Entity.TipoDocumento, Entity.IdDocumento, Entity.NumeroDocumento, Entity.Partita, Entity.ProprietaEDI.CausaleContabile, Entity.DataRegistrazione, Entity.ScadenzeApertura, Entity.ScadenzeChiusura);
                        }
                        if (Entity.GeneraIntrastat)
                        {
                            IntrastatDataLayer intraDL = CreateDataLayer<IntrastatDataLayer>("IntrastatDataLayer");
                            // The Intrastat sign defaults to +1. It becomes -1 for the sale
                            // accompanying invoice, the deferred customer warehouse invoice and
                            // both self-invoice types.
                            int segnoIntra = 1;
                            if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria ||
                                Entity.TipoDocumento == TipologiaDocumento.ClienteFatturaDifferitaMagazzino ||
                                Entity.TipoDocumento == TipologiaDocumento.MISCAutofatturaAcquisto ||
                                Entity.TipoDocumento == TipologiaDocumento.MISCAutofatturaVendita)
                            {
                                segnoIntra = -1;
                            }
                            intraDL.Update(db, Entity.TestaIntrastat, Entity.TipoDocumento, Entity.IdDocumento, Entity.NumeroDocumento, Entity.DataDocumento, segnoIntra);
                        }



                        if (Entity.GeneraFiscalitaAgevolata)
                        {
                            var dlFiscalitaAgevolata = CreateDataLayer<DatiFiscalitaAgevolataDataLayer>("DatiFiscalitaAgevolataDataLayer");
                            dlFiscalitaAgevolata.Update(db, Entity.DatiFiscalitaAgevolata, Entity.TipoDocumento, Entity.IdDocumento);
                        }
                    }

                    // When cost centres are not tracked per detail row, DeleteMovimentiAnalitici
                    // runs after the save.
                    if (!Entity.DettagliCdc)
                    {
                        DeleteMovimentiAnalitici(db);
                    }


                    // The plafond update runs on every Added or Modified save.
                    // AggiornaDichiarazioneIntento itself decides whether anything applies.
                    AggiornaDichiarazioneIntento(db);
                    AggiornaStatoChiusuraDocumento(db);
                    //RIGHE DOC LINK
                    if (Entity.TipoDocumento == TipologiaDocumento.DDT)
                    {
                        // For a DDT, the boolean passed to AggiornaRigheDocLink is true only if at
                        // least one evasion detail links to a Preventivo. Every other case,
                        // including all non-DDT documents, passes false with a positive sign.
                        if (Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.Preventivo).Count() > 0) { AggiornaRigheDocLink(db, Segno.Positivo, true, Entity.IdDocumento); } else { AggiornaRigheDocLink(db, Segno.Positivo, false, Entity.IdDocumento); }
                    }
                    else { AggiornaRigheDocLink(db, Segno.Positivo, false, Entity.IdDocumento); }
                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                    {
                        AggiornaStatoChiusuraRigheKit(db);
                    }
                    if (Entity.ProprietaEDI.AggiornaProdottiControparte)
                    {
                        // Counterparty products are updated only once the document is final for
                        // its cycle. A passive-cycle document must be registered, and an
                        // active-cycle document must be issued.
                        if ((Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo && Entity.Registrato)
                            || (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && Entity.Emesso))
                        {
                            UpdateProdottiClienteFornitore(db, Segno.Positivo);
                        }
                    }
                    

                    if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.GestioneAutorizzazioni))
                    {
                        // The authorization rows are stored with the saved document id.
                        // UpdateLineaAutorizzativa writes them only while the state is
                        // DaAutorizzare.
                        UpdateLineaAutorizzativa(db, Entity.IdDocumento);
                    }

                   

                    #region Budget economico

                    //Controllo sul superamento della capienza dle budget economico disponibile
                    if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.BudgetEconomico) &&
                        !Entity.DisabilitaControlloBDGEconomico)
                    {
                        // Budget adjustments apply only to the listed delivery-note and
                        // credit-note types. The existing adjustment movements are always deleted
                        // first. New ones are generated only if at least one adjustment is
                        // non-zero, so a document whose adjustments are all zero ends up with
                        // none.
                        if ((Entity.TipoDocumento == TipologiaDocumento.ClienteBollaAccompagnatoria)
                              || (Entity.TipoDocumento == TipologiaDocumento.DDT)
                              || (Entity.TipoDocumento == TipologiaDocumento.ClienteNotaCreditoSuFattura)
                              || (Entity.TipoDocumento == TipologiaDocumento.ClienteBollaDifferitaMagazzino))
                        {
                            var budEcoEngine = AlbeTorCommon.GetParametriBDGEconomico(AlbeTor);
                            var dlBdgEco = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
                            dlBdgEco.DeleteMovimentiRettifica(Entity, db);
                            if (Entity.RettificheBDGEconomico.Any(p => p.Rettifica != decimal.Zero))
                            {
                                dlBdgEco.GeneraRettificheBDGEconomico(Entity.RettificheBDGEconomico, Entity, budEcoEngine.TipoRettificaDefault, db);
                                
                            }
                        }
                    }
                    #endregion
                    break;
                default:
                    base.Update(db);
                    break;
            }

            Pellarex.Common.Logger.StopTime(tok);

        }

        /// <summary>
        /// Budget adjustment movements are removed after the base delete, for the same four
        /// document types used in Update. Unlike Update, DisabilitaControlloBDGEconomico is not
        /// consulted here, so the cleanup runs whenever the module is licensed.
        /// </summary>
        protected override void Delete(DataDB db)
        {
            base.Delete(db);
            #region Budget economico
            if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.BudgetEconomico))
            {
                if ((Entity.TipoDocumento == TipologiaDocumento.ClienteBollaAccompagnatoria) 
                    || (Entity.TipoDocumento == TipologiaDocumento.DDT) 
                    || (Entity.TipoDocumento == TipologiaDocumento.ClienteNotaCreditoSuFattura)
                    || (Entity.TipoDocumento == TipologiaDocumento.ClienteBollaDifferitaMagazzino))                    
                {
                    var dlBdgEco = CreateDataLayer<BudgetEconomicoDataLayer>("BudgetEconomicoDataLayer");
                    dlBdgEco.DeleteMovimentiRettifica(Entity, db);
                }
            }
            #endregion
        }


        /// <summary>
        /// The authorization class is evaluated only when the state is Vuoto, or NonAutorizzato
        /// with authorization rows present. A document already DaAutorizzare or Autorizzato keeps
        /// its state. A valid class yields DaAutorizzare unless its threshold is above the compared
        /// total. Example: threshold 1000, document total 800 gives NonAutorizzato; a total of 1200
        /// gives DaAutorizzare. With SogliasuImponibile set, the total compared is taxable plus
        /// non-taxable instead of the document total. An invalid class always yields
        /// NonAutorizzato.
        /// </summary>
        protected virtual void AggiornaStatoAutorizzativo()
        {
            if (Entity.StatoAutorizzazione == StatoAutorizzazione.Vuoto ||
                (Entity.StatoAutorizzazione == StatoAutorizzazione.NonAutorizzato && Entity.RigheAutorizzazione.Count() > 0))
            {
                var classeAutorizzazione = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, Entity.ProprietaEDI.ClasseAutorizzazione);
                if (classeAutorizzazione.IsValid)
                {
                    Entity.StatoAutorizzazione = StatoAutorizzazione.DaAutorizzare;
                    if (!classeAutorizzazione.SogliasuImponibile)
                    {
                        if (classeAutorizzazione.SogliaAutorizzazione > Entity.TotaleDocumentoVB)
                        {
                            Entity.StatoAutorizzazione = StatoAutorizzazione.NonAutorizzato;
                        }
                    }
                    else
                    {
                        if (classeAutorizzazione.SogliaAutorizzazione > (Entity.TotaleImponibileVB + Entity.TotaleNonImponibileVB))
                        {
                            Entity.StatoAutorizzazione = StatoAutorizzazione.NonAutorizzato;
                        }
                    }
                }
                else
                {
                    Entity.StatoAutorizzazione = StatoAutorizzazione.NonAutorizzato;
                }               
            }
            // While a document is DaAutorizzare or Autorizzato, accounting and warehouse
            // registration are switched off. A RicevutaFiscale is also kept unissued. Because this
            // runs after the option flags in Update, it overrides them.
            if (Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare || Entity.StatoAutorizzazione == StatoAutorizzazione.Autorizzato)
            {
                Entity.Registrato = false;
                Entity.Magazzino = false;
                if (Entity.TipoDocumento == TipologiaDocumento.RicevutaFiscale)
                {
                    Entity.Emesso = false;
                }
            }
        }

        /// <summary>
        /// The authorization rows are fully replaced on each save that leaves the state
        /// DaAutorizzare. The document's existing rows are deleted from the table that matches its
        /// cycle. Every in-memory row is then stamped with the id and marked Added, so
        /// ExecuteUpdate inserts them all again instead of updating them.
        /// </summary>
        protected virtual void UpdateLineaAutorizzativa(DataDB db, int idDocumento)
        {
            if (Entity.StatoAutorizzazione == StatoAutorizzazione.DaAutorizzare)
            {
                StringBuilder command = new StringBuilder();
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
                command.Clear();
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    command.Append("DELETE FROM ATTDocAutorizzazioni ");
                }
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    command.Append("DELETE FROM PASDocAutorizzazioni ");
                }
                command.Append("WHERE IdDoc = @IdDoc ");
                db.ExecuteCommand(command.ToString(), parameters);
                foreach (var rigaAut in Entity.RigheAutorizzazione)
                {
                    rigaAut.IdDoc = idDocumento;
                    rigaAut.State = EntityState.Added;
                }

                // Active-cycle rows go to ATTDocAutorizzazioni and the method returns early. Any
                // other family falls through to PASDocAutorizzazioni.
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    db.ExecuteUpdate(Entity.RigheAutorizzazione, "Select * from ATTDocAutorizzazioni");
                    return;
                }

                db.ExecuteUpdate(Entity.RigheAutorizzazione, "Select * from PASDocAutorizzazioni");
            }
        }

        /// <summary>
        /// The plafond is touched only when a declaration is set and the Contabilita module is not
        /// licensed. Active-cycle documents always qualify. Passive-cycle documents qualify only
        /// when the company is not flagged as exempt, and other families never qualify. Supplier
        /// invoices and customer credit notes pass isFattura true, while sale invoices pass false,
        /// in both the one-declaration and the two-declaration path. storna is always false here.
        /// </summary>
        protected virtual void  AggiornaDichiarazioneIntento(DataDB db)
        {
            if (Entity.IdDichiarazione != 0 && !Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                bool fattura = false;
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    fattura = true;
                }
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    fattura = !AlbeTorCommon.GetParametriAziendaConti(AlbeTor).AziendaEsente;
                }
                if (fattura)
                {
                    //dichiarazione non collegata a secondo plafond
                    if (Entity.IdDichiarazione2 == 0)
                    {
                        // With a single declaration, the work goes to
                        // AggiornaPlafondDichiarazioneIntenti. That only happens if the
                        // declaration is valid at the document date.
                        if (AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento).IsValid)
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.FornitoreFatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.FornitoreFatturaDifferitaMagazzino || Entity.TipoDocumento == TipologiaDocumento.ClienteNotaCreditoSuFattura)
                            {
                                AggiornaPlafondDichiarazioneIntenti(db, true, false);
                            }

                            if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.ClienteFatturaDifferitaMagazzino)
                            {
                                AggiornaPlafondDichiarazioneIntenti(db, false, false);
                            }
                        }
                    }
                    else
                    {
                        // With a second declaration, both must be valid at the document date,
                        // otherwise nothing is updated.
                        var di1 = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                        var di2 = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, Entity.IdDichiarazione2, Entity.DataDocumento);
                        if (di1.IsValid && di2.IsValid)
                        {
                            if (Entity.TipoDocumento == TipologiaDocumento.FornitoreFatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.FornitoreFatturaDifferitaMagazzino || Entity.TipoDocumento == TipologiaDocumento.ClienteNotaCreditoSuFattura)
                            {
                                AggiornaPlafondDichiarazioni(db, true, false);
                            }

                            if (Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.ClienteFatturaDifferitaMagazzino)
                            {
                                AggiornaPlafondDichiarazioni(db, false, false);
                            }
                        }
                    }
                }
            }
        }

        //distingue tra documenti di tipo fattura (effettua aggiornamenti fiscali)
        protected virtual void AggiornaPlafondDichiarazioni(DataDB db, bool isFattura, bool storna)
        {
            StringBuilder strCmd = new StringBuilder();
            DataParameters dataParam = new DataParameters();
            DataTable dtDichiarazione = new DataTable();
            DataTable dtDichiarazione2 = new DataTable();
            decimal totaleConfronto = 0;

            // The same parameter collection is reused by every command below, so each @Importo or
            // @Importo2 value is added just before the statement that needs it. The sign stored in
            // SegnoIva is Positivo when isFattura is true and Negativo otherwise.
            dataParam.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            dataParam.Add(new DataParameter("@IdDichiarazione2", DataType.Int, Entity.IdDichiarazione2));
            dataParam.Add(new DataParameter("@Segno", DataType.Int, isFattura ? Segno.Positivo : Segno.Negativo));
            dataParam.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdDocumento));
            // totaleConfronto is chosen by state. For a Modified document being reversed, it is
            // the previously stored TotaleDichiarazioneIntento. For a normal Added or Modified
            // registration, or a Deleted document being reversed, it is the current non-taxable
            // total. Any other combination leaves it at 0.
            if (Entity.EntityState == CardEntityState.Modified && storna)
            {
                totaleConfronto = Entity.TotaleDichiarazioneIntento;
            }
            if (((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && !storna)
               || (Entity.EntityState == CardEntityState.Deleted && storna))
            {
                totaleConfronto = Entity.TotaleNonImponibileVB;
            }

            //recupero dati dich intento plafond 1
            strCmd.Clear();
            strCmd.Append("SELECT Importo, ImportoPlafond FROM STDDichiarazioniIntento ");
            strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione ");
            db.ExecuteRead(dtDichiarazione, strCmd.ToString(), dataParam);
            // Nothing happens at all if the first declaration is missing, even when the work would
            // only involve the second one.
            if (dtDichiarazione.Rows.Count > 0)
            {
                //prima registrazione
                if (!storna)
                {
                    if (isFattura)
                    {
                        // Available room on declaration 1 is Importo minus ImportoPlafond. If the
                        // whole amount fits, it is added to ImportoPlafond and one
                        // STDDichiarazioniIntentoPN row records it against this document.
                        if (dtDichiarazione.Rows[0].GetField<decimal>("Importo") - dtDichiarazione.Rows[0].GetField<decimal>("ImportoPlafond") >= totaleConfronto)
                        {
                            strCmd.Clear();
                            dataParam.Add(new DataParameter("@Importo", DataType.Decimal, totaleConfronto));
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                            strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);
                            strCmd.Clear();
                            strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            strCmd.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);

                        }
                        else
                        {
                            // When declaration 1 cannot take the whole amount, it is filled up to
                            // Importo and the rest is added to declaration 2. Each part gets its
                            // own STDDichiarazioniIntentoPN row. Example: Importo 10000,
                            // ImportoPlafond 9000, total 1500 gives room 1000. Declaration 1
                            // receives 1000 as @Importo and declaration 2 receives 500 as
                            // @Importo2.
                            decimal mancante = dtDichiarazione.Rows[0].GetField<decimal>("Importo") - dtDichiarazione.Rows[0].GetField<decimal>("ImportoPlafond");
                            //caso 1 : plafond 1 incapiente, plafond2 capiente
                            //caso 2 : plafond1 solo incapiente
                            strCmd.Clear();
                            dataParam.Add(new DataParameter("@Importo", DataType.Decimal, mancante));
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                            strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);
                            strCmd.Clear();
                            strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            strCmd.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);


                            // No capacity check is made on declaration 2 before the remainder is
                            // added to it.
                            decimal differenza = totaleConfronto - mancante;
                            strCmd.Clear();
                            dataParam.Add(new DataParameter("@Importo2", DataType.Decimal, differenza));
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo2 ");
                            strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);
                            strCmd.Clear();

                            strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                            strCmd.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo2) ");
                            db.ExecuteCommand(strCmd.ToString(), dataParam);

                        }
                    }
                    else
                    {
                        //legge plafond 2
                        strCmd.Clear();
                        // When isFattura is false, the amount is taken out of ImportoPlafond,
                        // starting with declaration 2 and then declaration 1. Each reduction is
                        // recorded as a STDDichiarazioniIntentoPN row carrying the negative sign.
                        strCmd.Append("SELECT Importo, ImportoPlafond FROM STDDichiarazioniIntento ");
                        strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                        db.ExecuteRead(dtDichiarazione2, strCmd.ToString(), dataParam);
                        if (dtDichiarazione2.Rows.Count > 0)
                        {
                            // If declaration 2's used plafond covers the whole amount, only
                            // declaration 2 is reduced. Example: ImportoPlafond 500, total 300
                            // leaves 200 on declaration 2.
                            if (totaleConfronto <= dtDichiarazione2.Rows[0].GetField<decimal>("ImportoPlafond"))
                            {
                                strCmd.Clear();
                                dataParam.Add(new DataParameter("@Importo", DataType.Decimal, totaleConfronto));
                                strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                                strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);
                                strCmd.Clear();

                                strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                strCmd.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo) ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);
                            }
                            else
                            {
                                // If declaration 2's used plafond is smaller than the amount, it
                                // is brought down to zero and the rest is taken from declaration
                                // 1. Example: ImportoPlafond 200, total 300 takes 200 from
                                // declaration 2 and 100 from declaration 1.
                                decimal mancante = dtDichiarazione2.Rows[0].GetField<decimal>("ImportoPlafond");
                                //caso 1 : plafond 2 incapiente, plafond1 capiente
                                //caso 2 : plafond2 solo incapiente
                                strCmd.Clear();
                                dataParam.Add(new DataParameter("@Importo", DataType.Decimal, mancante));
                                strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                                strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);
                                strCmd.Clear();

                                strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                strCmd.Append("VALUES (@IdDichiarazione2, @IdPrimaNota, @Segno, @Importo) ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);


                                decimal differenza = totaleConfronto - mancante;
                                strCmd.Clear();
                                dataParam.Add(new DataParameter("@Importo2", DataType.Decimal, differenza));
                                strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo2 ");
                                strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);
                                strCmd.Clear();

                                strCmd.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                                strCmd.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo2) ");
                                db.ExecuteCommand(strCmd.ToString(), dataParam);
                            }
                        }
                    }
                }
                else
                {
                    // A reversal undoes what a registration wrote, using the amounts stored per
                    // document in STDDichiarazioniIntentoPN rather than totaleConfronto. When
                    // isFattura is true the stored amount is subtracted, and when it is false the
                    // amount is added back. Each declaration's row for this document is then
                    // deleted.
                    dtDichiarazione.Clear();
                    strCmd.Clear();
                    strCmd.Append("SELECT importo FROM STDDichiarazioniIntentoPN ");
                    strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteRead(dtDichiarazione, strCmd.ToString(), dataParam);
                    if (dtDichiarazione.Rows.Count > 0)
                    {
                        strCmd.Clear();
                        // Only the first matching STDDichiarazioniIntentoPN row is read for this
                        // declaration and document. The DELETE below, however, removes all
                        // matching rows.
                        dataParam.Add(new DataParameter("@Importo", DataType.Decimal, dtDichiarazione.Rows[0].GetField<decimal>("Importo")));
                        if (isFattura)
                        {
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                        }
                        else
                        {
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                        }
                        strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                        db.ExecuteCommand(strCmd.ToString(), dataParam);

                    }
                    // The delete runs whether or not a row was found, so declaration 1 ends with
                    // no rows for this document.
                    strCmd.Clear();
                    strCmd.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                    strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteCommand(strCmd.ToString(), dataParam);
                    dtDichiarazione.Clear();
                    strCmd.Clear();
                    // dtDichiarazione is cleared and reused for declaration 2, so its rows from
                    // the first read cannot be mistaken for declaration 2's.
                    strCmd.Append("SELECT importo FROM STDDichiarazioniIntentoPN ");
                    strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteRead(dtDichiarazione, strCmd.ToString(), dataParam);
                    if (dtDichiarazione.Rows.Count > 0)
                    {
                        strCmd.Clear();
                        dataParam.Add(new DataParameter("@Importo2", DataType.Decimal, dtDichiarazione.Rows[0].GetField<decimal>("Importo")));
                        if (isFattura)
                        {
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo2 ");
                        }
                        else
                        {
                            strCmd.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo2 ");
                        }
                        strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 ");
                        db.ExecuteCommand(strCmd.ToString(), dataParam);

                    }
                    // As with declaration 1, the rows for declaration 2 are deleted
                    // unconditionally, so a later registration starts from a clean set for this
                    // document.
                    strCmd.Clear();
                    strCmd.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                    strCmd.Append("WHERE IdDichiarazione = @IdDichiarazione2 AND IdPrimaNota = @IdPrimaNota ");
                    db.ExecuteCommand(strCmd.ToString(), dataParam);
                }
            }
        }
    }
}
