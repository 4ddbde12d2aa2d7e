/*
 * Client label report manager built on the SottoCommessa handling of its base. Initialization runs
 * the base setup first, then binds the TipoDocumento, CategoriaClienteFornitore and IdAnagrafica
 * lookups, adding browser filters to the first and last. After load and on each TipoDocumento
 * change, CicloAttivo is recomputed from the document type. mEntity is cast to this class's
 * entity, to EtichetteClientiFornitoriReportEntity and, in the base, to its own entity type, so it
 * must fit all three.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class EtichetteClientiReportManager : EtichetteClientiFornitoriAnaliticaReportManager
    {

        public EtichetteClientiReportEntity Entity { get => (EtichetteClientiReportEntity)mEntity; }

        public EtichetteClientiReportManager()
        {
        }
        #region CodeControlDescriptor

        public CodeControlDescriptor TipoDocumento { get; protected set; }
        public CodeControlDescriptor CategoriaClienteFornitore { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        #endregion



        public override void OnInit()
        {
            // Base first: it creates mServerCommand and configures CodSottoCommessa, which this
            // class does not repeat.
            base.OnInit();


            TipoDocumento.ViewName = "TipologieDocumento";
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;

            CategoriaClienteFornitore.ViewName = "CategorieClienti";

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            // After the base sets the CodSottoCommessa lock, CicloAttivo is made true for every
            // TipoDocumento except OrdineCicloClienti.
            base.OnDataLoaded();

            ((EtichetteClientiFornitoriReportEntity)Entity).CicloAttivo = ((EtichetteClientiFornitoriReportEntity)(Entity)).TipoDocumento != TipologiaDocumento.OrdineCicloClienti;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base call handles Commessa changes; this override only adds the TipoDocumento
            // case, using the same rule as after load.
            base.OnDataChanged(e);

            //Resetto l'abilitazione del ciclo
            if (e.Property == "TipoDocumento")
            {
                ((EtichetteClientiFornitoriReportEntity)Entity).CicloAttivo = ((EtichetteClientiFornitoriReportEntity)(Entity)).TipoDocumento != TipologiaDocumento.OrdineCicloClienti;
            }
        }

        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // Seven document types, cast to int because the filter is typed DataType.Int and
            // matched with Operator.In.
            int[] vals = new int[]{
                    (int)TipologiaDocumento.OrdineDaCliente,
                    (int)TipologiaDocumento.RiconsegnaMateriale,
                    (int)TipologiaDocumento.AccettazioneOrdineCliente,
                    (int)TipologiaDocumento.DDTEmesso,
                    (int)TipologiaDocumento.FatturaEmessa,
                    (int)TipologiaDocumento.MovimentoInterno,
                    (int)TipologiaDocumento.OrdineCicloClienti,
            };

            arg.Filters.Add(new DataParameter("FiltroTipoDocumento", "TipoDocumento", "STDTipologieDocumento",
                DataType.Int, Operator.In, vals));
        }
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (((EtichetteClientiFornitoriReportEntity)Entity).AbilitaGestioneDateValidita)
            {
                // The pattern joins the two named parameters with OR, so a client passes if
                // FineValidita is after DataApplicazione or is null; for example, one ending the
                // day after passes, but one ending that same day fails since Greater is strict.
                // Without AbilitaGestioneDateValidita no filter is added and every client is
                // listed.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaClienti", DataType.Date, Operator.Equal, null));
            }
        }
    }
}
