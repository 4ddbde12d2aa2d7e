using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle azioni standard della scheda, come arrivano a OnBeforeAction, OnAllowAction e OnAfterAction. Ogni costante vale il proprio nome.
        /// </summary>
        public static class DefaultActions
        {
            public const string Cancel = "Cancel";
            public const string DocumentoOrigine = "DocumentoOrigine";
            public const string Duplicate = "Duplicate";
            public const string Insert = "Insert";
            public const string Modify = "Modify";
            public const string None = "None";
            public const string Search = "Search";
            public const string SelectTemplate = UIManagerBase.Action_SelectTemplate;
        }
    }
}
