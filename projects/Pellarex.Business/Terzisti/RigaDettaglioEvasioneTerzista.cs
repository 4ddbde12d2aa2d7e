/*
 * Maps a PASDocDettaglioEvasione detail row, adding to the common fields four decimal quantity
 * columns: subcontractor quantity and processed quantity, each with a Base variant.
 * OrdineDiLavorazioneEngine reads these rows and writes the four values back on save.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;

namespace Pellarex.Terzisti
{
    public class RigaDettaglioEvasioneTerzista : RigaDettaglioEvasioneCommon
    {
        #region Proprieta'

        [Column(Name = "QtaTerzista")]
        public Decimal QtaTerzista { get; set; }

        [Column(Name = "QtaTerzistaBase")]
        public Decimal QtaTerzistaBase { get; set; }

        [Column(Name = "QtaLavorata")]
        public Decimal QtaLavorata { get; set; }

        [Column(Name = "QtaLavorataBase")]
        public Decimal QtaLavorataBase { get; set; }

        #endregion
    }
}
