/*
 * Data shapes for a VersamentoLavorato stock movement: a header keyed by IdInterno, IdDoc and
 * IdRiga, its rows, and lists of movement and fulfilment details. The row type and both detail
 * types each add IdInterno and TipoDocumento columns, repeating the header's IdInterno column
 * name.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	public class MovimentoMagazzinoVersamentoLavorato
	{
		/// <summary>
		/// The constructor replaces the field initializers, leaving two empty lists, while Righe
		/// stays null until assigned.
		/// </summary>
		public List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato> DettagliMovimentazione = new List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato>();
		public List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato> DettagliEvasione = new List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato>();
		public MovimentoMagazzinoVersamentoLavorato()
		{
			this.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato>();
			this.DettagliEvasione = new List<RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato>();
		}
		[Column(Name="IdInterno")]
		public int IdInterno { get; set; }
		[Column(Name="IdDoc")]
		public int IdDocumento { get; set; }
		[Column(Name="IdRiga")]
		public int IdRiga { get; set; }
		/// <summary>
		/// Unlike the other header values, DataRegistrazione carries no Column attribute.
		/// </summary>
		public DateTime DataRegistrazione { get; set; }
		[Column(Name="Causale")]
		public string Causale { get; set; }
		[Column(Name="Deposito")]
		public string Deposito { get; set; }
		[Column(Name="NumeroDocumento")]
		public string NumeroDocumento { get; set; }
		[Column(Name="ValorizConsuntivo")]
		public bool ValorizzaConsuntivo { get; set; }
		[Column(Name="ValorizConsuntivoFasi")]
		public bool ValorizzaConsuntivoFasi { get; set; }
		public List<RigaDocumentoVersamentoLavorato> Righe { get; set; }
		public string DettagliMovimentazioneTestaTableName { get; set; }
	}
	public class RigaDocumentoVersamentoLavorato : RigaDocumento
	{
		[Column(Name="IdInterno")]
		public int IdInterno { get; set; }
		[Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento { get; set; }
		public RigaDocumentoVersamentoLavorato() : base()
		{
		}
	}
	/// <summary>
	/// This type extends the movement detail base with the IdInterno and TipoDocumento columns.
	/// </summary>
	public class RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato : RigaDettaglioMovimentazioneBase
	{
		[Column(Name="IdInterno")]
		public int IdInterno { get; set; }
		[Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento { get; set; }
		public RigaDettaglioMovimentazioneMovimentoMagazzinoVersamentoLavorato() : base()
		{
		}
	}
	/// <summary>
	/// This fulfilment detail adds the article read from CodArt, alongside the IdInterno and
	/// TipoDocumento columns.
	/// </summary>
	public class RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato : RigaDettaglioEvasioneCommon
	{
		[Column(Name="IdInterno")]
		public int IdInterno { get; set; }
		[Column(Name="TipoDocumento")]
		public TipologiaDocumento TipoDocumento { get; set; }
		[Column(Name="CodArt")]
		public string Articolo { get; set; }
		public RigaDettaglioEvasioneMovimentoMagazzinoVersamentoLavorato() : base()
		{
		}
	}
}
