/*
 * Window settings whose XML serialize and deserialize hooks are both left empty, so they add no
 * state of their own.
 */
using System.Xml.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class CodeWindowSettings : WindowSettings
    {
        protected override void OnSerialize(XElement element) { }
        protected override void OnDeserialize(XElement element) { }
    }
}
