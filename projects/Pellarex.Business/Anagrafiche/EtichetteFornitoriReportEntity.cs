/*
 * Inherits every parameter from EtichetteClientiFornitoriReportEntity, and its OnIsValid only
 * forwards to the base, so validation is the base's alone.
 */
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EtichetteFornitoriReportEntity : EtichetteClientiFornitoriReportEntity
    {
        protected override void OnIsValid(EstroAF.MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
