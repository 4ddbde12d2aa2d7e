/*
 * Plain holder for two delivery dates; the setters raise no notifications, and both dates default
 * to DateTime.MinValue.
 */
namespace Pellarex.Acquisti
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;
    using System.CodeDom.Compiler;

    public class RiordinoDaRDADatiModificabili : DocumentMorphingDatiModificabili
    {
        /// <summary>
        /// Both dates can be read and written freely, with no check on their order or values.
        /// </summary>
        [Column(Name="DataPresuntaConsegnaRichiesta")]
        public System.DateTime DataPresuntaConsegnaRichiesta { get; set; }

        [Column(Name="DataPresuntaConsegnaConfermata")]
        public System.DateTime DataPresuntaConsegnaConfermata { get; set; }
    }
}
