/*
 * Holds the behaviour shared by the stamped-register print managers, with each subclass loading
 * its own register data through ImpostaRegistriBollati. On load and whenever Periodo or Anno
 * changes, that hook runs first. Then DecidiAbilitazioneStampaDefinitiva and
 * SettaNumeroPaginaIniziale read RegistriBollatiEDI to decide whether a definitive print is
 * allowed and which page numbering starts from. The processing type gates the header option, and
 * the header option in turn gates page numbering, so a non-definitive print always ends up with no
 * header and page 0. For the properties it handles, the change handler skips base.OnDataChanged.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.Contabilita;
using System.Linq;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public abstract class RegistriBollatiBaseManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used by subclasses to fetch register data; it is null before
        /// OnInit runs.
        /// </summary>
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Subclasses must load the register data for the current year and period onto the entity
        /// here.
        /// </summary>
        public abstract void ImpostaRegistriBollati();

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            // The header and numbering controls start locked and are unlocked only by a definitive
            // processing type and an enabled header.
            IntestaBollato.IsReadOnly = true;
            NumerazionePagina.IsReadOnly = true;

            Mese.HiddenValues.Add(0);
        }

        public RegistriBollatiEntity Entity => mEntity as RegistriBollatiEntity;

        public ControlDescriptor IntestaBollato { get; protected set; }
        public ControlDescriptor NumerazionePagina { get; protected set; }
        public RadiolistControlDescriptor Elaborazione { get; protected set; }
        public ControlDescriptor Righe { get; protected set; }
        public ComboControlDescriptor Mese { get; protected set; }
        public ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            if (Entity.ErroreTemplate)
            {
                MessageList lMessage = new MessageList();
                lMessage.Add(new MessageItem("Il valore dell'anno presente nel Template non era valido, è stato sostituito con l'anno corrente", -1));

                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lMessage);
            }

            // RegistriBollatiEDI is read only when the array has entries; otherwise the load keeps
            // the default control states.
            if (Entity.RegistriBollatiEDIArray.Count > 0)
            {
                DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
            }

            NumerazionePagina.IsReadOnly = !Entity.IntestaBollato;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only the default branch calls base.OnDataChanged, so the base handler never sees
            // changes to Periodo, Anno, TipoElaborazione or IntestaBollato.
            switch (e.Property)
            {
                case nameof(Entity.Periodo):
                    // Period 0 is the hidden placeholder and triggers no reload.
                    if (Entity.Periodo != 0)
                    {
                        ImpostaRegistriBollati();
                        DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                        SettaNumeroPaginaIniziale();
                    }
                    break;
                case nameof(Entity.Anno):
                    // OldValue is cast to short. Data is reloaded only when the year actually
                    // differs.
                    if (Entity.Anno != (short)e.OldValue)
                    {
                        ImpostaRegistriBollati();
                        DecidiAbilitazioneStampaDefinitiva(Entity.RegistriBollatiEDI.AbilitaStampaDefinitiva);
                        SettaNumeroPaginaIniziale();
                    }
                    break;
                case nameof(Entity.TipoElaborazione):
                    ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
                    break;
                case nameof(Entity.IntestaBollato):
                    {
                        if (Entity.IntestaBollato)
                        {
                            NumerazionePagina.IsReadOnly = false;
                            if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                            {
                                // The Giornale continues from the pages printed in the previous
                                // period, for example 120 gives a first page of 121.
                                Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineGiornalePeriodoPrec + 1;
                            }
                            else if (Entity.TipoRegistroDaStampare != TipoRegistro.LibroInventari)
                            {
                                SettaMaxNumeroPagina();
                            }
                        }
                        else
                        {
                            NumerazionePagina.IsReadOnly = true;
                            Entity.NumeroPaginaIniziale = 0;
                            // Leaving here skips the period validity check, which runs only when
                            // the header is turned on.
                            break;
                        }

                        MessageList lMessage = Entity.ControllaValiditaPeriodo();

                        if (!lMessage.IsEmpty)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione!", -1), lMessage);
                        }
                    }
                    break;
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        private void SettaNumeroPaginaIniziale()
        {
            // Without a header the first page is left as it is. Register types other than these
            // four are not renumbered here.
            if (Entity.IntestaBollato)
            {
                if (Entity.TipoRegistroDaStampare == TipoRegistro.Giornale)
                {
                    Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineGiornalePeriodoPrec + 1;
                }

                if (Entity.TipoRegistroDaStampare == TipoRegistro.Corrispettivi || Entity.TipoRegistroDaStampare == TipoRegistro.IVA || Entity.TipoRegistroDaStampare == TipoRegistro.Fatturato)
                {
                    SettaMaxNumeroPagina();
                }
            }
        }

        private void SettaMaxNumeroPagina()
        {
            if (Entity.StampaTuttiSezionali)
            {
                // When all sections are printed, numbering follows the section with the most
                // pages, for example 40 and 55 give a first page of 56.
                Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDIArray.Max(a => a.PagineRegIVAPeriodoPrec) + 1;
            }
            else
            {
                Entity.NumeroPaginaIniziale = Entity.RegistriBollatiEDI.PagineRegIVAPeriodoPrec + 1;
            }
        }

        private void ModificaTipoElaborazione(Boolean definitiva)
        {
            if (definitiva)
            {
                IntestaBollato.IsReadOnly = false;
            }
            else
            {
                // A non-definitive print clears and locks both the header and the numbering, so
                // page numbers stay 0.
                IntestaBollato.IsReadOnly = true;
                Entity.IntestaBollato = false;
                NumerazionePagina.IsReadOnly = true;
                Entity.NumeroPaginaIniziale = 0;
            }
        }

        protected void DecidiAbilitazioneStampaDefinitiva(Boolean periodoDefinitivo)
        {
            // Clearing first makes every processing type selectable before the checks below lock
            // any of them again.
            Elaborazione.ReadonlyValues.Clear();
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva);

            if (periodoDefinitivo)
            {
                Elaborazione.ReadonlyValues.Remove((int)TipoElaborazioneBollati.Definitiva);

                // Re-applies the control locks for the processing type the entity already has.
                ModificaTipoElaborazione(Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva);
            }
            else
            {
                // preimposto la stampa in prova
                Entity.TipoElaborazione = TipoElaborazioneBollati.Simulazione;
                // Definitive stays visible but cannot be chosen, and conservation is turned off
                // and locked together with it.
                Elaborazione.ReadonlyValues.Add((int)TipoElaborazioneBollati.Definitiva);
                ModificaTipoElaborazione(false);

                Entity.AbilitaConservazioneSostitutiva = false;
                ConservazioneSostitutiva.IsReadOnly = true;
            }
        }
    }
}
