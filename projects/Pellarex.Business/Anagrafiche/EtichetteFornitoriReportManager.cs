/*
 * Supplier label report manager parallel to the client one: the base setup runs first, then the
 * TipoDocumento, CategoriaClienteFornitore and IdAnagrafica lookups are bound to their views and
 * the first and last get browser filters. Here CicloAttivo is true only when TipoDocumento is
 * OrdineCicloFornitori, recomputed after load and on each TipoDocumento change. As in the client
 * manager, mEntity must cast to this class's entity, to EtichetteClientiFornitoriReportEntity and
 * to the base entity type.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class EtichetteFornitoriReportManager : EtichetteClientiFornitoriAnaliticaReportManager
    {

        /// <summary>
        /// Hides the base Entity; both read the same mEntity.
        /// </summary>
        public EtichetteFornitoriReportEntity Entity { get => (EtichetteFornitoriReportEntity)mEntity; }

        public EtichetteFornitoriReportManager()
        {
        }
        #region CodeControlDescriptor

        public CodeControlDescriptor TipoDocumento { get; protected set; }
        public CodeControlDescriptor CategoriaClienteFornitore { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        #endregion


        #region Metodi Manager
        public override void OnInit()
        {
            // Creates mServerCommand and sets up CodSottoCommessa before the lookups below are
            // configured.
            base.OnInit();

            TipoDocumento.ViewName = "TipologieDocumento";
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;

            CategoriaClienteFornitore.ViewName = "CategorieFornitori";

           

            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
        }

        
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            //Controllo se il documento è di tipo ciclo
            ((EtichetteClientiFornitoriReportEntity)Entity).CicloAttivo = ((EtichetteClientiFornitoriReportEntity)(Entity)).TipoDocumento == TipologiaDocumento.OrdineCicloFornitori;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only TipoDocumento changes reach this branch; Commessa changes were already handled
            // by the base call above.
            if (e.Property == "TipoDocumento")
            {
                //Controllo se il documento è di tipo ciclo
                ((EtichetteClientiFornitoriReportEntity)Entity).CicloAttivo = ((EtichetteClientiFornitoriReportEntity)(Entity)).TipoDocumento == TipologiaDocumento.OrdineCicloFornitori;
                
            }            
        }

        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // Six document types, passed as ints to the Operator.In filter on
            // STDTipologieDocumento.
            int[] vals = new int[]{
                (int)TipologiaDocumento.OrdineAFornitore,
                (int)TipologiaDocumento.RiconsegnaMaterialeFornit,
                (int)TipologiaDocumento.AccettazioneOrdineFornitore,
                (int)TipologiaDocumento.BollettaDoganale,
                (int)TipologiaDocumento.OrdineCicloFornitori,
                (int)TipologiaDocumento.BollaLavLoro};

            arg.Filters.Add(new DataParameter("FiltroTipoDocumento", "TipoDocumento", "STDTipologieDocumento",
               DataType.Int, Operator.In, vals));
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (((EtichetteClientiFornitoriReportEntity)Entity).AbilitaGestioneDateValidita)
            {
                // A supplier passes when FineValidita in STDAnagraficaFornitori is after
                // DataApplicazione or is null; one ending on DataApplicazione itself is hidden
                // because Greater excludes equality. With AbilitaGestioneDateValidita off the
                // browser is unfiltered.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }
        #endregion
    }
}
