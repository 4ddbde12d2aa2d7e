/*
 * Derives from RigaWidget without adding members. Both constructors only forward to the matching
 * base constructor, one of them passing descrizione and value.
 */
using System.Runtime.Serialization;

namespace Pellarex.Widgets
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaWidgetProgressivi : RigaWidget
    {
        public RigaWidgetProgressivi() : base ()
        {

        }
        public RigaWidgetProgressivi(string descrizione, object value) :
              base(descrizione, value)
        {

        }
    }
}
