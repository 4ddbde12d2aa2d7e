namespace Pellarex.Anagrafiche
{
    public partial class AggiornaCreditScoreManager
    {
        /// <summary>
        /// Names of the properties of the credit score update entity that OnDataChanged tells apart, as the
        /// entity raises them in its change notifications (DataChangedEventArgs.Property).
        /// </summary>
        private static class Property
        {
            public const string TipoAnagrafica = "TipoAnagrafica";
        }

        /// <summary>
        /// Names of the wizard's steps, as the entity lists them (AggiornaCreditScoreEntity, CurrentState).
        /// </summary>
        private static class Page
        {
            public const string Esito = "Esito";
        }
    }
}
