/*
 * Attachment format: unset, PDF or XML, with explicit values 0 to 2.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    public enum FeAttachmentType
    {
        NotSet = 0,
        Pdf = 1,
        Xml = 2,
    }
}
