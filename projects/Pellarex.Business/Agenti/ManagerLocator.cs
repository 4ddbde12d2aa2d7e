using Pellarex.EstroAF;
using Pellarex.Agenti;

namespace Pellarex.Agenti
{
#pragma warning disable
    /// <summary>
    /// There is no collection here, so a manager is reached only through its named property and
    /// never by a string key.
    /// </summary>
    public class ManagerLocator
    {
        public ManagerLocator()
        {
        }

        /// <summary>
        /// Every slot is an auto-property with a public setter. Assigning one replaces the previous
        /// manager without any check, and null is accepted.
        /// </summary>
        public CategorieAgentiManager CategorieAgenti
        {
            get;
            set;
        }

        public CategorieAgentiReportManager CategorieAgentiReport
        {
            get;
            set;
        }

        public CategorieProvvArticoloManager CategorieProvvArticolo
        {
            get;
            set;
        }

        public CategorieProvvArticoloReportManager CategorieProvvArticoloReport
        {
            get;
            set;
        }

        public CategorieProvvigioniManager CategorieProvvigioni
        {
            get;
            set;
        }

        public CategorieProvvigioniReportManager CategorieProvvigioniReport
        {
            get;
            set;
        }

        public DettaglioAgentiManager DettaglioAgenti
        {
            get;
            set;
        }

        /// <summary>
        /// DistinteEnasarco holds the card manager, and DistinteEnasarcoQuote holds the manager
        /// that the card names as its grid's detail item.
        /// </summary>
        public DistinteEnasarcoManager DistinteEnasarco
        {
            get;
            set;
        }

        /// <summary>
        /// The Agenti. qualifier resolves to the enclosing Pellarex.Agenti namespace, so these are
        /// the same types as the unqualified ones.
        /// </summary>
        public Agenti.DistinteEnasarcoQuoteManager DistinteEnasarcoQuote
        {
            get;
            set;
        }

        public Agenti.DocumentiFirrManager DocumentiFirr
        {
            get;
            set;
        }

        public Agenti.DettaglioFirrManager DettaglioFirr
        {
            get;
            set;
        }

        public EstrattoContoAgenteManager EstrattoContoAgente
        {
            get;
            set;
        }

        public FatturatoPerAgenteManager FatturatoPerAgente
        {
            get;
            set;
        }

        public GeneraDistinteEnasarcoManager GeneraDistinteEnasarco
        {
            get;
            set;
        }

        /// <summary>
        /// GeneraFirr's outcome list opens the DocumentiFirr card, whose rows use DettaglioFirr as
        /// their detail item. All three managers have slots here.
        /// </summary>
        public GeneraFirrManager GeneraFirr
        {
            get;
            set;
        }

        public GeneraProformaAgentiManager GeneraProformaAgenti
        {
            get;
            set;
        }

        public GenerazioneRapportiAgentiManager GenerazioneRapportiAgenti
        {
            get;
            set;
        }

        public MatriceProvvigioneAgenteReportManager MatriceProvvigioneAgenteReport
        {
            get;
            set;
        }

        public MatriceProvvigioniAgentiManager MatriceProvvigioniAgenti
        {
            get;
            set;
        }

        public ProvvigioniAgenteManager ProvvigioniAgente
        {
            get;
            set;
        }

        public RapportiProvvigioniManager RapportiProvvigioni
        {
            get;
            set;
        }

        public RapportoProvvigioneAgenteManager RapportoProvvigioneAgente
        {
            get;
            set;
        }

        public RiepilogoProvvigioniManager RiepilogoProvvigioni
        {
            get;
            set;
        }

        public RiepologoAgentiManager RiepologoAgenti
        {
            get;
            set;
        }

        public RubricaAgentiManager RubricaAgenti
        {
            get;
            set;
        }

        public ScadenziarioAgenteManager ScadenziarioAgente
        {
            get;
            set;
        }

        public ScadenzeProvvigioniManager ScadenzeProvvigioni
        {
            get;
            set;
        }

        public UtentiAgentiManager UtentiAgenti
        {
            get;
            set;
        }
    }
}
