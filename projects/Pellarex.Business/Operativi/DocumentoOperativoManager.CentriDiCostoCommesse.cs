/*
 * Supplies the document card's helpers for analytic cost centres and job orders, customer and
 * supplier situation reports, linked CRM activities, bill-of-materials cards, currency fixing
 * updates and the visibility of columns and fields. When the analytic module is licensed, the
 * OnInit_ methods bind view names and browser-filter callbacks to the lookup fields. Those
 * callbacks read the current Entity to narrow each lookup, so a sub-centre or sub-job lookup is
 * limited to the parent code already chosen. The OnDataChanged_ handlers copy the chosen parent's
 * allocation type and default child code into Entity, keeping parent and child consistent. All
 * members share the partial class's Entity, mServerCommand and ClientCommand; the report, card and
 * modal openers build a parameter object from Entity and hand it to ClientCommand.
 */
namespace Pellarex.Operativi
{
    using Pellarex.Common;
    using Pellarex.CRM;
    using Pellarex.DistintaBase;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Scadenziario;
    using Pellarex.Scadenziari;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Starts from the saved report settings returned by GetEntity and overrides them for this
        /// document's counterparty: only open maturities, summary layout, both analysis types, and
        /// an effects summary covering effects both to be issued and already issued.
        /// </summary>
        private void ApriStampaSituazioneClienti()
        {
            SituazioneClientiEntity vEntity = mServerCommand.GetEntity<SituazioneClientiEntity>("RptSituazioneClienti");
            
            vEntity.IdAnagrafica = Entity.IdAnagrafica;
            vEntity.TipoAnalisi = TipoAnalisiSituazione.DueTipi;
            vEntity.TipologiaScadenze = Scadenziari.TipoScadenze.SoloAperte;
            vEntity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            vEntity.RiepilogoEffetti = true;
            vEntity.ConsideraEffetti = ConsideraEffetti.SiaDaEmettereCheEmessi;
            
            // These three document types select PrimeNoteEliminate; every other type selects
            // PrimeNoteAperte.
            if (Entity.TipoDocumento == TipologiaDocumento.RicevutaBancaria || Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || Entity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoriaSemplificata)
            {
                vEntity.TipoPrimeNote = TipoPrimaNota.PrimeNoteEliminate;
            }
            else
            {
                vEntity.TipoPrimeNote = TipoPrimaNota.PrimeNoteAperte;
            }
            
            // The open-instalment cutoff is one year past the end of the exercise returned by
            // GetEsercizio without a date, so an exercise ending on the last day of year N gives a
            // cutoff on the same day of year N+1.
            DateTime vDataRiferimento = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor).DataFine.AddYears(1);
            vEntity.RateAperteFinoAl = vDataRiferimento;
            
            // Without the accounting module, OrdinaContoAnagrafico keeps whatever value GetEntity
            // returned.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                vEntity.OrdinaContoAnagrafico = true;
            }
            
            ClientCommand.ShowReport("RptSituazioneClienti", vEntity);
        }
        
        /// <summary>
        /// Mirrors the customer report but sets no effects options, and it is the received-invoice
        /// and simplified purchase-invoice types that select PrimeNoteEliminate.
        /// </summary>
        private void ApriStampaSituazioneFornitori()
        {
            SituazioneFornitoriEntity vEntity = mServerCommand.GetEntity<SituazioneFornitoriEntity>("RptSituazioneFornitori");
            
            vEntity.IdAnagrafica = Entity.IdAnagrafica;
            vEntity.TipoAnalisi = TipoAnalisiSituazione.DueTipi;
            vEntity.TipologiaScadenze = Scadenziari.TipoScadenze.SoloAperte;
            vEntity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.FatturaDiAcquistoSemplificata)
            {
                vEntity.TipoPrimeNote = TipoPrimaNota.PrimeNoteEliminate;
            }
            else
            {
                vEntity.TipoPrimeNote = TipoPrimaNota.PrimeNoteAperte;
            }
            
            DateTime vDataRiferimento = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor).DataFine.AddYears(1);
            vEntity.RateAperteFinoAl = vDataRiferimento;
            
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                vEntity.OrdinaContoAnagrafico = true;
            }
            
            ClientCommand.ShowReport("RptSituazioneFornitori", vEntity);
        }
        
        /// <summary>
        /// Without the Analitica licence the cost-centre fields get no view name and no filter
        /// callback.
        /// </summary>
        private void OnInit_CentriDiCosto()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                CentroDiCosto.ViewName = "CentriCosto";
                SottocentroDiCosto.ViewName = "SottoCentriDiCosto";

                CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;
                SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;
            }
        }

        /// <summary>
        /// Being virtual, a derived manager can replace the cost-centre filtering; the base version
        /// delegates to the allocation-type filter at the end of this class.
        /// </summary>
        protected virtual void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraCdcPerTipoRipartizione(arg);
        }

        /// <summary>
        /// With a cost centre chosen, only rows of ANAMatriceCentriCosto whose CodCdc equals it are
        /// offered; with a blank centre no filter is added, although OnDataChanged_CentroDiCosto
        /// keeps the field read-only in that case.
        /// </summary>
        private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            if (String.IsNullOrWhiteSpace(Entity.CentroDiCosto) == false)
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
            }
        }

        /// <summary>
        /// Same licence gate and binding pattern as OnInit_CentriDiCosto, for jobs and sub-jobs.
        /// </summary>
        private void OnInit_Commesse()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Commessa.ViewName = "Commesse";
                Commessa.BrowserFilter = Commessa_BrowserFilter;
            
                Sottocommessa.ViewName = "SottoCommesse";
                Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
            }
        }

        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraCommessaPerTipoRipartizione(arg);
        }

        /// <summary>
        /// Limits sub-jobs to ANAMatriceCommesse rows whose CodCommessa equals the chosen job; a
        /// blank job leaves the lookup unfiltered.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (String.IsNullOrWhiteSpace(Entity.Commessa) == false)
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// For a valid job, copies its allocation type and replaces the sub-job with the job's
        /// default, or with an empty string when there is none, so a sub-job belonging to the
        /// previously chosen job is not kept. An invalid job leaves both unchanged. The argument is
        /// dereferenced, so it must not be null.
        /// </summary>
        protected virtual void OnDataChanged_Commessa(Pellarex.Analitica.Commessa commessa)
        {    
            if (commessa.IsValid == true)
            {
                Entity.Impostazioni.TipoRipartoCommessa = commessa.TipoRiparto;
                
                if (String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault) == false)
                {
                     Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                     Entity.Sottocommessa = String.Empty;
                }
            }
            
            // Runs whether or not the job is valid, and only for customer counterparties; other
            // counterparty types keep their current business line.
            if (Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
            {
                Entity.LineaBusinessDaCommessa = commessa.UnitaBusinessDaCliente;
            }
        }
        
        /// <summary>
        /// The sub-centre field is read-only exactly while no cost centre is set, and a blank
        /// centre also clears the sub-centre.
        /// </summary>
        private void OnDataChanged_CentroDiCosto()
        {
            SottocentroDiCosto.IsReadOnly = (String.IsNullOrWhiteSpace(Entity.CentroDiCosto) == true);
            
            if (String.IsNullOrWhiteSpace(Entity.CentroDiCosto) == false)
            {
                Pellarex.Analitica.CentroDiCosto vCdc = Pellarex.Analitica.AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);
                
                // When the lookup returns an invalid centre, TipoRipartoCDC and the sub-centre are
                // left as they were.
                if (vCdc.IsValid == true)
                {
                    Entity.Impostazioni.TipoRipartoCDC = vCdc.TipoRiparto;
                    
                    if (String.IsNullOrWhiteSpace(vCdc.SottoCentroDefault) == false)
                    {
                         Entity.SottocentroDiCosto = vCdc.SottoCentroDefault;
                    }
                    else
                    {
                        Entity.SottocentroDiCosto = String.Empty;
                    }
                }
            }
            else
            {
                Entity.SottocentroDiCosto = String.Empty;
            }
        }

        /// <summary>
        /// A quote (Preventivo) is always treated as a Lead; any other document casts
        /// TipologiaAnagrafica to the CRM enum, which relies on the two enums sharing numeric
        /// values. The last flag is true only for an already saved document with
        /// GestioneAttivitaOperatore enabled.
        /// </summary>
        private void VisualizzaAttivita()
        {
            AttivitaCollegateParamEntity vEntityToPass = new AttivitaCollegateParamEntity((Entity.TipoDocumento == TipologiaDocumento.Preventivo ? TipoAnagraficaClienteFornitoreLeads.Lead : (TipoAnagraficaClienteFornitoreLeads)Entity.TipologiaAnagrafica), Entity.IdAnagrafica, Entity.TipoDocumento, Entity.IdDocumento, (Entity.EntityState != CardEntityState.Added && Entity.Impostazioni.GestioneAttivitaOperatore));
            ClientCommand.ShowModal("AttivitaCollegate", null, null, vEntityToPass);
        }
        
        /// <summary>
        /// Opens the event card prefilled from the document: counterparty, document reference,
        /// subject, address, default label and agent.
        /// </summary>
        private void InserisciAttivita()
        {
            ParametriAperturaAttivita vOpenParams = new ParametriAperturaAttivita();
            vOpenParams.IdAnagrafica = Entity.IdAnagrafica;
            vOpenParams.TipoAnagrafica = (Entity.TipoDocumento == TipologiaDocumento.Preventivo ? TipoAnagraficaClienteFornitoreLeads.Lead : (TipoAnagraficaClienteFornitoreLeads)Entity.TipologiaAnagrafica);
            vOpenParams.TipoDocumento = Entity.TipoDocumento;
            vOpenParams.IdDocumento = Entity.IdDocumento;
            // The subject joins the document type description, " N.", the number, " del " and the
            // short date, so document number 15 reads "<description> N.15 del <short date>".
            vOpenParams.Subject = UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true) + " N." + Entity.NumeroDocumento + " del " + Entity.DataDocumento.ToShortDateString();
            vOpenParams.Location = LeggiIndirizzoAnagrafica();
            vOpenParams.Etichetta = Entity.Impostazioni.EtichettaDefaultAttivitaDocumento;
            // LabelID comes from looking up the default label just assigned, so Etichetta must be
            // set first.
            vOpenParams.LabelID = CRM.AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, vOpenParams.Etichetta).LabelID;
            
            // Active-cycle documents are cast to DocumentoVenditaEntity to read the agent; the
            // cast throws InvalidCastException if such a document is of another type. Every other
            // family gets agent 0.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                Pellarex.Vendite.DocumentoVenditaEntity vEntity = (Pellarex.Vendite.DocumentoVenditaEntity)(object)Entity;
                vOpenParams.IdAgente = vEntity.Agente;
            }
            else
            {
                vOpenParams.IdAgente = 0;
            }
            
            ClientCommand.ShowCard("GestioneEventi", null, vOpenParams);
        }
        /// <summary>
        /// Leads are read from the leads registry and every other type from the common registry;
        /// address and city are joined by a single space.
        /// </summary>
        private string LeggiIndirizzoAnagrafica()
        {
            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
            {
                AnagraficaLeads vLeads = AlbeTorCommon.GetAnagraficaLeads(mServerCommand.AlbeTor, Entity.IdAnagrafica);
                return vLeads.Indirizzo + " " + vLeads.Citta;
            }
            else
            {
                Pellarex.Common.Anagrafica vAnag = AlbeTorCommon.GetAnagrafica(mServerCommand.AlbeTor, Entity.IdAnagrafica);
                return vAnag.Indirizzo + " " + vAnag.Citta;
            }
        }
        
        /// <summary>
        /// The entity implodes the row first; kit and configurable BOM rows are then flagged as
        /// stock rows, and totals are recalculated last so they reflect both changes.
        /// </summary>
        private void ImplodiDistintaBase(RigaDocumentoOperativo riga)
        {
            Entity.ImplodiDistintaBase(riga.IdRiga);
            
            if (riga.TipoDistinta == TipoDistintaBase.DistintaBaseKit || riga.TipoDistinta == TipoDistintaBase.Configurabile)
            {
                riga.IsRigaDiMagazzino = true;
            }
            
            CalcolaTotali(false);
        }
        
        /// <summary>
        /// Maps each BOM type to its card by BOM id; a type not listed opens nothing.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, int idDistinta)
        {
            switch (tipoDistinta) 
            {
                case TipoDistintaBase.DistintaBase:
                    ClientCommand.ShowCard("GestioneDistintaBase", idDistinta);
                    break;
                case TipoDistintaBase.DistintaBaseKit:
                    ClientCommand.ShowCard("GestioneDistintaBaseKit", idDistinta);
                    break;
                case TipoDistintaBase.Configurabile:
                    ClientCommand.ShowCard("GestioneDistintaBaseBundle", idDistinta);
                    break;
                case TipoDistintaBase.DistintaBaseNeutra:
                    ClientCommand.ShowCard("GestioneDistintaBaseNeutra", idDistinta);
                    break;
            }
        }
        
        /// <summary>
        /// Only a standard BOM is looked up by article and semi-finished revision; kit and
        /// configurable BOMs are looked up by article alone. When a lookup is not valid, no card
        /// opens.
        /// </summary>
        protected virtual void ApriDistintaBase(TipoDistintaBase tipoDistinta, string articolo, int idRevisioneSemilavorato)
        {
            switch (tipoDistinta)
            {
                case TipoDistintaBase.DistintaBase:
                    DistintaBaseInfo vInfoDistintaBase = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo, idRevisioneSemilavorato);
                    if (vInfoDistintaBase.IsValid == true)
                    {
                        ClientCommand.ShowCard("GestioneDistintaBase", vInfoDistintaBase.IdDistinta);
                    }
                    break;
                case TipoDistintaBase.DistintaBaseKit:
                    DistintaBaseInfo vInfoDistintaBaseKit = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);
                    if (vInfoDistintaBaseKit.IsValid == true)
                    {
                        ClientCommand.ShowCard("GestioneDistintaBaseKit", vInfoDistintaBaseKit.IdDistinta);
                    }
                    break;
                case TipoDistintaBase.Configurabile:
                    DistintaBaseInfo vInfoDistintaBaseConfigurabile = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, articolo);
                    if (vInfoDistintaBaseConfigurabile.IsValid == true)
                    {
                        ClientCommand.ShowCard("GestioneDistintaBaseBundle", vInfoDistintaBaseConfigurabile.IdDistinta);
                    }
                    break;
                case TipoDistintaBase.DistintaBaseNeutra:
                    ParametriAzienda vParamAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(mServerCommand.AlbeTor);
                    // The neutral base code is the article up to the first company separator: with
                    // separator "-", article "ABC-RED" gives "ABC", while an article without the
                    // separator is used whole.
                    int vPosSeparatore = articolo.IndexOf(vParamAzienda.GenerazioneArticoliSeparatore1);
                    string vCodBaseNeutra = vPosSeparatore >= 0 ? articolo.Substring(0, vPosSeparatore) : articolo;
                    DistintaBaseInfo vInfoDistintaBaseNeutra = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, vCodBaseNeutra);
                    if (vInfoDistintaBaseNeutra.IsValid == true)
                    {
                        ClientCommand.ShowCard("GestioneDistintaBaseNeutra", vInfoDistintaBaseNeutra.IdDistinta);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Returns false, after showing an error, when the document has at least one asset row and
        /// depreciation is already recorded for the exercise containing the registration date;
        /// otherwise, including when there are no asset rows, returns true.
        /// </summary>
        private Boolean ControllaDataAcquisizioneCespite(DataChangedEventArgs e)
        {
            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count(a => a.TipoRiga == TipoRigaDocumento.Cespite) > 0)
            {
                if (AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione).AmmortamentoEffettuato == true)
                {
                    MessageList vMessages = new MessageList();
                    vMessages.Add(new MessageItem("Quote ammortamento dell'esercizio rilevate già in maniera definitiva. Impossibile modificare la data di acquisizione del cespite.", -1));
                    ClientCommand.ShowUserMessage(new TextItem("Errore", -1), vMessages);
                    return false;
                }
            }
            
            return true;
        }
        
        /// <summary>
        /// The three maturity options are editable only when maturities are generated, and become
        /// read-only otherwise.
        /// </summary>
        private void ImpostaVisibilitaCampiScadenze()
        {
            if (Entity.GeneraScadenze == true)
            {
                OpzioniScadenze.ReadonlyValues.Remove("ScadenzeInFattura");
                OpzioniScadenze.ReadonlyValues.Remove("ScadenzeModificate");
                OpzioniScadenze.ReadonlyValues.Remove("ScadenzeManuali");
            }
            else
            {
                OpzioniScadenze.ReadonlyValues.Add("ScadenzeInFattura");
                OpzioniScadenze.ReadonlyValues.Add("ScadenzeModificate");
                OpzioniScadenze.ReadonlyValues.Add("ScadenzeManuali");
            }
        }
        
        /// <summary>
        /// Refuses to touch the exchange rate once any opening maturity has linked closures, since
        /// the closed amounts were settled at the stored rate.
        /// </summary>
        private void AggiornaFixing()
        {
            if (UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura) == true)
            {
                ClientCommand.ShowUserMessage(new TextItem("Il documento ha delle scadenze chiuse. Non è possibile aggiornare il fixing", -1));
                return;
            }
            
            // Uses the document date when the settings ask for it and that date is not null;
            // otherwise it uses the registration date.
            DateTime vDataDocumentoFixing = (Entity.Impostazioni.DataCambioDaDataDocumento && DBHelper.IsNullDate(Entity.DataDocumento) == false) ? Entity.DataDocumento : Entity.DataRegistrazione;
            Pellarex.Common.Cambio vCambio = Pellarex.Common.AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, vDataDocumentoFixing);
            if (vCambio.Fixing != Entity.CambioDocumentoEDI.Fixing)
            {
                // When DateCompetenzaAutomatiche is true the new rate is applied without asking;
                // otherwise the user must confirm. SetCambio runs before RicalcolaRighe so the
                // lines are recalculated at the new rate.
                if (Entity.Impostazioni.DateCompetenzaAutomatiche == false)
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("Il cambio del documento è diverso dal cambio memorizzato nei cambi giornalieri.\nSi desidera modificare il valore ed effetture il ricalcolo dei controvalori?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        Entity.SetCambio(vCambio, true);
                        Entity.RicalcolaRighe();
                    }
                }
                else
                {
                    Entity.SetCambio(vCambio, true);
                    Entity.RicalcolaRighe();
                }
            }
        }
        
        /// <summary>
        /// Hides all four discount columns, then shows the first NumeroSconti of them: with
        /// NumeroSconti 2, Sconto1 and Sconto2 are shown and Sconto3 and Sconto4 stay hidden.
        /// </summary>
        private void ImpostaVisibilitaColonneDocumento()
        {
            for (int i = 1; i <= 4; i++)
            {
                RigheDocumento.HiddenColumns.Add("Sconto" + i);
            }
            
            for (int i = 1; i <= Entity.Impostazioni.NumeroSconti; i++)
            {
                RigheDocumento.HiddenColumns.Remove("Sconto" + i);
            }
        
            // The conversion factor and base quantity columns are hidden unless variable
            // conversion factors are enabled; this method never unhides them.
            if (Entity.Impostazioni.AbilitaFattoreConversioneVariabile == false)
            {
                RigheDocumento.HiddenColumns.Add("FattoreConversione");
                RigheDocumento.HiddenColumns.Add("QuantitaBase");
            }
        }
        
        /// <summary>
        /// Weights and packages are computed from the row's article, quantity and unit of measure,
        /// so the row must hold current values of all three before the call.
        /// </summary>
        private void ImpostaPesiColliArticolo(RigaDocumentoOperativo riga)
        {
            ProdottiPesiColliResult vResult = AlbeTorCommon.GetProdottiPesiColliResult(mServerCommand.AlbeTor, riga.Articolo, riga.Quantita, riga.UnitaMisura);
            Entity.SetPesoColliArticolo(riga, vResult, true);
        }
        
        /// <summary>
        /// Packages, weights and volume columns are hidden together whenever the document
        /// properties turn that display off.
        /// </summary>
        private void ImpostaVisibilitaColonneDaProprieta()
        {
            if (Entity.ProprietaEDI.MostraPesiColliCubaggio == false)
            {
                RigheDocumento.HiddenColumns.Add("NumeroColli");
                RigheDocumento.HiddenColumns.Add("PesoNetto");
                RigheDocumento.HiddenColumns.Add("PesoLordo");
                RigheDocumento.HiddenColumns.Add("Cubaggio");
            }
        }
        /// <summary>
        /// New documents, and documents with validity dates disabled, get no filter; among the
        /// types, only customer, lead and supplier lookups are filtered, each on its own registry
        /// table.
        /// </summary>
        private void FiltraDataValiditaAnagrafica(BrowserFilterArg arg)
        {
            if (this.Entity != null && Entity.EntityState != CardEntityState.Added && Entity.Impostazioni.AbilitaGestioneDateValidita == true)
            {
                switch (Entity.TipologiaAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        // ForceWherePattern joins the two parameters below by name with OR, so the
                        // lookup keeps counterparties whose FineValidita passes the Operator.GreatEqual
                        // comparison with the registration date, plus those with no FineValidita
                        // at all.
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
                        break;
                    // Same pattern as the customer case, applied to the CRM leads table.
                    case TipoAnagrafica.Lead:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "CRMAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "CRMAnagraficaClienti", DataType.Date, Operator.Equal, null));
                        break;
                    case TipoAnagrafica.Fornitore:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
                        break;
                }
            }
        }
        /// <summary>
        /// With an allocation type on the analytic causal, only cost centres matching it or marked
        /// Entrambi are offered: a Costo causal allows Costi or Entrambi, and any other non-Nessuno
        /// type allows Ricavi or Entrambi. With Nessuno, every centre is listed.
        /// </summary>
        private void FiltraCdcPerTipoRipartizione(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Decimal, Operator.Equal, (Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi)));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Decimal, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }
    }
}
