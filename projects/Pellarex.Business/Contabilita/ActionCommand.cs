using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle azioni standard delle schede di contabilità, come arrivano a OnAction e
    /// OnAfterAction.
    /// </summary>
    public static class ActionCommand
    {
        public const string Insert = "Insert";

        public const string Modify = "Modify";

        public const string Delete = "Delete";

        public const string Save = "Save";

        public const string Duplicate = "Duplicate";

        public const string SaveTemplate = UIManagerBase.Action_SaveTemplate;

        public const string SelectTemplate = UIManagerBase.Action_SelectTemplate;

        public const string CMApriPrimaNota = "CMApriPrimaNota";

        public const string CMApriDocumento = "CMApriDocumento";
    }
}
