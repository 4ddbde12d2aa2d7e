/*
 * Holds the settings for generating an inspection report: registration date, class code, and the
 * quality, operative, defect and reconditioning warehouse codes with their load and unload
 * reasons. It also holds the selected row and a list of movement details. Each setting carries a
 * Column attribute that gives a column name, which often differs from the property name.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    public class RapportoCollaudoGenerazione
    {
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
        /// <summary>
        /// The field initializer and this constructor each assign a new empty list, so every
        /// instance starts with a non-null, empty DettagliMovimentazione.
        /// </summary>
        public RapportoCollaudoGenerazione()
        {
            DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
        }

        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }

        [Column(Name = "CodClasse")]
        public string CodClasse { get; set; }

        /// <summary>
        /// The column names use a shortened form, for example CodCausaleScaricoDepQualita for
        /// CausaleScaricoDepositoQualita, so matching by property name would not find them.
        /// </summary>
        [Column(Name = "CodCausaleScaricoDepQualita")]
        public string CausaleScaricoDepositoQualita { get; set; }


        [Column(Name = "CodCausaleCaricoDepOperativo")]
        public string CausaleCaricoDepositoOperativo { get; set; }

        [Column(Name = "CodDepQualita")]
        public string DepositoQualita { get; set; }


        [Column(Name = "CodDepOperativo")]
        public string DepositoOperativo { get; set; }


        [Column(Name = "CodCausaleCaricoDepDifettosita")]
        public string CausaleCaricoDepositoDifettosita { get; set; }

        [Column(Name = "CodDepRicondizionamento")]
        public string DepositoRicondizionamento { get; set; }

        [Column(Name = "CodCausaleCaricoDepRicondizionamento")]
        public string CausaleCaricoDepositoRicondizionamento { get; set; }

        [Column(Name = "CodDepDifettosita")]
        public string DepositoDifettosita { get; set; }
        /// <summary>
        /// Unlike the settings above, Riga has no Column attribute.
        /// </summary>
        public RigaSelezioneGenerazioneRapportiCollaudo Riga { get; set; }
    }
}
