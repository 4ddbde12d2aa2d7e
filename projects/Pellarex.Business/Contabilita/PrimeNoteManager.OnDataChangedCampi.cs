/*
 * Handlers that react to edits on a journal entry's header fields and on its accounting rows,
 * keeping dependent values in step: the fiscal year, numbering, exchange rates, analytic
 * cost-centre and job movements, and row amounts. Each header handler reads the current `Entity`,
 * fetches master data through the `AlbeTor*` lookups with `cz.AlbeTor`, and reports to the user
 * through `ClientCommand`. When the user refuses a change, the handler puts back `e.OldValue`. Row
 * edits enter through `OnDataSlaveChanged` and are routed by property name. After the routing,
 * four follow-up handlers run and share one message list, which is shown once at the end.
 */
#region

using System;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

#endregion

namespace Pellarex.Contabilita;

public partial class PrimeNoteManager : UIManagerBase
{
    /// <summary>
    /// Runs when the registration date changes. `e.OldValue` must hold a boxed `DateTime`, because
    /// it is cast directly both in the document-date check and in the year comparison below.
    /// </summary>
    private void OnDataChanged_DataRegistrazione(DataChangedEventArgs e)
    {
        // Both flags are cleared on every registration-date change, before any other step.
        mAggiornaDataRegistrazione = false;
        mNonChiedereAggiornamentoDataRegistrazione = false;
        // A null date is replaced by the date part of the application date, so the comparisons and
        // lookups below always work on a real date.
        if (DBHelper.IsNullDate(Entity.DataRegistrazione))
        {
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione.Date;
        }

        // When the old registration date equalled the document date, the two were moving together,
        // so the document date follows the new value; sales-register entries are excluded. For
        // example, if both dates were the 10th and the user sets the 12th, the document date
        // becomes the 12th and `AggiornaDataDocumento` receives the 10th.
        if ((DateTime)e.OldValue == Entity.DataDocumento && Entity.TipoRegistroIva != TipoRegistro.Vendite)
        {
            var dataDoc = Entity.DataDocumento;
            Entity.DataDocumento = Entity.DataRegistrazione;
            AggiornaDataDocumento(dataDoc);
        }

        // Captures the fiscal-year code before `ImpostaEsercizioRegistrazione` runs, so the code
        // can be compared with the value that call produces. It stays 0 when there is no valid
        // year.
        short idEsercizio = 0;
        if (Entity.EsercizioRegistrazioneEDI != null && Entity.EsercizioRegistrazioneEDI.IsValid)
        {
            idEsercizio = Entity.EsercizioRegistrazioneEDI.CodiceEsercizio;
        }

        ImpostaEsercizioRegistrazione();

        // For `NotaAppunto` documents and `DefaultContDoc` entries, numbering is refreshed only
        // when the fiscal-year code actually changed. For every other entry it is refreshed when
        // the calendar year of the date changed, for example when moving from the last day of one
        // year to the first of the next.
        if (Entity.TipoDocumento == TipologiaDocumento.NotaAppunto ||
            Entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.DefaultContDoc)
        {
            if (Entity.EsercizioRegistrazioneEDI.CodiceEsercizio != idEsercizio)
            {
                RefreshNumerazioni();
            }
        }
        else if (((DateTime)e.OldValue).Year != Entity.DataRegistrazione.Year)
        {
            RefreshNumerazioni();
        }

        // Exchange rates are refetched only when the entry is in a foreign currency, or carries
        // currencies on its rows, and the company parameter read here is false.
        var b = AlbeTorCommon.GetParametriAziendaContabili(cz.AlbeTor).DataCambioDaDataDocumento;
        if (
            Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current)
            || Entity.Impostazioni.DivisaSuRighe
        )
        {
            if (b == false)
            {
                AggiornaFixing();
            }
        }

        // The fiscal year is set again from the final registration date, after the numbering and
        // fixing steps. The date is then copied into the `DatiFiscalitaAgevolata` data when that
        // object exists.
        Entity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(cz.AlbeTor, Entity.DataRegistrazione));
        if (Entity.DatiFiscalitaAgevolata != null)
        {
            Entity.DatiFiscalitaAgevolata.DataRegistrazione = Entity.DataRegistrazione;
        }
    }

    /// <summary>
    /// `ImpostaInfoCausale` runs before validation. A non-blank code with no messages locks the
    /// field. Any other outcome, including a blank code, shows the messages and leaves the code
    /// empty.
    /// </summary>
    private void OnDataChanged_CausaleContabile()
    {
        ImpostaInfoCausale(Entity.CausaleContabile);
        var messages = CheckCausale(Entity.CausaleContabile);
        if (!string.IsNullOrWhiteSpace(Entity.CausaleContabile) && messages.IsEmpty)
        {
            CodCausale.IsReadOnly = true;
        }
        else
        {
            ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
            Entity.CausaleContabile = string.Empty;
        }

        // Hidden accounting columns are recomputed on both outcomes.
        SetColonneContabiliNascoste();
    }

    /// <summary>
    /// A currency change is refused outright when manual due dates exist. Otherwise
    /// `AllowChangeDivisa`, given the old code, decides between applying the new currency and
    /// reverting to the old one.
    /// </summary>
    private void OnDataChanged_Divisa(DataChangedEventArgs e)
    {
        if (Entity.ScadenzeManuali)
        {
            ClientCommand.ShowUserMessage(
                new TextItem(
                    "Attenzione! Non è possibile cambiare la divisa in presenza di scadenze manuali. E' stato lasciato il vecchio valore"
                )
            );
            Entity.Divisa = (string)e.OldValue;
        }
        else if (AllowChangeDivisa((string)e.OldValue))
        {
            ImpostaInfoDivisa();
        }
        else
        {
            Entity.Divisa = (string)e.OldValue;
        }

        // Header currency and fixing visibility are refreshed on every path, including a revert.
        VisibilitaDivisaFixingTesta();
    }

    /// <summary>
    /// The exchange object receives the new fixing first. The row rates are then recalculated
    /// inside `RunWithoutNotification`, and the due-date rates are recalculated last.
    /// </summary>
    protected virtual void OnDataChanged_Fixing()
    {
        Entity.CambioEDI.SetFixing(Entity.Fixing);
        RunWithoutNotification(() => Entity.CalcolaCambiRigheDaCambioFixing());
        CalcolaCambiScadenze();
    }

    /// <summary>
    /// When a job movement is generated and an existing non-manual one would have to be deleted,
    /// the user confirms. Yes deletes the movement; No restores the previous job code.
    /// </summary>
    protected virtual void OnDataChanged_Commessa(DataChangedEventArgs e)
    {
        if (Entity.GeneraMovimentoCommessa)
        {
            if (CheckAnaliticaCOMDaCancellare() && !Entity.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                if (ClientCommand.ShowUserMessage(new TextItem(
                        "Cambiando la commessa, il precedente movimento verrà cancellato. Si desidera continuare?"),
                        UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    EliminaMovimentoAnaliticoCommessa();
                }
                else
                {
                    Entity.Commessa = (string)e.OldValue;
                }
            }
        }

        // The sub-job field stays read-only while no job is set.
        Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

        if (!string.IsNullOrWhiteSpace(Entity.Commessa))
        {
            // For a valid job, the sub-job is set to the job's default sub-job, or cleared when
            // there is none, and the job's allocation type is copied into the settings.
            var commessa = AlbeTorAnalitica.GetCommessa(cz.AlbeTor, Entity.Commessa);
            if (commessa.IsValid)
            {
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }

                Entity.Impostazioni.TipoRipartoCommessa = commessa.TipoRiparto;
            }

            // For sales-register entries, the business line is set from the job even when the
            // lookup did not return a valid job.
            if (Entity.TipoRegistro == TipoRegistro.Vendite)
            {
                Entity.SetLineaBusiness(commessa.UnitaBusinessDaCliente);
            }
        }
        else
        {
            Entity.Sottocommessa = string.Empty;
        }
    }

    /// <summary>
    /// The whole handler does nothing unless the job-analytics module is enabled in the licence.
    /// </summary>
    private void OnDataChanged_CodCausaleCommessa(DataChangedEventArgs e)
    {
        if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
        {
            // A warning only, with no revert. It appears when a code is set, at least one analytic
            // movement kind has not been generated, the entry is linked to a document, and that
            // document is not a `Prestazione`.
            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa)
                && (!Entity.MovimentiComGenerati || !Entity.MovimentiCDCGenerati)
                && Entity.IdDocumentoCollegato != 0
                && Entity.TipoDocumentoCollegato != TipologiaDocumento.Prestazione)
            {
                var messages = new MessageList();
                messages.Add(new MessageItem(
                    "Si sta modificando l'analitica da una prima nota generata da un documento. I movimenti analitici potrebbero non essere congruenti",
                    -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messages);
            }

            // The analytic reason is looked up even when the code is blank; the blank case is
            // handled just below.
            var causale =
                AlbeTorAnalitica.GetCausaleMovimentoAnalitico(cz.AlbeTor, Entity.CodCausaleCommessa);
            if (string.IsNullOrEmpty(Entity.CodCausaleCommessa))
            {
                // A blank code stores the allocation type as `-1` cast to the enum.
                Entity.TipoRipartoCausaleAnalitica = (TipoRipartoAnalitico)(-1);
            }
            else if (Entity.TipoRipartoCausaleAnalitica != causale.TipoRipartizione)
            {
                Entity.TipoRipartoCausaleAnalitica = causale.TipoRipartizione;
                foreach (var riga in Entity.GetRigheContabili())
                {
                    if (Entity.GetMovimentoAnaliticoCdc() != null)
                    {
                        Entity.DeleteRigheMovimentoAnaliticoCdcDettagli(riga, null);
                    }

                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        Entity.DeleteRigheMovimentoAnaliticoCom(riga, null);
                    }
                }
            }

            // Job and sub-job defaults from the company analytics parameters are applied only on
            // the first assignment, when the old code was empty and the new one is not, and only
            // if the reason generates job movements. `SetCausaleAnalitica` is called on both
            // branches.
            if (string.IsNullOrEmpty((string)e.OldValue) && !string.IsNullOrEmpty(Entity.CodCausaleCommessa))
            {
                if (causale.GeneraMovimentoCommessa)
                {
                    var parametri = AlbeTorCommon.GetParametriAziendaAnalitica(cz.AlbeTor);

                    Entity.Commessa = parametri.CodCommessaDefault;
                    Entity.Sottocommessa = parametri.CodSottoCommessaDefault;
                    Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
                }

                Entity.SetCausaleAnalitica(causale);
            }
            else
            {
                Entity.SetCausaleAnalitica(causale);
            }

            // Each row's analytic info is refreshed from its chart-of-accounts entry, using the
            // generation flags as they stand after `SetCausaleAnalitica`.
            foreach (var riga in Entity.GetRigheContabili())
            {
                riga.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(cz.AlbeTor, riga.CodiceConto),
                    Entity.GeneraMovimentoCommessa, Entity.GeneraMovimentoCentroDiCosto);
            }

            #region Management Analitica CDC

            if (Entity.GeneraMovimentoCentroDiCosto)
            {
                // When the new reason is invalid or does not generate cost-centre movements, the
                // cost-centre movement of each row that has linked cost-centre lines is deleted.
                if (!causale.IsValid || !causale.GeneraMovimentoCentroDiCosto)
                {
                    if (Entity.GetMovimentiAnaliticiCDC() != null)
                    {
                        foreach (var riga in Entity.GetRigheContabili())
                        {
                            if (riga.HasRigheCdcCollegate(Entity.GetMovimentiAnaliticiCDC()))
                            {
                                Entity.DeleteMovimentoAnaliticoCDC(riga.IdRiga, null);
                            }
                        }
                    }
                }

                // An existing cost-centre movement takes the reason's code and allocation type on
                // its header, and the reason code on every line. This happens only for a valid
                // reason.
                if (Entity.GetMovimentoAnaliticoCdc() != null && causale.IsValid)
                {
                    Entity.GetMovimentoAnaliticoCdc().Testa.CausaleAnalitica = causale.CodCausale;
                    Entity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione = causale.TipoRipartizione;
                    foreach (var riga in Entity.GetMovimentoAnaliticoCdc().Righe)
                    {
                        riga.CausaleAnalitica = causale.CodCausale;
                    }
                }
            }
            else
            {
                // Without cost-centre generation, the header cost-centre fields and the details
                // flag are cleared.
                Entity.CentroDiCosto = string.Empty;
                Entity.SottocentroDiCosto = string.Empty;
                Entity.DettagliCdc = false;
            }

            #endregion

            #region Management AnaliticaCOM

            if (Entity.GeneraMovimentoCommessa)
            {
                // Same propagation as the cost-centre block, applied to an existing job movement.
                if (Entity.GetMovimentoAnaliticoCom() != null && causale.IsValid)
                {
                    Entity.GetMovimentoAnaliticoCom().Testa.CodCausale = causale.CodCausale;
                    Entity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione = causale.TipoRipartizione;
                    foreach (var riga in Entity.GetMovimentoAnaliticoCom().Righe)
                    {
                        riga.CausaleAnalitica = causale.CodCausale;
                    }
                }
            }
            else
            {
                // Without job generation, job and sub-job are cleared.
                Entity.Commessa = string.Empty;
                Entity.Sottocommessa = string.Empty;
            }

            // Enablement and hidden analytic columns are recomputed last, once all flags and
            // fields above are final.
            ImpostaAbilitazioneAnalitica();
            SetColonneAnaliticheNascoste();

            #endregion
        }
    }

    /// <summary>
    /// Mirrors the job handler, but the delete confirmation is asked only when cost-centre details
    /// are enabled and the existing detail movement is not manual. No restores the old cost centre.
    /// </summary>
    private void OnDataChanged_CentroDiCosto(DataChangedEventArgs e)
    {
        if (Entity.GeneraMovimentoCentroDiCosto)
        {
            if (Entity.DettagliCdc && CheckAnaliticaCDCDettagliDaCancellare() && !Entity.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                if (ClientCommand.ShowUserMessage(new TextItem(
                        "Cambiando il centro di costo, il precedente movimento verrà cancellato. Si desidera continuare?"),
                        UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    EliminaMovimentoAnaliticoCdcDettagli();
                }
                else
                {
                    Entity.CentroDiCosto = (string)e.OldValue;
                }
            }
        }

        // The sub-centre is editable only while a cost centre is set. A valid centre supplies the
        // default sub-centre, or clears it, and the cost-centre allocation type.
        SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);
        if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
        {
            var centro = AlbeTorAnalitica.GetCentroDiCosto(cz.AlbeTor, Entity.CentroDiCosto);
            if (centro.IsValid)
            {
                if (!string.IsNullOrWhiteSpace(centro.SottoCentroDefault))
                {
                    Entity.SottocentroDiCosto = centro.SottoCentroDefault;
                }
                else
                {
                    Entity.SottocentroDiCosto = string.Empty;
                }

                Entity.Impostazioni.TipoRipartoCDC = centro.TipoRiparto;
            }
        }
        else
        {
            Entity.SottocentroDiCosto = string.Empty;
        }
    }

    /// <summary>
    /// Same confirm-or-revert logic as the cost-centre handler, applied to the sub-centre. No
    /// defaults are applied here.
    /// </summary>
    protected virtual void OnDataChanged_SottoCentroDiCosto(DataChangedEventArgs e)
    {
        if (Entity.GeneraMovimentoCentroDiCosto)
        {
            if (Entity.DettagliCdc && CheckAnaliticaCDCDettagliDaCancellare() && !Entity.GetMovimentoAnaliticoCdc().Testa.MovimentoManuale)
            {
                if (ClientCommand.ShowUserMessage(new TextItem(
                        "Cambiando il sotto centro di costo, il precedente movimento verrà cancellato. Si desidera continuare?"),
                        UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    EliminaMovimentoAnaliticoCdcDettagli();
                }
                else
                {
                    Entity.SottocentroDiCosto = (string)e.OldValue;
                }
            }
        }
    }

    /// <summary>
    /// Same confirm-or-revert logic as the job handler, applied to the sub-job.
    /// </summary>
    protected virtual void OnDataChanged_SottoCommessa(DataChangedEventArgs e)
    {
        if (Entity.GeneraMovimentoCommessa)
        {
            if (CheckAnaliticaCOMDaCancellare() && !Entity.GetMovimentoAnaliticoCom().Testa.MovimentoManuale)
            {
                if (ClientCommand.ShowUserMessage(new TextItem(
                        "Cambiando la sottocommessa, il precedente movimento verrà cancellato. Si desidera continuare?"),
                        UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    EliminaMovimentoAnaliticoCommessa();
                }
                else
                {
                    Entity.Sottocommessa = (string)e.OldValue;
                }
            }
        }
    }

    /// <summary>
    /// Turning details off clears both centre fields and deletes any existing detail movement.
    /// </summary>
    private void OnDataChanged_DettagliCdc()
    {
        CentroDiCosto.IsReadOnly = !Entity.DettagliCdc;
        if (!Entity.DettagliCdc)
        {
            Entity.CentroDiCosto = string.Empty;
            Entity.SottocentroDiCosto = string.Empty;
            if (Entity.GetMovimentoAnaliticoCdc() != null)
            {
                EliminaMovimentoAnaliticoCdcDettagli();
            }
        }
        else
        {
            // `&&` binds tighter than `||`. The defaults from the settings therefore apply when
            // the type is `Entrambi`, when it is `Costi` and the reason allocates costs, or when
            // it is `Ricavi` and the reason allocates revenues. For example, `Costi` with a
            // revenue reason clears both fields.
            if (Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Entrambi
                || Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Costi &&
                Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo
                || Entity.Impostazioni.TipoRipartoCDC == TipoRipartoCdcCom.Ricavi &&
                Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo)
            {
                Entity.CentroDiCosto = Entity.Impostazioni.CentroDiCosto;
                Entity.SottocentroDiCosto = Entity.Impostazioni.SottocentroDiCosto;
            }
            else
            {
                Entity.CentroDiCosto = string.Empty;
                Entity.SottocentroDiCosto = string.Empty;
            }

            // Turning details on deletes the cost-centre movement of each row. Each row gets its
            // own message call, so the user may see one dialog per row.
            if (Entity.GetMovimentiAnaliticiCDC() != null)
            {
                foreach (var riga in Entity.GetRigheContabili())
                {
                    var messages = new MessageList();
                    Entity.DeleteMovimentoAnaliticoCDC(riga.IdRiga, messages);
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messages);
                }
            }
        }

        // The sub-centre lock and hidden columns are recomputed on both branches.
        SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);

        SetColonneAnaliticheNascoste();
    }

    /// <summary>
    /// Only changes to the `RigheContabili` collection are handled; any other slave name is
    /// ignored.
    /// </summary>
    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        if (e.DataSlave == "RigheContabili")
        {
            OnDataSlaveChanged_RigheContabili(e);
        }
    }

    private void OnDataSlaveChanged_RigheContabili(DataSlaveChangedEventArgs e)
    {
        // The changed item is taken with `as`. A `Sezione` row is converted, before any property
        // logic, to an automatic or a counter-entry row according to the company parameter.
        var rigaContabile = e.CurrentItem as PrimaNotaRigaContabileBase;
        if (rigaContabile.TipoRiga == TipoRigaPrimaNota.Sezione)
        {
            if (AlbeTorCommon.GetParametriAziendaContabili(cz.AlbeTor).DefaultRigaContropartita)
            {
                rigaContabile.TipoRiga = TipoRigaPrimaNota.Automatica;
            }
            else
            {
                rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            }
        }

        switch (e.Property)
        {
            case "TipoAnagrafica":
                ImpostaTipoAnagrafica(rigaContabile);
                break;
            case "CodiceConto":
                // A blank account code is normalised to empty and clears the description and the
                // account holder.
                if (string.IsNullOrWhiteSpace(rigaContabile.CodiceConto))
                {
                    rigaContabile.CodiceConto = string.Empty;
                    rigaContabile.Descrizione = string.Empty;
                    rigaContabile.IdAnagrafica = 0;
                }
                else
                {
                    // The account-holder id is taken from the last browser result only when the
                    // row has an account-holder type and the result carries an id. The row is then
                    // refilled from a lookup that uses the code, holder, competence date and
                    // registration date.
                    if (RigheContabili_InfoConto.LastBrowserResult != null
                        &&
                        (rigaContabile.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna &&
                          RigheContabili_InfoConto.LastBrowserResult["IdAnagrafica"] != null))
                    {
                        rigaContabile.IdAnagrafica = (int)RigheContabili_InfoConto.LastBrowserResult["IdAnagrafica"];
                    }

                    rigaContabile.SetRigaContabileResult(
                        AlbeTorContabilita.GetRigaContabileResult(cz.AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, Entity.DataCompetenzaContabile, Entity.DataRegistrazione)
                    );
                }

                AggiornaDatiRigaContabile(rigaContabile);
                break;
            // Unlike the `CodiceConto` case, the account code comes only from the browser result's
            // `CodConto`. With no browser result, the lookup runs with an empty code.
            case "InfoContoPk":
                var codiceConto = string.Empty;
                if (string.IsNullOrWhiteSpace(rigaContabile.InfoContoPk))
                {
                    rigaContabile.CodiceConto = string.Empty;
                    rigaContabile.Descrizione = string.Empty;
                    rigaContabile.IdAnagrafica = 0;
                }
                else
                {
                    if (RigheContabili_InfoConto.LastBrowserResult != null)
                    {
                        if (rigaContabile.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna &&
                            RigheContabili_InfoConto.LastBrowserResult["IdAnagrafica"] != null)
                        {
                            rigaContabile.IdAnagrafica =
                                (int)RigheContabili_InfoConto.LastBrowserResult["IdAnagrafica"];
                        }

                        if (RigheContabili_InfoConto.LastBrowserResult["CodConto"] != null)
                        {
                            codiceConto = RigheContabili_InfoConto.LastBrowserResult["CodConto"].ToString();
                        }
                    }

                    rigaContabile.SetRigaContabileResult(
                        AlbeTorContabilita.GetRigaContabileResult(cz.AlbeTor, codiceConto,
                            rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica,
                            Entity.DataCompetenzaContabile, Entity.DataRegistrazione)
                    );
                }

                AggiornaDatiRigaContabile(rigaContabile);
                break;
            case "IdAnagrafica":
                // A zero account-holder id clears the company name.
                if (rigaContabile.IdAnagrafica == 0)
                {
                    rigaContabile.RagioneSociale = string.Empty;
                    rigaContabile.IdAnagrafica = 0;
                }
                else
                {
                    rigaContabile.SetRigaContabileResult(
                        AlbeTorContabilita.GetRigaContabileResult(cz.AlbeTor, rigaContabile.CodiceConto,
                            rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, Entity.DataCompetenzaContabile,
                            Entity.DataRegistrazione)
                    );
                }

                AggiornaDatiRigaContabile(rigaContabile);
                break;
            // Amounts are ignored on VAT or interest rows, and on customer or supplier rows unless
            // the reason allows free entry. The `return` leaves the whole method, so the follow-up
            // handlers at the end are skipped as well.
            case "ImportoDare":
                if (rigaContabile.TipoRiga == TipoRigaPrimaNota.IvaEntrateOInteressi ||
                    rigaContabile.TipoRiga == TipoRigaPrimaNota.CliFor && !Entity.CausaleEDI.RegistrazioneLibera)
                {
                    return;
                }

                // Work is done only when the value really changed.
                if ((decimal)e.OldValue != rigaContabile.ImportoDare)
                {
                    // The base-currency amount comes from the row's exchange when currencies are
                    // on the rows, and from the header exchange otherwise. A document not in a
                    // foreign currency copies the amount as is.
                    if (Entity.DocumentoInDivisa)
                    {
                        if (Entity.Impostazioni.DivisaSuRighe)
                        {
                            if (!string.IsNullOrEmpty(rigaContabile.CodiceDivisa))
                            {
                                rigaContabile.ImportoDareVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoDare);
                            }
                            else
                            {
                                // Row currencies are enabled but this row has none, so the amount
                                // is reverted to the old value.
                                ClientCommand.ShowUserMessage(
                                    new TextItem("Attenzione! Selezionare una divisa sulla riga"));
                                rigaContabile.ImportoDare = (decimal)e.OldValue;
                            }
                        }
                        else
                        {
                            rigaContabile.ImportoDareVB = Entity.CambioEDI.ControvaloreVB(rigaContabile.ImportoDare);
                        }
                    }
                    else
                    {
                        rigaContabile.ImportoDareVB = rigaContabile.ImportoDare;
                    }

                    // A row holds one side only. Entering a debit of 100 on a row with a credit of
                    // 50 zeroes both the credit and its base-currency amount.
                    if (rigaContabile.ImportoDare != 0)
                    {
                        rigaContabile.ImportoAvere = 0;
                        rigaContabile.ImportoAvereVB = 0;
                    }

                    Entity.CalcolaTotali();
                }

                // The negative cash-balance check runs even when the amount did not change.
                CheckSaldoCassaNeg(rigaContabile);
                break;
            // Same rules as the debit case, applied to the credit side; a non-zero credit zeroes
            // the debit.
            case "ImportoAvere":
                if (rigaContabile.TipoRiga == TipoRigaPrimaNota.IvaEntrateOInteressi ||
                    rigaContabile.TipoRiga == TipoRigaPrimaNota.CliFor && !Entity.CausaleEDI.RegistrazioneLibera)
                {
                    return;
                }

                // Valuto solo se sono cambiati i valori
                if ((decimal)e.OldValue != rigaContabile.ImportoAvere)
                {
                    if (Entity.DocumentoInDivisa)
                    {
                        if (Entity.Impostazioni.DivisaSuRighe)
                        {
                            if (!string.IsNullOrEmpty(rigaContabile.CodiceDivisa))
                            {
                                rigaContabile.ImportoAvereVB = rigaContabile.CambioEDI.ControvaloreVB(rigaContabile.ImportoAvere);
                            }
                            else
                            {
                                ClientCommand.ShowUserMessage(
                                    new TextItem("Attenzione! Selezionare una divisa sulla riga"));
                                rigaContabile.ImportoAvere = (decimal)e.OldValue;
                            }
                        }
                        else
                        {
                            rigaContabile.ImportoAvereVB = Entity.CambioEDI.ControvaloreVB(rigaContabile.ImportoAvere);
                        }
                    }
                    else
                    {
                        rigaContabile.ImportoAvereVB = rigaContabile.ImportoAvere;
                    }

                    if (rigaContabile.ImportoAvere != 0)
                    {
                        rigaContabile.ImportoDare = 0;
                        rigaContabile.ImportoDareVB = 0;
                    }

                    Entity.CalcolaTotali();
                }

                CheckSaldoCassaNeg(rigaContabile);
                break;
            // Base-currency edits only recompute totals and the cash check. The foreign-currency
            // amounts are not recalculated from them.
            case "ImportoAvereVB":
            case "ImportoDareVB":
                if (rigaContabile.TipoRiga == TipoRigaPrimaNota.IvaEntrateOInteressi ||
                    rigaContabile.TipoRiga == TipoRigaPrimaNota.CliFor && !Entity.CausaleEDI.RegistrazioneLibera)
                {
                    return;
                }

                Entity.CalcolaTotali();
                CheckSaldoCassaNeg(rigaContabile);
                break;
            // The centre is looked up and passed on, which resets the sub-centre and updates the
            // linked detail lines.
            case "CentroDiCosto":
                var centro = AlbeTorAnalitica.GetCentroDiCosto(cz.AlbeTor, rigaContabile.CentroDiCosto);
                OnDataSlaveChanged_CentroDiCosto(rigaContabile, centro);
                break;

            case "SottocentroDiCosto":
                //se cambio sottocentro di costo devo modificare la riga corrispondente nei movimenti analitici dei dettagli
                AggiornaDatiAnaliticacdcDettagli(rigaContabile);
                break;
            // The detail movement is updated before the description is refreshed. A blank analytic
            // account clears the description.
            case "ContoAnalitico":
                AggiornaContoAnaliticoCdcDettagli(rigaContabile);
                if (string.IsNullOrEmpty(rigaContabile.ContoAnalitico))
                {
                    rigaContabile.DescrizioneContoAnalitico = string.Empty;
                }
                else
                {
                    rigaContabile.DescrizioneContoAnalitico =
                        AlbeTorCommon.GetPianoDeiContiAnalitico(cz.AlbeTor, rigaContabile.ContoAnalitico)
                            .Descrizione;
                }

                break;
        }

        // The four follow-up handlers share one message list, shown once and only when it contains
        // info messages.
        var messageList = new MessageList();
        OnDataSlaveChanged_RigheContabili_RateiRisconti(e, messageList);
        OnDataSlaveChanged_RigheContabili_CentriDiCosto(e, messageList);
        OnDataSlaveChanged_RigheContabili_Commesse(e, messageList);
        OnDataSlaveChanged_RigheContabili_CdcDettagli(e, messageList);
        if (messageList.HasInfos)
        {
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
        }
    }

    /// <summary>
    /// The sub-centre is set to the centre's default inside `RunWithoutNotification`, and the
    /// linked cost-centre detail lines are then updated. The centre object is not checked for
    /// validity.
    /// </summary>
    protected void OnDataSlaveChanged_CentroDiCosto(PrimaNotaRigaContabileBase riga, CentroDiCosto centroDiCostoEDI)
    {
        RunWithoutNotification(() => { riga.SottocentroDiCosto = centroDiCostoEDI.SottoCentroDefault; });

        AggiornaDatiAnaliticacdcDettagli(riga);
    }

    /// <summary>
    /// Nothing happens unless a cost-centre movement exists, has lines whose `LinkIdRigaPrimaNota`
    /// matches this row's `IdRiga`, and is not manual. Each matching line then copies the row's
    /// centre and sub-centre; for a row with `IdRiga` 7 and two linked lines, both are updated.
    /// </summary>
    protected void AggiornaDatiAnaliticacdcDettagli(PrimaNotaRigaContabileBase rigaContabile)
    {
        if (Entity.GetMovimentoAnaliticoCdc() != null && Entity.GetMovimentoAnaliticoCdc().Righe
                .Count(r => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga) > 0)
        {
            var movimentoCdc = Entity.GetMovimentoAnaliticoCdc();
            if (movimentoCdc.Testa.MovimentoManuale == false)
            {
                foreach (var rigaCdc in movimentoCdc.Righe
                             .Where(r => r.LinkIdRigaPrimaNota == rigaContabile.IdRiga))
                {
                    rigaCdc.CodiceCDC = rigaContabile.CentroDiCosto;
                    rigaCdc.CodSottoCdc = rigaContabile.SottocentroDiCosto;
                }
            }
        }
    }
}
