/*
 * Data-contract subclass of RigaDettaglioMovimentazioneBase that adds no members of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [Serializable]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioGenerazioneRapportiCollaudo : RigaDettaglioMovimentazioneBase
    {
    }
}
