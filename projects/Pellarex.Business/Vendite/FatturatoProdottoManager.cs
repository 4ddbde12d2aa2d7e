/*
 * Product turnover filter manager that keeps the base behaviour, creates a report command at
 * initialisation and points the category picker at the customer category view.
 */
#region

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;

#endregion


namespace Pellarex.Vendite

{
    /// <summary>
    /// Manager del fatturato per prodotto.
    /// </summary>
    public class FatturatoProdottoManager : FatturatoAcquistatoProdottoManager
    {

        protected ReportCommand mServerCommand;

        public FatturatoProdottoManager()
        {


        }

        public FatturatoProdottoEntity Entity
        {
            get { return (mEntity as FatturatoProdottoEntity); }
        }

        public override void OnInit()
        {
            base.OnInit();
            // Stored in mServerCommand, which stays null until OnInit has run.
            mServerCommand = CreateCommand<ReportCommand>();

            Categoria.ViewName = "CategorieClienti";

        }

        protected override void OnDataLoaded()
        {

            base.OnDataLoaded();

        }





    }
}
