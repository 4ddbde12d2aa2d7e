/*
 * A data-contract list row type that inherits RigaProdottoListino unchanged.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottoListinoCommon : RigaProdottoListino
    {

    }
}
