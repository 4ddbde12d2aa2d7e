using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using Pellarex.Common;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    #region public class 'MovimentiCespitiManager'
    /// <summary>
    /// Classe di tipo Manager per il Movimenti Cespiti.
    /// </summary>
    public class MovimentiCespitiManager : UIManagerBase
    {
        #region Campi ed elementi di servizio

        /// <summary>
        /// Istanza del Command del server per l'interazione
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public MovimentiCespitiManager()
            : base()
        {
        }

        #endregion

        #region Control Descriptor

        /// <summary>
        /// Anagrafica Operativa
        /// </summary>
        public CodeControlDescriptor IdAnagrafica
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// Numerazione documento
        /// </summary>
        public CodeControlDescriptor CodClasse
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore delle righe movimento
        /// </summary>
        public GridControlDescriptor RigheMovimento
        {
            get;
            protected set;
        }

        /// <summary>
        /// Descrittore delle righe movimento colonna Cespite (CodeControlDescriptor per gestire viewname)
        /// </summary>
        public CodeControlDescriptor RigheMovimento_CodCespite
        {
            get;
            protected set;
        }

        /// <summary>
        /// Data Documento
        /// </summary>
        public DateControlDescriptor DataDocumento
        {
            get;
            protected set;
        }


        #endregion

        #region Alias

        /// <summary>
        /// Alias per Entity
        /// </summary>
        public new MovimentiCespitiEntity Entity
        {
            get { return (MovimentiCespitiEntity)this.mEntity; }
        }

        #endregion

        #region Eventi

        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            // The server command is created first because AlbeTor lookups in the change
            // handlers go through it.
            this.mServerCommand = base.CreateCommand<CardCommand>();
            // gestione della sorgente dati dei descrittori di controllo
            this.IdAnagrafica.ViewName = "AnagraficaClienti"; //di default imposto AnagraficaClienti
            this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            this.CodClasse.ViewName = "NumerazioneCespiti";

            // The asset column browses assets in depreciation, the same source used when a code is
            // typed in the row.
            this.RigheMovimento_CodCespite.ViewName = "CespitiInAmm";

            

            #region Eventi sulla griglia
            // Edit and delete rules for rows are enforced here, before the grid applies the
            // change.
            this.RigheMovimento.BeforeDataEdit = this.RigheMovimento_BeforeDataEdit;
            this.RigheMovimento.BeforeDelete = this.RigheMovimento_BeforeDelete;
            #endregion

            #region Definizione da codice dell'impostazione del filtro sulla proprietà

            // Filters are attached in code because they depend on values of the current document
            // and row.
            this.CodClasse.BrowserFilter = this.CodClasse_BrowserFilter;

            this.RigheMovimento_CodCespite.BrowserFilter = this.RigheMovimento_CodCespite_BrowserFilter;

            #endregion


        }

        #region Eventi sul filtro

        /// <summary>
        /// Restricts the asset browser for the current row: with causale SPND only assets of
        /// category SPND are offered, otherwise no extra filter is added.
        /// </summary>
        private void RigheMovimento_CodCespite_BrowserFilter(BrowserFilterArg arg)
        {
            // con causale SPND il cespite deve essere della categoria SPND
            if (((RigaMovimento)this.RigheMovimento.CurrentItem).Causale == "SPND")
            {
                arg.Filters.Add(new DataParameter("CodCategoria", "CodCategoria", null, DataType.String, Operator.Equal, "SPND"));
            }           
        }

        /// <summary>
        /// Numbering must belong to the exercise of the registration year, so changing
        /// DataRegistrazione changes which numberings can be chosen.
        /// </summary>
        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // la numerazione deve essere dell'esercizio della data di registrazione
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.DataRegistrazione.Year));           
        }

        #endregion

        #region Eventi sulla griglia

        /// <summary>
        /// Serials tied to a disposal row are removed together with the row, so none stays linked
        /// to a row that no longer exists.
        /// </summary>
        private void RigheMovimento_BeforeDelete(BeforeDeleteArg arg)
        {
            var currRiga = arg.CurrentItem as RigaMovimento;

            // se era una riga di dismissione cancello le matricole
            if (currRiga.RigaDismissione)
            {
                this.Entity.CancellaMatricole(currRiga);
            }
        }

        /// <summary>
        /// Rules for which row columns may be edited; setting CancelMessage refuses the edit and
        /// shows its text.
        /// </summary>
        private void RigheMovimento_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var currRiga = arg.CurrentItem as RigaMovimento;

            switch (arg.Property)
            {
                // SE MODIFICATA LA DESCRIZIONE O LA DESCRIZIONE CAUSALE NON PERMETTO DI DIRIGE
                case "DescrizioneCespite":              
                // Description columns are decoded from the codes and are never typed directly.
                case "DescrizioneCausale":
                    arg.CancelMessage = new TextItem("Colonna di decodifica: usare la colonna Cespite per inserire le informazioni corrette");
                    break;

                // IL CAMPO CODCESPITE NON DEVE POTER ESSERE MODIFICATO SE RIGA DI DISMISSIONE E CE SONO LE MATRICOLE COLLEGATE 
                case "CodCespite":
                    // An empty asset code can always be set.
                    if (string.IsNullOrWhiteSpace(currRiga.CodCespite))
                        break;
                    // A material-asset disposal row with a nonzero quantity already has serials
                    // attached, so its asset cannot change.
                    if (currRiga.RigaDismissione && currRiga.Quantita != 0 && currRiga.TipoCespite == TipologiaCespite.Materiale)
                        arg.CancelMessage = new TextItem("Riga di dismissione con collegate le matricole. Non è possibile variare il campo");
                    break;

                case "Causale":
                case "Quantita":
                    // Se non impostato il cespite non può modificare nessun'altra proprietà
                    if (string.IsNullOrWhiteSpace(currRiga.CodCespite))
                    {
                        arg.CancelMessage = new TextItem("Impostare il codice cespite");
                        break;
                    }

                    // se era una riga di dismissione e DismissioneAutomaticaMatricole  false, cespite con matricola non posso variare la quantità 
                    // o il codice causale

                    if (currRiga.RigaDismissione && !Entity.DismissioneAutomaticaMatricole && currRiga.TipoCespite == TipologiaCespite.Materiale)
                        arg.CancelMessage = new TextItem("Riga di dismissione con collegate le matricole. Non è possibile variare il campo");

                    break;

                case "ValoreCivilistico":
                    // Se non impostato il cespite non posso modificare nessun'altra proprietà
                    if (string.IsNullOrWhiteSpace(currRiga.CodCespite))
                    {
                        arg.CancelMessage = new TextItem("Impostare il codice cespite");
                        break;
                    }

                    // se il cespite non gestisce l'ammortamento civilisitico uguale a quello fiscale non posso 
                    // permettere di modificare il valore civilistico


                    if (!currRiga.AbilitaAmmortamentoCivilistico)
                    {
                        arg.CancelMessage = new TextItem("Il cespite gestisce l'ammortamento civilistico uguale a quello fiscale. Non è possibile variare il campo");
                    }

                    // se è una riga di acquisto non posso inserire un valore civilistico diverso dal fiscale
                    if (currRiga.RigaAcquisto)
                        arg.CancelMessage = new TextItem("Non è possibile inserire un valore di acquisto civilistico diverso dal fiscale");

                    break;

                case "ValoreFiscale":

                    // The fiscal value needs a causale, because OnDataSlaveChanged reads the
                    // causale to decide whether the civil value follows.
                    if (string.IsNullOrWhiteSpace(currRiga.Causale))
                        arg.CancelMessage = new TextItem("Impostare la causale");

                    break;

            }


        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // With no counterparty type the lookup is locked; the view name is restored from the
            // saved type.
            this.IdAnagrafica.IsReadOnly = this.Entity.TipoControparte == TipoAnagraficaOperativa.Nessuna;

            this.ImpostaViewNameControparte();
        }

        #endregion

        /// <summary>
        /// Post-processing dopo la modifica di una proprietà della Testata
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "TipoControparte":

                    // The previous id belongs to the other registry, so it is reset to 0 whenever
                    // the counterparty type changes.
                    this.IdAnagrafica.IsReadOnly = this.Entity.TipoControparte == TipoAnagraficaOperativa.Nessuna;
                    this.Entity.IdAnagrafica = 0;
                    this.ImpostaViewNameControparte();
                    break;

                case "Classe":

                    this.AssegnaNumerazione();
                    break;

                case "DataRegistrazione":

                    // An emptied registration date falls back to the application date, so the
                    // exercise lookup below always has a date.
                    if (DBHelper.IsNullDate(Entity.DataRegistrazione))
                    {
                        Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
                    }

                    // The old exercise is read before SetEsercizioEDI replaces it; numbering is
                    // reassigned only when the exercise code really changes.
                    short currEsercizio = Entity.EsercizioEDI.CodiceEsercizio;
                    Entity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione));

                    if (currEsercizio != Entity.EsercizioEDI.CodiceEsercizio)
                    {
                        AssegnaNumerazione();
                    }
                    break;
            }
        }

        /// <summary>
        /// Post processing dopo la modifica di una proprietò in un record delle righe
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var currRiga = e.CurrentItem as RigaMovimento;

            switch (e.Property)
            {
                // se la causale non gestisce la quota persa il valore civilistico segue il fiscale
                case "ValoreFiscale":

                    // When the causale does not manage lost quota, the civil value is kept equal
                    // to the fiscal one; an invalid causale leaves it as it is.
                    var causale = AlbeTorCommon.GetCausaleCespite(mServerCommand.AlbeTor, currRiga.Causale);

                    if (causale.IsValid && causale.AzioneQuotaPersa != Segno.Positivo)
                    {
                        currRiga.ValoreCivilistico = currRiga.ValoreFiscale;
                        break;
                    }

                    break;

                case "Causale":

                    var causaleC = AlbeTorCommon.GetCausaleCespite(mServerCommand.AlbeTor, currRiga.Causale);

                    // A row is a disposal or purchase row when the causale's sign for that
                    // quantity is Piu; the edit rules and the serial action read these flags.
                    currRiga.RigaDismissione = causaleC.AzioneQuotaDismessa== Segno.Positivo;
                    currRiga.RigaAcquisto = causaleC.AzioneQtaAcquisto == Segno.Positivo;                   
                    currRiga.DescrizioneCausale = causaleC.Descrizione;

                    break;

                case "CodCespite":

                    // Asset data is copied onto the row so the edit rules and OnAllowAction can
                    // check type and civil flag without another lookup.
                    var cespite = AlbeTorCespiti.GetCespitiInAmmortamento(mServerCommand.AlbeTor, currRiga.CodCespite) ;

                    if (cespite.IsValid)
                    {
                        currRiga.DescrizioneCespite = cespite.Descrizione;

                        currRiga.AbilitaAmmortamentoCivilistico = cespite.AbilitaAmmortamentoCivilistico;
                        currRiga.CategoriaEDI = cespite.CategoriaEDI;
                        currRiga.TipoCespite = cespite.CategoriaEDI.TipoCespite;
                        currRiga.CodiceAnagrafica = cespite.CodiceAnagrafica;
                        currRiga.Classe = cespite.Classe;
                        currRiga.SottoClasse = cespite.SottoClasse;
                    }
                    else
                    {
                        // An unknown code clears only the description and the civil-depreciation
                        // flag.
                        currRiga.DescrizioneCespite = string.Empty;
                        currRiga.AbilitaAmmortamentoCivilistico = false;
                        break;
                    }

                    break;
            }
        }

        #endregion

        #region Action

        /// <summary>
        /// Evento OnAction
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "CMDismettiMatricola")
            {
                var currRiga = this.RigheMovimento.CurrentItem as RigaMovimento;
                this.EseguiDismissioneMatricola(currRiga);
            }
        }

        /// <summary>
        /// Serial disposal is offered only on an editable document with manual serial disposal, on
        /// a disposal row with a material asset.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            var currRiga = this.RigheMovimento.CurrentItem as RigaMovimento;

            if (action == "CMDismettiMatricola")
            {
                // CategoriaEDI is checked for null before it is read in the return expression.
                if (currRiga == null 
                    || this.Entity.EntityState == CardEntityState.None
                    || this.Entity.DismissioneAutomaticaMatricole
                    || currRiga.CategoriaEDI == null)
                {
                    return false;
                }

                return currRiga.RigaDismissione
                    && !string.IsNullOrWhiteSpace(currRiga.CodCespite)
                    && currRiga.CategoriaEDI.TipoCespite == TipologiaCespite.Materiale;
            }

            return base.OnAllowAction(action);
        }

        #endregion

        #region Methods

        /// <summary>
        /// For TipoAnagraficaOperativa.Nessuna the view name is left unchanged, since the field is
        /// read-only then.
        /// </summary>
        private void ImpostaViewNameControparte()
        {
            switch (this.Entity.TipoControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaClienti";
                        break;
                    }

                case TipoAnagraficaOperativa.Fornitore:
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                        break;
                    }
            }
        }

        /// <summary>
        /// Se seleziona una riga di dimissione da un documento di trasporto
        /// vanno proposte le matricole selezionate dismesse
        /// </summary>
        /// <param name="riga"></param>
        private void EseguiDismissioneMatricola(RigaMovimento riga)
        {                             
            // istanzio i parametri per il modal
            var param = new DismissioneMatricoleCespitiParamEntity
            {
                Cespite = riga.CodCespite,
                QuantitaDismessa = riga.Quantita,     
                IdRiga = riga.IdRiga,
                IdMovCespite = this.Entity.IdMovCespite,
                RigheMatricoleMovimento = new ObservableList<RigaMatricoleCespiti>(this.Entity.MatricoleCespiti.Where(a => a.IdRigaDismissioneCespite == riga.IdRiga).ToList()),
            };


            var result = this.ClientCommand.ShowModal<RigheMatricoleResult>("DismissioneMatricoleCespiti", null, null, param, this.Entity.EntityState == CardEntityState.None);

            // A null result leaves the serials and quantity untouched.
            if (result != null)
            {
                this.Entity.SetMatricoleMovimento(result.RigheMatricoleNuove, riga.IdRiga);
                riga.Quantita = result.QuantitaDismessa; 
            }
        }

        /// <summary>
        /// The protocol takes the last number of the numbering for the registration date, family,
        /// register and code; an invalid numbering leaves Protocollo unchanged.
        /// </summary>
        private void AssegnaNumerazione()
        {
            var num = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, TipologiaDocumento.MovimentoCespiteManuale, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.CodiceNumerazione);

            if (num.IsValid)
            {
                Entity.Protocollo = num.UltimoNumero;
            }
        }
        #endregion
    }
    #endregion Gestione Movimenti Cespiti
}
