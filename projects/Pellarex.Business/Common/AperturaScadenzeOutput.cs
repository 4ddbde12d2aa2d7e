/*
 * Holds the result of opening due-date entries: a manual flag, a message list and a Scadenze
 * collection, with no logic of its own.
 */
namespace Pellarex.Common
{
    public class AperturaScadenzeOutput
    {
        public bool ScadenzeManuali { get; set; }

        public Pellarex.EstroAF.MessageList Messaggi { get; set; }

        public Pellarex.Scadenziario.Scadenze ScadenzeEDI { get; set; }
    }
}
