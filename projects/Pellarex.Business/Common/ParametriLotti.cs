/*
 * Adds nothing to its base except a data contract namespace and the cachable name ParametriLotti.
 */
using System;
using EDI = Pellarex.EstroAF;
using ENU = Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDI.EDICachable(CardItemNames = new string[] { "ParametriLotti" })]
    public class ParametriLotti : ParametriLottiMatricoleBase
    {
    }
}
