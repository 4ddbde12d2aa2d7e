using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Interfaccia per IValidationDettagli per tipizzarla purgata dalle dipendenze
    /// </summary>
    public interface IRowValidationDettagli
    {
        /// <summary>
        /// Evaluate and GetMessage receive the same detailed row.
        /// </summary>
        bool Evaluate(RigaDocumentoDettagliata row);

        MessageItem GetMessage(RigaDocumentoDettagliata row);
    }
}
