/*
 * UI manager for an expense-note card, which holds a header and a grid of expense rows. OnInit
 * creates the server command and wires lookup views, browser filters and grid callbacks; the
 * analytic lookups are configured only when LicenseHelper reports the Analitica module enabled.
 * Header and row edits arrive through OnDataChanged and OnDataSlaveChanged, which read related
 * records through the command's AlbeTor and hand them to the entity's Set and Calcola methods. The
 * browser filters read the current header and grid row when a lookup opens, so their results
 * follow the values already entered. The grid's edit guard makes DataSpesa the first field set on
 * a new row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Analitica;
using System.Linq;
using System;
using Pellarex.Anagrafiche;
using Pellarex.Enum;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Every handler below reads and writes the card through Entity and reaches the database only
    /// through mServerCommand, so nothing here works until OnInit has run.
    /// </summary>
    public class NoteSpeseManager : UIManagerBase
    {
        /// <summary>
        /// Comando per il caricamento dati da database nel manager windows,
        /// è istanziato in caricamento Manager
        /// </summary>
        protected CardCommand mServerCommand;

        public GridControlDescriptor RigheNoteSpese { get; protected set; }

        public CodeControlDescriptor CodOperaio { get; protected set; }

        public CodeControlDescriptor CodClasse { get; protected set; }

        public CodeControlDescriptor CodCausaleAnalitica { get; protected set; }

        //Nelle note spesa sono in righe
        #region Righe

        public CodeControlDescriptor RigheNoteSpese_LineaProdotto { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_Commessa { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Sottocommessa { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_CodContoAnaliticoCom { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_CodContoAnaliticoCdc { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_CentroDiCostoCommessa { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_SottocentroSottocommessa { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_IdAnagrafica { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_Servizio { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_Trasferta { get; protected set; }

        public CodeControlDescriptor RigheNoteSpese_UnitaBusiness { get; protected set; }

        #endregion Righe
        public ControlDescriptor NumeroDocumento { get; protected set; }

       public  ControlDescriptor Totali { get; protected set; }


        /// <summary>
        /// Typed view of the base entity; the cast throws InvalidCastException if the manager is
        /// bound to anything other than a NoteSpeseEntity.
        /// </summary>
        public NoteSpeseEntity Entity => (NoteSpeseEntity)mEntity;
        #region  Override dei metodi

        /// <summary>
        /// Calls the base first, then creates the command, assigns views and filters, and last
        /// hooks the grid's edit guard and delete callback.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // The command must exist before any lookup below, because they all read data through
            // its AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();

            CodOperaio.ViewName = "Operai";
            CodOperaio.BrowserFilter = CodOperaio_BrowserFilter;

            CodClasse.ViewName = "NumerazioneNoteSpese";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

            // Without the Analitica module these descriptors keep whatever view and filter they
            // already had, so the row-level analytic filters below are not installed.
            if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Analitica))
            {
                CodCausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
                CodCausaleAnalitica.BrowserFilter = CodCausaleAnalitica_BrowserFilter;

                RigheNoteSpese_LineaProdotto.ViewName = "LineeProdotto";
                RigheNoteSpese_Commessa.ViewName = "Commesse";
                RigheNoteSpese_Commessa.BrowserFilter = RigheNoteSpese_Commessa_BrowserFilter;

                RigheDocumento_Sottocommessa.ViewName = "SottoCommesse";
                RigheDocumento_Sottocommessa.BrowserFilter = RigheNoteSpese_SottoCommessa_BrowserFilter;

                RigheNoteSpese_CodContoAnaliticoCom.ViewName = "PianoContiAnaliticoSottCom";
                RigheNoteSpese_CodContoAnaliticoCom.BrowserFilter = RigheNoteSpese_CodContoAnalitico_BrowserFilter;

                RigheNoteSpese_CodContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCDC";
                RigheNoteSpese_CodContoAnaliticoCdc.BrowserFilter = RigheNoteSpese_CodContoAnalitico_BrowserFilter;

                RigheNoteSpese_CentroDiCostoCommessa.ViewName = "CentriCosto";
                RigheNoteSpese_CentroDiCostoCommessa.BrowserFilter = RigheNoteSpese_CentroDiCostoCommessa_BrowserFilter;

                RigheNoteSpese_SottocentroSottocommessa.ViewName = "SottoCentriDiCosto";
                RigheNoteSpese_SottocentroSottocommessa.BrowserFilter = RigheNoteSpese_Sottocentro_BrowserFilter;

                RigheNoteSpese_IdAnagrafica.ViewName = "AnagraficaClienti";
                // IdAnagrafica is the only lookup here given a BrowserStart as well as a view and
                // a filter.
                RigheNoteSpese_IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
                RigheNoteSpese_IdAnagrafica.BrowserFilter = RigheNoteSpese_IdAnagrafica_BrowserFilter;

                RigheNoteSpese_Servizio.ViewName = "AnagraficaServizi";
                RigheNoteSpese_Servizio.BrowserFilter = RigheNoteSpese_Servizio_BrowserFilter;

                RigheNoteSpese_Trasferta.ViewName = "TrasferteRighe";
                RigheNoteSpese_Trasferta.BrowserFilter = RigheNoteSpese_Trasferta_BrowserFilter;

                RigheNoteSpese_UnitaBusiness.ViewName = "UnitaBusiness";
            }

            // BeforeDataEdit can refuse an edit before it is applied, while AfterDelete keeps the
            // header total in step once a row is removed.
            RigheNoteSpese.BeforeDataEdit = RigheNoteSpese_BeforeDataEdit;
            RigheNoteSpese.AfterDelete = RigheNoteSpese_AfterDelete;
        }

        /// <summary>
        /// Recomputes read-only states each time data is loaded, after the base has filled the
        /// entity.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The numbering class can be chosen only while the note is new; once saved, its
            // numbering stays fixed.
            CodClasse.IsReadOnly = Entity.EntityState != CardEntityState.Added;
            // Must follow the base load, because it reads the numbering record the entity carries.
            ImpostaReadOnly();
            Totali.IsReadOnly = true;
        }

        /// <summary>
        /// Returns a new empty list without calling the base, so this override adds no messages of
        /// its own before any action.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            return new MessageList();
        }

        /// <summary>
        /// Reacts to header fields after the base handler, dispatching on the property name; other
        /// properties pass through unchanged.
        /// </summary>
        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Classe":
                    OnDataChanged_Classe();
                    break;

                case "Operaio":
                    // The confirmation is shown only when at least one row is linked to a
                    // trasferta (IdTrasferta > 0); with no such rows the change goes straight to
                    // the else branch without asking.
                    if (Entity.RigheNoteSpese.Any(p => p.IdTrasferta > 0) && ClientCommand.ShowUserMessage(new TextItem("Attenzione, la modifica del personale potrebbe invalidare le trasferte inserite! Si vuole procedere?"), EstroAF.UserMessageButton.YesNo) == EstroAF.UserMessageResult.No)
                    {
                        // Answering No puts the previous operaio back, so the rows' trasferte
                        // remain consistent with the header.
                        Entity.Operaio = e.OldValue.ToString();
                    }
                    else
                    {
                        // Loads the personale record for the new operaio before the default
                        // accounts, because their lookup needs its Ruolo.
                        Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, Entity.Operaio));


                        // Default analytic accounts are refreshed only for a non-empty operaio
                        // with a loaded personale record; otherwise the existing defaults are
                        // kept.
                        if (!string.IsNullOrEmpty(Entity.Operaio) && Entity.PersonaleEDI != null)
                        {
                            Entity.SetDefaultContoAnaliticoCOM(AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, null, null, TipoMovimentoAnalitico.RipartoVBLavoratori, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Costo));
                            Entity.SetDefaultContoAnaliticoCdC(AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, null, null, TipoMovimentoAnalitico.RipartoVBLavoratori, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, TipoRipartoAnalitico.Costo));
                        }
                    }
                    break;

                case "CausaleAnalitica":
                    // Clearing the causale leaves the previously applied causale data on the
                    // entity.
                    if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
                    {
                        var causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnalitica);
                        Entity.SetCausaleMovimentoAnalitico(causaleAnalitica);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles row edits in the RigheNoteSpese grid, always acting on the grid's current item;
        /// if that item is not a RigaNotaSpesa nothing is done.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheNoteSpese")
            {
                RigaNotaSpesa current = RigheNoteSpese.CurrentItem as RigaNotaSpesa;
                if (current != null)
                {
                    switch (e.Property)
                    {
                        case "IdTrasferta":
                            OnDataSlaveChanged_IdTrasferta(current);
                            break;

                        case "Articolo":
                            OnDataSlaveChanged_Articolo(current);
                            break;

                        case "CentroDiCosto":
                            OnDataSlaveChanged_CentroDiCosto(current);
                            break;

                        case "Commessa":
                            OnDataSlaveChanged_Commessa(current);
                            break;

                        // Either factor of the mileage refund triggers the same recalculation of
                        // the row.
                        case "ValUnitarioKm":
                        case "Km":
                            Entity.CalcolaRimborsoKM(current);
                            break;

                        case "DataSpesa":
                            // Header default accounts are copied into the row first, before the
                            // date checks, so they are in place even if the date is later
                            // rejected.
                            SetDefaultSlaveFromTesta(current);
                            MessageList message = new MessageList();
                            // A null date skips both range checks, and the two checks gather their
                            // messages into one list shown together.
                            if (!DBHelper.IsNullDate(current.DataSpesa))
                            {
                                // Bounds are inclusive: with DataInizio on the 1st and DataFine on
                                // the 15th, the 15th is accepted and the 16th is rejected.
                                if (!(current.DataSpesa >= Entity.DataInizio && current.DataSpesa <= Entity.DataFine))
                                {
                                    message.Add(new MessageItem("La Data Spesa deve essere compresa tra la data inizio e la data fine della Nota Spesa"));
                                }
                            }
                            if (!DBHelper.IsNullDate(current.DataSpesa)&& current.IdTrasferta >0)
                            {
                                // The trasferta is reloaded by id so its outbound start and return
                                // end can bound the date, also inclusively.
                                var trasferta = AlbeTorTimeSheet.GetTrasferta(mServerCommand.AlbeTor,current.IdTrasferta);
                                if (!(current.DataSpesa >= trasferta.DataInizioAndata && current.DataSpesa <= trasferta.DataFineRitorno))
                                {
                                    message.Add(new MessageItem("La Data Spesa deve essere compresa tra la data inizio e la data fine Trasferta"));
                                }
                            }

                            if(message.Count > 0)
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), message);
                                // A rejected date is rolled back to the old value, or to
                                // DBHelper.NullDateValue when there was none.
                                current.DataSpesa = e.OldValue != null ? (DateTime)e.OldValue : DBHelper.NullDateValue;
                            }

                            break;

                        case "ImportoVB":
                            // A manual amount change recomputes the header total straight away.
                            Entity.CalcolaTotale();
                            break;

                        case "SottoCommessa":
                            // Loads the sub-job and lets the entity apply it to the row.
                            SottoCommessa sottocommessa = AlbeTorAnalitica.GetSottoCommessa(mServerCommand.AlbeTor, current.SottoCommessa);
                            Entity.SetSottoCommessa(current, sottocommessa);
                            return;

                        case "SottoCentroDiCosto":
                            SottoCentroDiCosto sottocentroDiCosto = AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, current.SottoCentroDiCosto);
                            Entity.SetSottoCentroDiCosto(current, sottocentroDiCosto);
                            return;

                        case "UnitaBusinnes":
                            // The description is taken from the descriptor's last browser result
                            // rather than reloaded from the database.
                            current.DescrizioneUnitaBusiness = RigheNoteSpese_UnitaBusiness.LastBrowserResult.Description;
                            break;

                        case "LineaProdotto":
                            current.DescrizioneLineaProdotto = RigheNoteSpese_LineaProdotto.LastBrowserResult.Description;
                            break;
                    }
                }
            }
        }
        #endregion Override dei metodi

        #region FIlter

        /// <summary>
        /// Lists only causali whose TipoRipartizione is Costo.
        /// </summary>
        private void CodCausaleAnalitica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new EstroAF.DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoRipartoAnalitico.Costo));
        }

        /// <summary>
        /// With a causale that has a split type, the commesse listed are those matching that type
        /// or marked Entrambi; with Nessuno the list is not filtered.
        /// </summary>
        private void RigheNoteSpese_Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                // The pattern joins the two named parameters below with OR, so a commessa passes
                // on either; a Costo causale, for example, lists commesse with TipoRiparto Costi
                // or Entrambi, and any other type lists Ricavi or Entrambi.
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new EstroAF.DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new EstroAF.DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        /// <summary>
        /// Restricts sub-jobs to those of the current row's commessa; with no commessa every
        /// sub-job is offered.
        /// </summary>
        private void RigheNoteSpese_SottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaNotaSpesa rigaNotaSpesa = RigheNoteSpese.CurrentItem as RigaNotaSpesa;

            if (!string.IsNullOrWhiteSpace(rigaNotaSpesa.Commessa))
            {
                arg.Filters.Add(new EstroAF.DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", EstroAF.DataType.String, EstroAF.Operator.Equal, rigaNotaSpesa.Commessa));
            }
        }

        /// <summary>
        /// Shared by both analytic account lookups; when validity dates are managed, only accounts
        /// whose FineValidita is on or after the user's application date, or has no end, are
        /// offered.
        /// </summary>
        private void RigheNoteSpese_CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Same rule as the commessa filter, applied to cost centres: matching split type or
        /// Entrambi, and no filter for Nessuno.
        /// </summary>
        private void RigheNoteSpese_CentroDiCostoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
                arg.Filters.Add(new EstroAF.DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new EstroAF.DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", EstroAF.DataType.Int, EstroAF.Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        /// <summary>
        /// Sub-centres are always limited to the current row's cost centre, with no test for an
        /// empty value.
        /// </summary>
        private void RigheNoteSpese_Sottocentro_BrowserFilter(BrowserFilterArg arg)
        {
            RigaNotaSpesa rigaNotaSpesa = RigheNoteSpese.CurrentItem as RigaNotaSpesa;

            arg.Filters.Add(new EstroAF.DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", EstroAF.DataType.String, EstroAF.Operator.Equal, rigaNotaSpesa.CentroDiCosto));
        }

        /// <summary>
        /// Customers are checked for validity against the document date, unlike the analytic
        /// accounts, which use the application date.
        /// </summary>
        private void RigheNoteSpese_IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Only articles flagged ServizioTrasferta are offered.
        /// </summary>
        private void RigheNoteSpese_Servizio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("ServizioTrasferta", "ServizioTrasferta", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));

            if (Entity.AbilitaGestioneDateValidita)
            {
                // With validity dates managed, text is appended to any existing pattern so the
                // service flag is combined with the two validity parameters that follow.
                arg.Filters.ForceWherePattern += "ServizioTrasferta AND (DataFineValidita OR FineValiditaNulla) ";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, Entity.DataDocumento));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Hides operai flagged Disattivo.
        /// </summary>
        private void CodOperaio_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new EstroAF.DataParameter("NotDisattivo", "Disattivo", "PRDOperai", EstroAF.DataType.Boolean, EstroAF.Operator.Equal, false));
        }

        /// <summary>
        /// Offers numbering classes for the year of the document date only; with no entity loaded
        /// the list is left unfiltered.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity != null)
            {
                arg.Filters.Add(new EstroAF.DataParameter("Anno", "Anno", null, EstroAF.DataType.Int, EstroAF.Operator.Equal, Entity.DataDocumento.Year));
            }
        }
        #endregion FIlter

        /// <summary>
        /// Loads the numbering for the document type, date, family and class in the Unico register;
        /// the entity is told whether it is new so it can act on that, and the NumeroDocumento
        /// read-only state is then refreshed.
        /// </summary>
        protected virtual void OnDataChanged_Classe()
        {
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.DataDocumento, Entity.TipoFamiglia, TipoRegistro.Unico, Entity.Classe);
            Entity.SetNumerazioneDocumento(numerazioneDocumento, Entity.EntityState == CardEntityState.Added);

            ImpostaReadOnly();
        }

        /// <summary>
        /// The number can be typed only when there is no numbering record, or when that numbering
        /// is manual.
        /// </summary>
        private void ImpostaReadOnly()
        {
            NumeroDocumento.IsReadOnly = Entity.NumerazioneDocumentoEDI != null && !Entity.NumerazioneDocumentoEDI.NumerazioneManuale;
        }

        private void RigheNoteSpese_AfterDelete(AfterDeleteArg obj)
        {
            Entity.CalcolaTotale();
        }

        /// <summary>
        /// Guards every grid edit in order; the first check returns at once, while later checks
        /// overwrite CancelMessage, so the last failing one decides the message.
        /// </summary>
        private void RigheNoteSpese_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaNotaSpesa drRigaDocumento = arg.CurrentItem as RigaNotaSpesa;

            // Until DataSpesa is set every other field is refused, which makes the date the first
            // value entered on a new row.
            if (arg.Property != "DataSpesa" && DBHelper.IsNullDate(drRigaDocumento.DataSpesa))
            {
                arg.CancelMessage = new EstroAF.TextItem("Impostare prima la Data di Spesa");
                return;
            }

            if(arg.Property == "ImportoVB")
            {
                // A manual amount is refused while either mileage value is non-zero, because those
                // values drive the amount through CalcolaRimborsoKM.
                if(drRigaDocumento.Km != 0 ||  drRigaDocumento.ValUnitarioKm !=0)
                {
                    arg.CancelMessage = new EstroAF.TextItem("Per poter inserire il costo manualmente azzerare i valori del rimborso Chilometrico");
                }
            }

            // Fields other than Articolo, IdTrasferta and DataSpesa need the service first; for
            // example, editing RagioneSociale with no Articolo but with a Commessa set ends with
            // the commessa message, since that check runs last.
            if (arg.Property != "Articolo" && arg.Property != "IdTrasferta" && arg.Property != "DataSpesa" && string.IsNullOrEmpty(drRigaDocumento.Articolo))
            {
                arg.CancelMessage = new EstroAF.TextItem("Inserire prima il servizio");
            }
            if(arg.Property == "RagioneSociale" && !string.IsNullOrEmpty(drRigaDocumento.Commessa))
            {
                arg.CancelMessage = new EstroAF.TextItem("Impossibile inserire il cliente in quanto già inserita la commessa");
            }
        }

        /// <summary>
        /// Without an operaio on the header no filter is added and every trasferta line is offered.
        /// </summary>
        private void RigheNoteSpese_Trasferta_BrowserFilter(BrowserFilterArg arg)
        {
            RigaNotaSpesa drRigaDocumento = RigheNoteSpese.CurrentItem as RigaNotaSpesa;

            if (!string.IsNullOrEmpty(Entity.Operaio))
            {
                arg.Filters.Add(new DataParameter("Operaio", "CodOperaio", "TSHTrasferteRighe", DataType.String, Operator.Equal, Entity.Operaio));

                // With a spending date, only trasferte covering that day are listed; without one,
                // only trasferte covering the whole period from DataInizio to DataFine.
                if (!DBHelper.IsNullDate(drRigaDocumento.DataSpesa))
                {
                    arg.Filters.Add(new DataParameter("DataInizioAndata2", "DataInizioAndata", "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, drRigaDocumento.DataSpesa));
                    arg.Filters.Add(new DataParameter("DataFineRitorno2", "DataFineRitorno", "TSHTrasferteTeste", DataType.Date, Operator.GreatEqual, drRigaDocumento.DataSpesa));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("DataInizioAndata", "DataInizioAndata", "TSHTrasferteTeste", DataType.Date, Operator.LessEqual, Entity.DataInizio));
                    arg.Filters.Add(new DataParameter("DataFineRitorno", "DataFineRitorno", "TSHTrasferteTeste", DataType.Date, Operator.GreatEqual, Entity.DataFine));
                }
            }
        }

        /// <summary>
        /// Only a positive id loads a trasferta; setting the id to zero leaves the row's trasferta
        /// data as it was.
        /// </summary>
        protected virtual void OnDataSlaveChanged_IdTrasferta(RigaNotaSpesa rigaNotaSpesa)
        {
            if (rigaNotaSpesa.IdTrasferta > 0)
            {
                Trasferta trasferta = AlbeTorTimeSheet.GetTrasferta(mServerCommand.AlbeTor, rigaNotaSpesa.IdTrasferta);
                Entity.SetTrasferta(rigaNotaSpesa, trasferta);
            }
        }

        /// <summary>
        /// Copies the article description onto the row; each analytic field is overwritten only
        /// when the article supplies a non-empty value, otherwise the row keeps its own.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaNotaSpesa rigaNotaSpesa)
        {
            ProdottiServizi drArticolo = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, rigaNotaSpesa.Articolo);

            rigaNotaSpesa.Descrizione = drArticolo.Descrizione;

            rigaNotaSpesa.ContoAnaliticoCommessa = string.IsNullOrEmpty(drArticolo.ContoAnaliticoCommessaAcquisti) ? rigaNotaSpesa.ContoAnaliticoCommessa : drArticolo.ContoAnaliticoCommessaAcquisti;
            rigaNotaSpesa.ContoAnaliticoCentroDiCosto = string.IsNullOrEmpty(drArticolo.ContoAnaliticoCDCAcquisti) ? rigaNotaSpesa.ContoAnaliticoCentroDiCosto : drArticolo.ContoAnaliticoCDCAcquisti;
            rigaNotaSpesa.CentroDiCosto = string.IsNullOrEmpty(drArticolo.CentroDiCostoAcq) ? rigaNotaSpesa.CentroDiCosto : drArticolo.CentroDiCostoAcq;
            rigaNotaSpesa.SottoCentroDiCosto = string.IsNullOrEmpty(drArticolo.SottoCentroDiCostoAcq) ? rigaNotaSpesa.SottoCentroDiCosto : drArticolo.SottoCentroDiCostoAcq;

            // Pricing runs only for a valid article: the purchase unit's conversion factor is
            // resolved first, then the price for quantity 1 is requested as a service price for an
            // expense note on the document date, and its unit value becomes the row amount.
            if (drArticolo.IsValid)
            {
                FattoreConversioneResult fattoreConversioneResult = AlbeTorCommon.GetFattoreConversioneResult(mServerCommand.AlbeTor, drArticolo.CodiceProdotto, drArticolo.UnitaMisuraAcquisto);

                PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento = AlbeTorCommon.GetPrezziScontiProdotto(mServerCommand.AlbeTor, string.Empty, Entity.DataDocumento, drArticolo.CodiceProdotto,
                                                            1, drArticolo.UnitaMisuraAcquisto, fattoreConversioneResult.FattoreConversione, Pellarex.Enum.TipologiaDocumento.NotaSpese,
                                                            Pellarex.Enum.TipoArticolo.Servizio, Pellarex.Enum.TipoPrezzoProdotto.PrezzoDocumenti, Pellarex.Enum.TipoPrezzoLavorazione.Nessuno, 0,
                                                            AlbeTorCommon.GetCambio(mServerCommand.AlbeTor));

                rigaNotaSpesa.ImportoVB = prezziScontiProdottoRigaDocumento.ValoreUnitario;
            }
        }

        /// <summary>
        /// An empty commessa clears the sub-job so the row cannot keep a sub-job of a commessa it
        /// no longer has.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Commessa(RigaNotaSpesa rigaNotaSpesa)
        {
            if (!string.IsNullOrWhiteSpace(rigaNotaSpesa.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, rigaNotaSpesa.Commessa);
                Entity.SetCommessa(rigaNotaSpesa, commessa);
            }
            else
            {
                rigaNotaSpesa.SottoCommessa = string.Empty;
            }
        }

        /// <summary>
        /// Same as the commessa handler: a non-empty centre is loaded and applied, an empty one
        /// clears the sub-centre.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CentroDiCosto(RigaNotaSpesa rigaNotaSpesa)
        {
            if (rigaNotaSpesa != null)
            {
                if (!string.IsNullOrWhiteSpace(rigaNotaSpesa.CentroDiCosto))
                {
                    CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rigaNotaSpesa.CentroDiCosto);
                    Entity.SetCentroDiCosto(rigaNotaSpesa, centroDiCosto);
                }
                else
                {
                    rigaNotaSpesa.SottoCentroDiCosto = string.Empty;
                }
            }
        }

        /// <summary>
        /// Fills only the account fields that are still empty from the header defaults, so values
        /// set earlier by an article are kept, while GeneraAnalitica is always overwritten from the
        /// company timesheet parameters.
        /// </summary>
        private void SetDefaultSlaveFromTesta(RigaNotaSpesa rigaNotaSpesa)
        {
            if (string.IsNullOrEmpty(rigaNotaSpesa.ContoAnaliticoCommessa)) rigaNotaSpesa.ContoAnaliticoCommessa = Entity.DefaultContoAnaliticoCOM.Conto;
            if (string.IsNullOrEmpty(rigaNotaSpesa.ContoAnaliticoCentroDiCosto)) rigaNotaSpesa.ContoAnaliticoCentroDiCosto = Entity.DefaultContoAnaliticoCdC.Conto;

            rigaNotaSpesa.GeneraAnalitica = Entity.ParametriAziendaTimesheetEDI.GeneraAnalitica;
        }
    }
}
