/*
 * Holds one settable reference per widget manager, so that code can reach each widget's manager
 * through a typed property. It only stores what is assigned to it: nothing here creates, validates
 * or clears the managers.
 */
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    public class ManagerLocator
    {
        /// <summary>
        /// Every member is a plain auto-property, so a manager that was never assigned reads as
        /// null and the caller must check for that before use.
        /// </summary>
        public AnagraficaInfoManager AnagraficaInfo { get; set; }

        public NoteAnagraficheManager NoteAnagrafiche { get; set; }
        public ArticoloInfoManager ArticoloInfo { get; set; }
        public BancaDittaInfoManager BancaDittaInfo { get; set; }
        public CreditoIvaUtilizzatoManager CreditoIvaUtilizzato { get; set; }
        public FidoInfoManager FidoInfo { get; set; }
        public ListinoRigaInfoManager ListinoRigaInfo { get; set; }
        public PlafondInfoManager PlafondInfo { get; set; }
        public ProdottoDateConsegnaManager ProdottoDateConsegna { get; set; }
        public ProgressiviCruscottoManager ProgressiviCruscotto { get; set; }
        public SaldoContiInfoManager SaldoContiInfo { get; set; }
        public TotaliCruscottoManager TotaliCruscotto { get; set; }
        public UtilizzoCastellettoInfoManager UtilizzoCastellettoInfo { get; set; }

        public ScostamentoLavorazioniManager ScostamentoLavorazioni { get; set; }
        public LottiDettagliManager LottiDettagli { get; set; }
        public DettagliEvasioneModalManager DettagliEvasioneModal { get; set; }

        public SaldoContiAggregatiManager SaldoContiAggregati { get; set; }
        public DescrizioniRegistrazioneManager DescrizioniRegistrazione { get; set; }
        public TotaliSchedaContabileManager TotaliSchedaContabile { get; set; }

        public TracciabilitaMatricoleInfoManager TracciabilitaMatricoleInfo { get; set; }

        public TotaliPNDValutaBaseManager TotaliPNDValutaBase { get; set; }

        public CostiCruscottoManager CostiCruscotto { get; set; }
        public CreditScoreManager CreditScore { get; set; }
        public PrezziListinoAziendaleClienteManager ListinoAziendaleCliente { get; set; }



    }
}
