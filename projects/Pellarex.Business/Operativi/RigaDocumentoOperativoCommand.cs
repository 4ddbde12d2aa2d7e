namespace Pellarex.Operativi
{
    /// <summary>
    /// Server command of a document that runs its own checks after rows are imported
    /// (DocumentoOperativoManager.ImportaRigheDaFileAsync calls it when the manager's command is one).
    /// </summary>
    public interface RigaDocumentoOperativoCommand
    {
        void ControlliAggiuntiviImportazionePostProcessing(DocumentoOperativoEntity entity, bool provvigioniAnagraficheLanciato);
    }
}
