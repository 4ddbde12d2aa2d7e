using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Contabilita
{
    /// <summary>
    ///  Manager base per Prima Nota
    /// </summary>
    public partial class PrimeNoteManager : UIManagerBase
    {
        #region " ControlDescriptors "
        /// <summary>
        /// InstanceControl per la lista delle righe di prima nota
        /// </summary>
        public GridControlDescriptor RigheContabili { get; protected set; }

        /// <summary>
        /// InstanceControl per il codice riga contabile
        /// </summary>
        public CodeControlDescriptor RigheContabili_Conto { get; protected set; }

        /// <summary>
        /// InstanceControl per l'info del codice riga contabile
        /// </summary>
        public CodeControlDescriptor RigheContabili_InfoConto { get; protected set; }

        /// <summary>
        /// InstanceControl per l'id anagrafica della riga contabile
        /// </summary>
        public CodeControlDescriptor RigheContabili_IdAnagrafica { get; protected set; }

        /// <summary>
        /// InstanceControl per il tipo della riga contabile
        /// </summary>
        public GraphicComboControlDescriptor RigheContabili_TipoRiga { get; protected set; }

        /// <summary>
        /// InstanceControl per il codice della causale contabile
        /// </summary>
        public CodeControlDescriptor CodCausale { get; protected set; }

        /// <summary>
        /// InstanceControl per il codice della proprietà
        /// </summary>
        public CodeControlDescriptor CodProprieta { get; protected set; }

        /// <summary>
        /// InstanceControl per il codice del sezionale
        /// </summary>
        public CodeControlDescriptor Sezionale { get; protected set; }

        /// <summary>
        /// InstanceControl per il codice della condizione di pagamento
        /// </summary>
        public CodeControlDescriptor CondizionePagamento { get; protected set; }

        /// <summary>
        /// InstanceControl per la divisa
        /// </summary>
        public CodeControlDescriptor ValutaDoc { get; protected set; }

        /// <summary>
        /// InstanceControl per la data di competenza
        /// </summary>
        public ControlDescriptor DataCompetenza { get; protected set; }

        /// <summary>
        /// InstanceControl per la data fixing
        /// </summary>
        public new ControlDescriptor Fixing { get; protected set; }

        /// <summary>
        /// InstanceControl per il flag ScadenzeManuali
        /// </summary>
        public ControlDescriptor ScadenzeManuali { get; protected set; }

        /// <summary>
        /// InstanceControl per il flag Infragruppo
        /// </summary>
        public ControlDescriptor Infragruppo { get; protected set; }

        /// <summary>
        /// InstanceControl per il protocollo
        /// </summary>
        public ControlDescriptor Protocollo { get; protected set; }

        /// <summary>
        /// InstanceControl per la colonna Centro di Costo
        /// </summary>
        public CodeControlDescriptor CentroDiCosto { get; protected set; }

        /// <summary>
        /// Instance control per la colonna Sottocentro di Costo
        /// </summary>
        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

        /// <summary>
        /// Instance control per la checkbox dettagli cdc
        /// </summary>
        public ControlDescriptor DettagliCdc { get; protected set; }

        /// <summary>
        /// Instance control per la colonna codice causale commessa
        /// </summary>
        public CodeControlDescriptor CodCausaleCommessa { get; protected set; }

        /// <summary>
        /// Instance control per la colonna commessa
        /// </summary>
        public CodeControlDescriptor Commessa { get; protected set; }

        /// <summary>
        /// Instance control per la colonna sottocommessa
        /// </summary>
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// InstanceControl per la colonna Dittainfragruppo
        /// </summary>
        public CodeControlDescriptor DittaInfragruppo { get; protected set; }

        /// <summary>
        /// InstanceControl per la colonna del contoAnalitico
        /// </summary>
        public CodeControlDescriptor RigheContabili_ContoAnalitico { get; protected set; }

        /// <summary>
        /// InstanceControl per la colonna CentroDiCosto
        /// </summary>
        public CodeControlDescriptor RigheContabili_CDC { get; protected set; }

        /// <summary>
        /// InstanceControl per la colonna SottocentroDiCosto
        /// </summary>
        public CodeControlDescriptor RigheContabili_SottoCDC { get; protected set; }
        #endregion " ControlDescriptors "

        #region " Fields "

        protected CardCommand cz;

        private String mMask = String.Empty;

        /// <summary>
        /// Variabile che memorizza se si vuole abilitare l'aggiornamento delle date di registrazione delle righe a seguito 
        /// modifica onDataChanged di DataRegistrazione prima nota
        /// </summary>
        protected bool mAggiornaDataRegistrazione;

        /// <summary>
        /// Variabile che fornisce la possibilità di gestire l'aggiornamento delle righe a seguito
        /// della modifica ad onDataChanged della data registrazione.
        /// In questo caso non viene fatto vedere il dialog che richiede il confermare se si vuole aggiornare la data delle rigche.
        /// </summary>
        protected bool mNonChiedereAggiornamentoDataRegistrazione;

        /// <summary>
        /// id della scadenza da cancellare
        /// </summary>
        private int mIdScadenzaRigaCancellata;
        #endregion " Fields "

        #region " Constructors "

        /// <summary>
        /// Default constructor
        /// </summary>
        public PrimeNoteManager()
        {
        }

        #endregion " Constructors "

        #region " Properties "

        /// <summary>
        /// Entity main della Prima Nota
        /// </summary>
        public PrimaNotaEntity Entity
        {
            get
            {
                // A main entity of another type yields null here.
                return mEntity as PrimaNotaEntity;
            }
        }

        #endregion " Properties "

        #region Metodi Virtuali

        /// <summary>
        /// Effettua i controlli relativi alla proprietà e alla causale se fiscalità agevolata
        /// </summary>
        /// <returns></returns>
        protected virtual Boolean CheckFiscalitaAgevolata()
        {
            // The base implementation imposes no restriction. Overrides add the property and
            // causale checks.
            return true;
        }

        /// <summary>
        /// viene chiamato quando si cambia la proprietà del documento
        /// </summary>
        /// <param name="codProprieta"></param>
        protected virtual void ImpostaInfoProprieta(String codProprieta)
        {
            // The base implementation only refreshes the numberings for the new property.
            RefreshNumerazioni();
        }

        /// <summary>
        /// viene chiamato quando si modifica la causale del documento
        /// </summary>
        /// <param name="codCausale"></param>
        protected virtual void ImpostaInfoCausale(String codCausale)
        {
           CausaliContabili entity = cz.AlbeTor.GetCausaliContabili(codCausale);

            Entity.SetCausale(entity, true);

            // TipoRegistroIva is read after SetCausale, so it reflects the new causale. For VAT
            // registers an empty document date defaults to the registration date.
            if (Entity.TipoRegistroIva != TipoRegistro.Nessuno && DBHelper.IsNullDate(Entity.DataDocumento))
            {
                Entity.DataDocumento = Entity.DataRegistrazione;
            }

            ImpostaAbilitazioneCondizionePagamento();

            RefreshNumerazioni();
        }

        /// <summary>
        /// Imposta la valuta del documento
        /// </summary>
        protected virtual void ImpostaInfoValutaDocumento()
        {
            if (Entity.CambioEDI.ValutaDocumento.IsValid)
            {
                // With per-row currency the rows may be in different currencies, so the header
                // format is a neutral six decimals with no symbol rather than one currency's
                // format.
                if (Entity.Impostazioni.DivisaSuRighe)
                {
                    base.FormatInfoList["Valuta"] = new FormatInfo() { DecimalNumber = 6, Symbol = "" };
                }
                else
                {
                    base.FormatInfoList["Valuta"] = Entity.CambioEDI.ValutaDocumento.FormatInfoValuta;
                }
                ImpostaVisibilitaColonneContabili();
            }
        }

        /// <summary>
        /// Viene valutata se si può cambiare la divisa in base alla scadenza di chiusura e ai parametri di gestione
        /// </summary>
        /// <param name="oldValue">Vecchia divisa di testata</param>
        /// <returns></returns>
        protected Boolean AllowChangeDivisa(String oldValue)
        {
            return AllowChangeDivisa(oldValue, 0, false);
        }

        /// <summary>
        /// Viene valutata se si può cambiare la divisa in base alla scadenza di chiusura e ai parametri di gestione
        /// </summary>
        /// <param name="oldValue">Vecchia divisa di testata</param>
        /// <param name="idScadenza">Id della scadenza di chiusura se gestita la divisa per riga</param>
        /// <param name="controllaScadenzeRiga">flag per il controllo scadenze di chiusura sulla riga</param>
        /// <returns></returns>
        protected Boolean AllowChangeDivisa(String oldValue, Int32 idScadenza, Boolean controllaScadenzeRiga)
        {
            //Non si può cambiare se ci sono scadenze di chiusura
            if (Entity.ScadenzeChiusura.Count() > 0)
            {
                // When controllaScadenzeRiga is true, only a closing due date on the given row
                // blocks the change. An idScadenza of 0 never blocks, even if the document has
                // closing due dates.
                if (controllaScadenzeRiga)
                {
                    if (idScadenza != default(Int32) && Entity.ScadenzeChiusura.Where(a => a.IdScadenza == idScadenza).Count() > 0)
                    {
                        base.ClientCommand.ShowUserMessage(new MessageItem("Sulla riga sono presenti scadenze di chiusura. Non è possibile effettuare l'aggiornamento", -1, MessageType.Warning));
                        return false;
                    }
                }
                else
                {
                    // When the row check is not requested, any closing due date in the document
                    // blocks the change. The single-argument overload always takes this path.
                    base.ClientCommand.ShowUserMessage(new MessageItem("Nel documento sono presenti scadenze di chiusura. Non è possibile effettuare l'aggiornamento", -1, MessageType.Warning));
                    return false;
                }
            }

            //Non si può cambiare se ci sono chiusure collegate
            if (Entity.ChiusureCollegate)
            {
                base.ClientCommand.ShowUserMessage(new MessageItem("Ci sono delle chiusure collegate alle scadenze di apertura. Non è possibile effettuare l'aggiornamento", -1, MessageType.Warning));
                return false;
            }

            return true;
        }

        /// <summary>
        /// viene chiamato quando avviene il cambio di divisa
        /// </summary>
        protected virtual void ImpostaInfoDivisa() 
        {
            ImpostaInfoDivisa(null);
        }

        /// <summary>
        /// viene chiamato quando avviene il cambio di divisa
        /// </summary>
        /// <param name="cambioNuovo"></param>
        protected virtual void ImpostaInfoDivisa(Cambio cambioNuovo)
        {
            ImpostaInfoDivisa(cambioNuovo, null);
        }

        /// <summary>
        /// viene chiamato quando avviene il cambio di divisa
        /// </summary>
        /// <param name="cambioNuovo"></param>
        /// <param name="rigacorrente">Riga su cui ricalcolare il cambio; se null vengono ricalcolate tutte le righe</param>
        protected virtual void ImpostaInfoDivisa(Cambio cambioNuovo, PrimaNotaRigaContabileBase rigacorrente)
        {
            // With no document currency nothing is deleted or recalculated.
            if (String.IsNullOrWhiteSpace(Entity.Divisa))
            {
                return;
            }

            //Elimino le scadenze di apertura e chiusura
            if (!Entity.ScadenzeManuali)
            {
                EliminaScadenzeAperturaChiusura();
            }

            //DivisaSuRighe, Documento e Righe nella stessa divisa
            if (!Entity.Impostazioni.DivisaSuRighe)
            {
                // Without per-row currency the caller's rate is discarded, so the document rate is
                // always looked up from Entity.Divisa at GetDataCambio().
                cambioNuovo = null;
                ImpostaCambio(cambioNuovo);

                // Row exchange values are recalculated without notifications, after SetCambio so
                // they use the new rate. The opening and closing due dates and the currency format
                // follow.
                RunWithoutNotification(() =>
                {
                    Entity.CalcolaCambiRighe();
                });
               
                Entity.CalcolaCambiScadenzeApertura();
                Entity.CalcolaCambiScadenzeChiusura();
                ImpostaInfoValutaDocumento();
            }
            //DivisaSuRighe
            else
            {
                // oldCodDivisa stays empty, so any row with a currency code gets a fresh rate
                // lookup in RicalcoaCambiRiga unless cambioNuovo is supplied.
                String oldCodDivisa = String.Empty;
                Cambio cambioDocumento = new Cambio(new Valuta(), new Valuta(), 0, Entity.DataRegistrazione, false);

                //Cambio sulla singola riga
                if (rigacorrente != null)
                {
                    RicalcoaCambiRiga(rigacorrente, oldCodDivisa, cambioNuovo);
                }
                //Cambio su tutte le righe
                else
                {
                    foreach (PrimaNotaRigaContabileBase riga in Entity.GetRigheContabili().OrderBy(a => a.CodiceDivisa))
                    {
                        RicalcoaCambiRiga(riga, oldCodDivisa, cambioNuovo);
                    }
                }

                Entity.CalcolaTotali();
            }
        }

        /// <summary>
        /// viene settato il cambio calcolandolo se non passato
        /// </summary>
        /// <param name="cambioNuovo"></param>
        protected void ImpostaCambio(Cambio cambioNuovo)
        {
            Cambio cambio;

            if (cambioNuovo == null)
            {
                // Without an explicit rate, the rate for the document currency is looked up at the
                // date returned by GetDataCambio().
                cambio = cz.AlbeTor.GetCambio(Entity.Divisa, GetDataCambio());
            }
            else
            {
                cambio = cambioNuovo;
            }

            Entity.SetCambio(cambio);
        }

        /// <summary>
        /// viene chiamato quando è cambiato il codice del pagamento
        /// </summary>
        /// <param name="oldCodPagamento"></param>
        protected virtual void ImpostaInfoPagamento(String oldCodPagamento)
        {
            if (!Entity.ScadenzeManuali && Entity.ScadenzeApertura.Count > 0)
            {
                MessageList lst = new MessageList();

                // With linked closings the due dates cannot be regenerated, so the previous
                // payment condition is restored after the warning.
                if (Entity.ChiusureCollegate)
                {
                    base.ClientCommand.ShowUserMessage(new MessageItem("Ci sono delle chiusure collegate alle scadenze di apertura. Non è possibile effettuare l'aggiornamento", -1, MessageType.Warning));
                    Entity.CondizionePagamento = oldCodPagamento;
                }
                else
                {
                    EliminaScadenzeAperturaChiusura();
                }
            }
        }

        /// <summary>
        /// Abilitazione controlli su divisa ed il fixing della testata
        /// </summary>
        protected void VisibilitaDivisaFixingTesta()
        {
            // With per-row currency both header currency and header fixing are read-only.
            // Otherwise the fixing is editable only when the document currency differs from the
            // base currency.
            ValutaDoc.IsReadOnly = Entity.Impostazioni.DivisaSuRighe;

            if (Entity.Impostazioni.DivisaSuRighe)
            {
                Fixing.IsReadOnly = Entity.Impostazioni.DivisaSuRighe;
            }
            else
            {
                //La divisa base del documento viene considerata di default
                if (Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current))
                {
                    Fixing.IsReadOnly = true;
                }
                else //La divisa base viene messa ad una certa relativamente alla divisa del documento
                {
                    Fixing.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// viene impostata la visibilità in base a se la prima nota in divisa
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneContabili()
        {
            // The hidden list is rebuilt from empty each time, so the column visibility depends
            // only on the current entity state.
            RigheContabili.HiddenColumns.Clear();

            //Mostro / Nascondo le colonne di DARE e AVERE nella valuta alternativa
            if (Entity.DocumentoInDivisa || Entity.Impostazioni.DivisaSuRighe)
            {
                RigheContabili.HiddenColumns.Remove("ImportoDareVB");
                RigheContabili.HiddenColumns.Remove("ImportoAvereVB");
            }
            else
            {
                RigheContabili.HiddenColumns.Add("ImportoDareVB");
                RigheContabili.HiddenColumns.Add("ImportoAvereVB");
            }

            SetColonneContabiliNascoste();
        }

        /// <summary>
        /// Viene chiamato quando vengono impostate le visibilità delle colonne delle righe contabili
        /// per permettere la personalizzazione
        /// </summary>
        protected virtual void SetColonneContabiliNascoste()
        {
            //Modulo M9
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)
                && (((!Entity.CausaleEDI.IsValid) && Entity.Impostazioni.ApriPrimeNoteConDettaglioConti) || Entity.CausaleEDI.DettaglioContiAnagrafici)
                && Entity.TipoDocumento != TipologiaDocumento.Nota)
            {
                RigheContabili.HiddenColumns.Add("InfoConto");
                RigheContabili.HiddenColumns.Add("Descrizione");
                RigheContabili.HiddenColumns.Remove("RagioneSociale");
                RigheContabili.HiddenColumns.Remove("CodiceConto");
                RigheContabili.HiddenColumns.Remove("DescrizioneContoContabile");
            }
            else
            {
                RigheContabili.HiddenColumns.Add("RagioneSociale");
                RigheContabili.HiddenColumns.Add("CodiceConto");
                RigheContabili.HiddenColumns.Add("DescrizioneContoContabile");
                RigheContabili.HiddenColumns.Remove("InfoConto");
                RigheContabili.HiddenColumns.Remove("Descrizione");
            }

            // The currency column shows only with per-row currency. The fixing column also needs
            // per-row fixing.
            if (Entity.Impostazioni.DivisaSuRighe)
            {
                RigheContabili.HiddenColumns.Remove("CodiceDivisa");
                if (Entity.Impostazioni.FixingSuRighe)
                {
                    RigheContabili.HiddenColumns.Remove("Fixing");
                }
                else
                {
                    RigheContabili.HiddenColumns.Add("Fixing");
                }
            }
            else
            {
                RigheContabili.HiddenColumns.Add("CodiceDivisa");
                RigheContabili.HiddenColumns.Add("Fixing");
            }

            //Modulo M15 (Code M15)
            if (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && Entity.Infragruppo)
            {
                RigheContabili.HiddenColumns.Remove("CodAzienda");
            }
            else
            {
                RigheContabili.HiddenColumns.Add("CodAzienda");
            }

            // Called last, so its add and remove calls on the analytic columns are applied after
            // all the others.
            SetColonneAnaliticheNascoste();
        }

        /// <summary>
        /// (Code M9)
        /// </summary>
        protected void SetColonneAnaliticheNascoste()
        {
            // Analytic columns are shown only for these linked document types, and only when CDC
            // movements are generated and CDC details are requested.
            bool tipologiaDocumenti = (Entity.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumentoCollegato == TipologiaDocumento.DDTEmesso ||
                 Entity.TipoDocumentoCollegato == TipologiaDocumento.Nota || Entity.TipoDocumentoCollegato == TipologiaDocumento.Nessuno);

            if (Entity.GeneraMovimentoCentroDiCosto && Entity.DettagliCdc && tipologiaDocumenti)
            {
                RigheContabili.HiddenColumns.Remove("CentroDiCosto");
                RigheContabili.HiddenColumns.Remove("SottocentroDiCosto");
                RigheContabili.HiddenColumns.Remove("ContoAnalitico");
                RigheContabili.HiddenColumns.Remove("DescrizioneContoAnalitico");
            }
            else
            {
                RigheContabili.HiddenColumns.Add("CentroDiCosto");
                RigheContabili.HiddenColumns.Add("SottocentroDiCosto");
                RigheContabili.HiddenColumns.Add("ContoAnalitico");
                RigheContabili.HiddenColumns.Add("DescrizioneContoAnalitico");
            }
        }

        /// <summary>
        /// viene aggiornata la data documento
        /// </summary>
        protected virtual void AggiornaDataDocumento(DateTime oldDataDocumento)
        {
            // An empty document date leaves due dates, fixing and closings untouched.
            if (DBHelper.IsNullDate(Entity.DataDocumento))
            {
                return;
            }

            //Cambiata la data documento: eliminiamo le scadenze (se non hanno delle chiusure collegate o sono state modificate manualmente)
            if (!Entity.ChiusureCollegate && DBHelper.IsNullDate(Entity.DataManualeCalcoloScadenze) && !Entity.ScadenzeManuali && Entity.ScadenzeApertura.Count > 0)
            {
                EliminaScadenzeAperturaChiusura();
            }

            //Fixing:
            ParametriAziendaContabili Rgp = cz.AlbeTor.GetParametriAziendaContabili();
            Boolean ricalcolaCambValuta = Rgp.DataCambioDaDataDocumento;

            // The fixing is recalculated only when the company parameter ties the rate date to the
            // document date. Also required is a document currency other than the base one, or
            // per-row currency.
            if ((Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) || Entity.Impostazioni.DivisaSuRighe) && ricalcolaCambValuta)
            {
                AggiornaFixing();
            }

            //Date scadenze
            if (Entity.ScadenzeChiusura.Count() > 0)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("E' cambiata la data documento. Si vuole modificare la data delle scadenze di chiusura?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    // On Yes every closing due date takes the new document date. On No they keep
                    // their dates.
                    Entity.ScadenzeChiusura.ToList().ForEach(a =>
                    {
                        a.DataScadenza = Entity.DataDocumento;
                    });
                }
            }
        }

        /// <summary>
        /// aggiorna la data manuale di calcolo delle scadenze
        /// </summary>
        /// <param name="oldDataManualeCalcoloScadenze"></param>
        private void AggiornaDataManualeCalcoloScadenze(DateTime oldDataManualeCalcoloScadenze)
        {
            //Cambiata la data manuale calcolo scadenze: eliminiamo le scadenze (se non hanno delle chiusure collegate o sono state modificate manualmente)
            if (DBHelper.IsNullDate(Entity.DataManualeCalcoloScadenze))
            {
                return;
            }

            if (!Entity.ChiusureCollegate && !Entity.ScadenzeManuali && Entity.ScadenzeApertura.Count > 0)
            {
                EliminaScadenzeAperturaChiusura();
            }
        }

        /// <summary>
        /// viene controllata la causale contabile
        /// </summary>
        /// <param name="codCausale"></param>
        /// <returns></returns>
        protected virtual MessageList CheckCausale(String codCausale)
        {
            // The base implementation returns an empty list, meaning no objections to the causale.
            MessageList lst = new MessageList();

            return lst;
        }

        /// <summary>
        /// Controllo se sono modificabili le colonne
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void RigheContabili_BeforeDataEdit(BeforeDataEditArg arg)
        {
            PrimaNotaRigaContabileBase riga = arg.CurrentItem as PrimaNotaRigaContabileBase;

            switch (arg.Property)
            {
                case "ImportoDare":
                case "ImportoDareVB":
                    // Debit and credit are mutually exclusive on a row. Either amount in base or
                    // alternate currency being non-zero blocks the other side.
                    if (riga.ImportoAvere != 0 || riga.ImportoAvereVB != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire importo in Dare: eliminare prima quello in Avere", -1);
                        return;
                    }
                    break;
                case "ImportoAvere":
                case "ImportoAvereVB":
                    if (riga.ImportoDare != 0 || riga.ImportoDareVB != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile inserire importo in Avere: eliminare prima quello in Dare", -1);
                        return;
                    }
                    break;
                case "Descrizione":
                    // Descrizione is always read-only, since it only decodes the account chosen
                    // through the C/F and Info Conto columns.
                    arg.CancelMessage = new TextItem("Colonna di decodifica: usare le colonne C/F e Info Conto per inserire le informazioni corrette", -1);
                    return;
                case "RagioneSociale":
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna)
                    {
                        arg.CancelMessage = new TextItem("La riga non può accettare conti di tipo Cliente/Fornitore", -1);
                        return;
                    }
                    else
                    {
                        if (riga.IdScadenza != 0)
                        {
                            arg.CancelMessage = new TextItem("Impossibile modificare il Cliente/Fornitore: esiste una scadenza collegata", -1);
                            return;
                        }
                    }
                    break;
                case "Partita":
                    // The match is on IdScadenza against closing due dates only, so editing the
                    // partita stays allowed for rows linked to opening due dates.
                    if (Entity.ScadenzeChiusura.FirstOrDefault(a => a.IdScadenza == riga.IdScadenza) != null)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare la partita: si riferisce ad una scadenza di chiusura", -1);
                        return;
                    }
                    break;
                case "CodiceConto":
                    // No return here. If the row is also a cash register row, the cassa message
                    // below replaces this one and the edit is cancelled either way.
                    if (riga.IdScadenza != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il conto della riga: esiste una scadenza collegata", -1);
                    }
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il conto della riga per le casse corrispettivi", -1);
                        return;
                    }
                    break;
                case "InfoConto":
                    if (riga.IdScadenza != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il conto della riga: esiste una scadenza collegata", -1);
                        return;
                    }
                    break;
                case "TipoAnagrafica":
                    // The row type can be changed only while both the account code and the
                    // registry id are still empty.
                    if (!String.IsNullOrWhiteSpace(riga.CodiceConto) || riga.IdAnagrafica != 0)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare la tipologia della riga se è già stato inserito il codice conto", -1);
                        return;
                    }
                    break;
                case "Fixing":
                    if (String.IsNullOrEmpty(riga.CodiceConto))
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il fixing della riga se non è ancora stato inserito il codice conto", -1);
                        return;
                    }
                    break;
                case "CodiceDivisa":
                    if (String.IsNullOrEmpty(riga.CodiceConto))
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare la divisa della riga se non è ancora stato inserito il codice conto", -1);
                        return;
                    }
                    break;
                case "CodAzienda":
                    if (riga.TipoRiga == TipoRigaPrimaNota.AccontoCassaCorrispettivi)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare il codice azienda", -1);
                        return;
                    }
                    break;
                case "CentroDiCosto":
                case "ContoAnalitico":
                case "SottocentroDiCosto":
                    // The analytic columns are editable only when the row's account generates CDC
                    // analytic entries. The cancel message is set without return, which is
                    // equivalent here because the switch ends.
                    if (!riga.GeneraMovimentoAnaliticoCDC)
                    {
                        arg.CancelMessage = new TextItem("Impossibile modificare i dati analitici: il conto contabile non genera analitica per CDC", -1);
                    }
                    break;
            }
        }

        /// <summary>
        /// calcola il fixing richiamando lo Script
        /// </summary>
        private void CalcolaFixing()
        {
            // The fixing dialog applies only to single-currency documents in a currency other than
            // the base one. With per-row currency the rate lives on the rows.
            if (!Entity.Impostazioni.DivisaSuRighe && Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
            {
                DatiFixingParamEntity param = new DatiFixingParamEntity();
                param.Divisa = Entity.Divisa;
                param.DataFixing = GetDataCambio();
                param.FixingDocumento = Entity.Fixing;
                param.ControlloPropagazione = true;

                DatiFixingResultEntity result = ClientCommand.ShowModal<DatiFixingResultEntity>("RicalcolaFixing", null, null, param, false);

                // A null result leaves the fixing unchanged. Otherwise the fixing handler is
                // invoked explicitly after assigning the new value.
                if (result != null)
                {
                    Entity.Fixing = result.NuovoFixing;
                    OnDataChanged_Fixing();
                }
            }
        }

        /// <summary>
        /// Ricalcola i cambi della riga corrente e di tutte le scadenze ad essa legate
        /// </summary>
        /// <param name="riga">Riga da ricalcolare</param>
        /// <param name="oldCodDivisa">Vecchia divisa impostata sulla riga</param>
        /// <param name="cambioDocumento">Cambio da copiare sulla riga</param>
        private void RicalcoaCambiRiga(PrimaNotaRigaContabileBase riga, String oldCodDivisa, Cambio cambioDocumento)
        {
            // The reassignment of cambioDocumento is local to this call. When no rate is passed
            // in, each row in the loop looks up its own rate from its currency and
            // GetDataCambio(). When a rate is passed in, every row receives that same rate.
            if (riga.CodiceDivisa != oldCodDivisa && cambioDocumento == null)
            {
                cambioDocumento = cz.AlbeTor.GetCambio(riga.CodiceDivisa, GetDataCambio());
            }

            // The per-row rate is set first, and the row's amounts and its linked opening and
            // closing due dates are then recalculated from it. Only due dates whose IdScadenza
            // matches the row are touched.
            riga.SetCambioRiga(cambioDocumento);
            Entity.CalcolaCambioRigaContabile(riga);
            Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), cambioDocumento);
            Entity.CalcolaCambiScadenzeRiga(Entity.ScadenzeChiusura.Where(a => a.IdScadenza == riga.IdScadenza).ToList(), cambioDocumento);
        }

        /// <summary>
        /// Viene verificata la presenza di scadenze di apertura e chiusura e viene data la possibilità di rigenerarle
        /// se ci sono state modifiche manuali
        /// </summary>
        private void EliminaScadenzeAperturaChiusura()
        {
            // If any opening due date was edited by hand (amount, date, note, document date or
            // number), the user must confirm. Answering No keeps every due date. With no manual
            // edits they are deleted without asking.
            if (Entity.ScadenzeApertura.Where(a => a.ImportoModificato || a.DataModificata || a.AnnotazioneModificata || a.DataDocumentoModificata || a.NumeroDocumentoModificato).Count() > 0)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("Le scadenze sono state modificate manualmente. Rigenerarle?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                {
                    EliminaScadenze();
                }
            }
            else
            {
                EliminaScadenze();
            }
        }

        private void EliminaScadenze()
        {
            // The list is copied before the loop because opening due dates are removed from the
            // collection while it is being iterated.
            foreach (RigaScadenza riga in Entity.ScadenzeApertura.ToList())
            {
                Entity.ScadenzeApertura.Remove(riga);
                // Closing due dates belong to an opening one when both LinkApertura and
                // RataApertura match. They are removed together with it.
                List<RigaScadenza> chiusura = Entity.ScadenzeChiusura.Where(a => a.LinkApertura == riga.IdScadenza && a.RataApertura == riga.RataApertura).ToList();

                if (chiusura != null)
                {
                    foreach (RigaScadenza rigaChiusura in chiusura)
                    {
                        Entity.ScadenzeChiusura.Remove(rigaChiusura);
                        // Only the first ledger row carrying that closing IdScadenza is unlinked.
                        // Its IdScadenza is reset to 0 so it no longer points at a removed due
                        // date.
                        PrimaNotaRigaContabileBase rigaContabile = Entity.GetRigheContabili().Where(a => a.TipoScadenzaCollegata == TipoRata.Chiusura && a.IdScadenza == rigaChiusura.IdScadenza).FirstOrDefault();
                        if (rigaContabile != null)
                        {
                            rigaContabile.IdScadenza = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// viene chiamata quando cambia la data del documento o il fixing per il ricalcolo delle scadenze e cambi
        /// </summary>
        protected void CalcolaCambiScadenze()
        {            
            Entity.CalcolaCambiScadenzeApertura();
            Entity.CalcolaCambiScadenzeChiusura();
        }
        
        #endregion
    }
}
