using System;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore della videata "ProprietaPrimeNoteDoc".
    /// </summary>
    public class ProprietaPrimeNoteDocManager : ProprietaPrimeNoteManager
    {
        #region costruttori
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        public ProprietaPrimeNoteDocManager()
        {

        }

        #endregion

        /// <summary>
        /// Ottiene l'entity di tipo ProprietaPrimeNoteEntity.
        /// </summary>
        public ProprietaPrimeNoteEntity Entity
        =>  mEntity as ProprietaPrimeNoteEntity;


        #region Dichiarazioni

        /// <summary>
        /// Riferimento al controllo Causali
        /// </summary>
        public CodeControlDescriptor Causali { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaliCespiti
        /// </summary>
        public CodeControlDescriptor CausaliCespiti { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleContributoConcedente
        /// </summary>
        public CodeControlDescriptor CausaleContributoConcedente { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleDurataConcessione
        /// </summary>
        public CodeControlDescriptor CausaleDurataConcessione { get; protected set; }

        /// <summary>
        /// Riferimento al controllo ClasseCespiti
        /// </summary>
        public CodeControlDescriptor ClasseCespiti { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleAutofattura
        /// </summary>
        public CodeControlDescriptor CausaleAutofattura { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleAutofatturaNC
        /// </summary>
        public CodeControlDescriptor CausaleAutofatturaNC { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleAnaliticaCosti
        /// </summary>
        public CodeControlDescriptor CausaleAnaliticaCosti { get; protected set; }

        /// <summary>
        /// Riferimento al controllo CausaleAnaliticaRicavi
        /// </summary>
        public CodeControlDescriptor CausaleAnaliticaRicavi { get; protected set; }

        /// <summary>
        /// Riferimento al controllo SezionaleIvaDefinitivo
        /// </summary>
        public CodeControlDescriptor SezionaleIvaDefinitivo { get; protected set; }

        #endregion

        /// <summary>
        /// Reperisce la descrizione dei controlli, imposta le proprietà e i
        /// gestori degli eventi.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            Causali.ViewName = "CausaliContabili";
            Causali.BrowserFilter = Causali_BrowserFilter;

            // These two controls are inherited. Four lookups share the CausaliContabili view and
            // differ only by their filters.
            CausaliFatturazioneElettronica.ViewName = "CausaliContabili";
            CausaleNDElettronica.ViewName = "CausaliContabili";
            CausaleAutofattura.ViewName = "CausaliContabili";
            CausaleAutofatturaNC.ViewName = "CausaliContabili";
            CausaliFatturazioneElettronica.BrowserFilter = CausaliFatturazioneElettronica_BrowserFilter;
            CausaleNDElettronica.BrowserFilter = CausaleNDElettronica_BrowserFilter;
            CausaleAutofattura.BrowserFilter = CausaleAutofattura_BrowserFilter;
            CausaleAutofatturaNC.BrowserFilter = CausaleAutofatturaNC_BrowserFilter;

            CausaliCespiti.ViewName  = "CausaliCespiti";
            CausaliCespiti.BrowserFilter = CausaliCespiti_BrowserFilter;
            CausaleContributoConcedente.ViewName  = "CausaliCespiti";
            CausaleContributoConcedente.BrowserFilter = CausaleContributoConcedente_BrowserFilter;
            CausaleDurataConcessione.ViewName  = "CausaliCespiti";
            CausaleDurataConcessione.BrowserFilter = CausaleDurataConcessione_BrowserFilter;

            ClasseCespiti.ViewName  = "NumerazioneCespiti";
            ClasseCespiti.BrowserFilter = ClasseCespiti_BrowserFilter;

            SezionaleIvaDefinitivo.ViewName = "SezionaliIva";
            SezionaleIvaDefinitivo.BrowserFilter = SezionaleIvaDefinitivo_BrowserFilter;

            CausaleAnaliticaCosti.ViewName = "CausaliAnaMovCommesse";
            CausaleAnaliticaCosti.BrowserFilter = CausaleAnaliticaCosti_BrowserFilter;

            CausaleAnaliticaRicavi.ViewName = "CausaliAnaMovCommesse";
            CausaleAnaliticaRicavi.BrowserFilter = CausaleAnaliticaRicavi_BrowserFilter;
        }


        #region Gestione browser Causali
        /// <summary>
        /// Gestisce il browser delle causali filtrando in base al tipo operazione E
        /// </summary>
        private void Causali_BrowserFilter(BrowserFilterArg arg)
        {
            // Only causals whose operation is Emissione can be chosen.
            arg.Filters.Add(new DataParameter(nameof(Tabelle.CausaliContabiliEntity.Operazione), nameof(Tabelle.CausaliContabiliEntity.Operazione), null, DataType.Int, EstroAF.Operator.Equal,OperazioneContabile.Normale));
        }

        /// <summary>
        /// Gestisce il browser delle classi cespiti filtrando per l'esercizio della data applicazione
        /// </summary>
        private void ClasseCespiti_BrowserFilter(BrowserFilterArg arg)
        {
            // The fiscal year filter follows the year of the user's application date, not the
            // system clock.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, EstroAF.Operator.Equal, (short)EstroAF.UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Gestisce il browser delle CausaliCespiti trovando solo quelle con OpeDurataConcessioneIniz uguale a uno
        /// </summary>
        private void CausaleDurataConcessione_BrowserFilter(BrowserFilterArg  arg)
        {
            // nameof only yields the member name. The filter works on a column with this name in
            // the CausaliCespiti view.
            arg.Filters.Add(new DataParameter(nameof(Cespiti.CausaliCespitiEntity.OpeDurataConcessioneIniz), nameof(Cespiti.CausaliCespitiEntity.OpeDurataConcessioneIniz), null, DataType.Int, EstroAF.Operator.Equal, 1));
        }

        /// <summary>
        /// Gestisce il browser delle CausaliCespiti trovando solo quelle con OpeContributoConcedenteIniz uguale a uno
        /// </summary>
        private void CausaleContributoConcedente_BrowserFilter(BrowserFilterArg  arg)
        {
            arg.Filters.Add(new DataParameter(nameof(Cespiti.CausaliCespitiEntity.OpeContributoConcedenteIniz), nameof(Cespiti.CausaliCespitiEntity.OpeContributoConcedenteIniz), null, DataType.Int, EstroAF.Operator.Equal, 1));
        }

        /// <summary>
        /// Gestisce il browser delle CausaliCespiti trovando solo quelle con quantità di acquisizione uguale a uno
        /// </summary>
        private void CausaliCespiti_BrowserFilter(BrowserFilterArg filter)
        {
            // Only causals with QtaAcquisizione equal to 1 are listed.
            filter.Filters.Add(new DataParameter("QtaAcquisizione", "QtaAcquisizione", null, DataType.Int, EstroAF.Operator.Equal, 1));
        }
        private void CausaliFatturazioneElettronica_BrowserFilter(BrowserFilterArg arg)
        {
            // Both the electronic invoice causal and the electronic debit note causal are limited
            // to the purchase register.
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Acquisti));
        }
        private void CausaleNDElettronica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Acquisti));
        }
        private void CausaleAutofattura_BrowserFilter(BrowserFilterArg arg)
        {
            // Self-invoices take sales-register causals for customers whose VAT sign is not -1.
            // The credit-note filter below takes exactly sign -1, so the two lists do not overlap.
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Fatture));
            arg.Filters.Add(new DataParameter("SegnoIVA", "SegnoIVA", null, DataType.Int, EstroAF.Operator.NotEqual, -1));
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", null, DataType.Int, EstroAF.Operator.Equal, TipoAnagraficaOperativa.Cliente));
        }
        private void CausaleAutofatturaNC_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Fatture));
            arg.Filters.Add(new DataParameter("SegnoIVA", "SegnoIVA", null, DataType.Int, EstroAF.Operator.Equal, -1));
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", null, DataType.Int, EstroAF.Operator.Equal, TipoAnagraficaOperativa.Cliente));
        }
        #endregion

        /// <summary>
        /// Gestisce il browser delle causali di ripartizione tipo ricavo (Tipo ripartizione = Ricavo)
        /// </summary>
        private void CausaleAnaliticaRicavi_BrowserFilter(BrowserFilterArg arg)
        {
            // The table name qualifies the column inside the CausaliAnaMovCommesse view.
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, EstroAF.Operator.Equal, TipoRipartoAnalitico.Ricavo));
        }

        /// <summary>
        /// Gestisce il browser delle causali di ripartizione tipo costo (Tipo ripartizione = Costo)
        /// </summary>
        private void CausaleAnaliticaCosti_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, EstroAF.Operator.Equal, TipoRipartoAnalitico.Costo));
        }
        /// <summary>
        /// Gestisce il filtro per la selezione del sezionale iva definitivo in base all'anno
        /// della data applicazione e al tipo di registro iva del controllo.
        /// </summary>
        private void SezionaleIvaDefinitivo_BrowserFilter(BrowserFilterArg arg)
        {
            // The year filter is always added. The switch then adds a register type only for the
            // purchase, sales and receipts properties. Any other property is filtered by year
            // only.
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, EstroAF.Operator.Equal, (short)EstroAF.UserContext.Current.DataApplicazione.Year));
            switch (arg.Property)
            {
                case "SezionaleIvaAcquistiDefinitivo":
                    arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Acquisti));
                    break;
                case "SezionaleIvaVenditeDefinitivo":
                    arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Fatture));
                    break;
                case "SezionaleIvaCorrispettiviDefinitivo":
                    arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, EstroAF.Operator.Equal, TipoRegistro.Corrispettivi));
                    break;
                default:
                    break;
            }
        }
    }
}
