/*
 * Builds the automatic lot or serial-number code for an article and keeps the running counters in
 * the MAGNumerazioniLotti or MAGNumerazioniMatricole tables. The generic type argument picks lots
 * or serials. It also selects which numbering class, counter row and code parameters apply. The
 * private GetCodice reads the year and article scoping flags through NumerazionePerAnno and
 * NumerazionePerArticolo. It then reads the counter and advances it only when asked to, and puts
 * the code together from a prefix, three configurable slots, separators and a suffix. Date slots
 * are rendered by turning the enum format into a pattern with DecodificaFormatoData, splitting
 * that pattern into tokens in ComponiFormatoData, and formatting each token in DecodificaData.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
	/// <summary>
	/// Numbering logic shared by derived data layers, which pass their item name to DataLayerBase
	/// through the protected constructor.
	/// </summary>
	public class NumerazioneLottiMatricoleDataLayer : DataLayerBase
	{
		/// <summary>
		/// Date pattern tokens: "gg" is the two-digit day, "mm" the two-digit month, "aa" and
		/// "aaaa" the two- and four-digit year, and "###" the three-digit day of the year. A "-"
		/// between tokens is copied into the output.
		/// </summary>
		const string GG_MM_AA = "gg-mm-aa";
		const string GG_MM_AAAA = "gg-mm-aaaa";
		const string MM_GG_AA = "mm-gg-aa";
		const string MM_GG_AAAA = "mm-gg-aaaa";
		const string MM_AA = "mm-aa";
		const string MM_AAAA = "mm-aaaa";
		const string AA_MM = "aa-mm";
		const string AAAA_MM = "aaaa-mm";
		const string SHSHSH_AA = "###-aa";
		const string SHSHSH_AAAA = "###-aaaa";
		const string AAAA_SHSHSH = "aaaa-###";
		const string AA_SHSHSH = "aa-###";
		const string GGMMAA = "ggmmaa";
		const string GGMMAAAA = "ggmmaaaa";
		const string MMGGAA = "mmggaa";
		const string MMGGAAAA = "mmggaaaa";
		const string MMAA = "mmaa";
		const string MMAAAA = "mmaaaa";
		const string AAMM = "aamm";
		const string AAAAMM = "aaaamm";
		const string AAAA = "aaaa";
		const string AA = "aa";
		const string SHSHSHAA = "###aa";
		const string SHSHSHAAAA = "###aaaa";
		const string AAAASHSHSH = "aaaa###";
		const string AASHSHSH = "aa###";

		protected NumerazioneLottiMatricoleDataLayer(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Passes an empty old article and progressivo 0, so the counter is read from the numbering
		/// table.
		/// </summary>
		public string GetCodice<T>(bool aggiorna, string articolo, DateTime dataCarico) where T : ParametriLottiMatricoleBase
		{
			return GetCodice<T>(aggiorna, articolo, "", dataCarico, 0);
		}

		/// <summary>
		/// A positive progressivo is used as the counter as given, and the numbering table is
		/// neither read nor written.
		/// </summary>
		public string GetCodice<T>(bool aggiorna, string articolo, DateTime dataCarico, int progressivo) where T : ParametriLottiMatricoleBase
		{
			return GetCodice<T>(aggiorna, articolo, "", dataCarico, progressivo);
		}

		/// <summary>
		/// Reads the per-year flag of the numbering class linked to the article for the given
		/// detail type. It returns false when the article has no row.
		/// </summary>
		public bool NumerazionePerAnno(string articolo, TipoDettaglio tipoDettaglio)
		{
			DataTable dt = new DataTable();
			StringBuilder sb = new StringBuilder();
			var pars = new DataParameter("Articolo", DataType.String, articolo);
			if (tipoDettaglio == TipoDettaglio.Matricole)
			{
				sb.Append("SELECT NumerazionePerAnno FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriMatricole PM ON A.CodClasseNumerazioneMatricole = PM.CodClasse WHERE @Articolo = A.CodArt");
			}
			else
			{
				sb.Append("SELECT NumerazionePerAnno FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriLotti PL ON A.CodClasseNumerazioneLotti = PL.CodClasse WHERE @Articolo = A.CodArt");
			}
			DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), pars);

			return dt.Rows.Count > 0 && dt.Rows[0].GetField<bool>("NumerazionePerAnno");
		}

		/// <summary>
		/// Same lookup as NumerazionePerAnno, but for the flag that keeps a separate counter for
		/// each article.
		/// </summary>
		public bool NumerazionePerArticolo(string articolo, TipoDettaglio tipoDettaglio)
		{
			DataTable dt = new DataTable();
			StringBuilder sb = new StringBuilder();
			var pars = new DataParameter("Articolo", DataType.String, articolo);
			if (tipoDettaglio == TipoDettaglio.Matricole)
			{
				sb.Append("SELECT NumerazionePerArticolo FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriMatricole PM ON A.CodClasseNumerazioneMatricole = PM.CodClasse WHERE @Articolo = A.CodArt");
			}
			else
			{
				sb.Append("SELECT NumerazionePerArticolo FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriLotti PL ON A.CodClasseNumerazioneLotti = PL.CodClasse WHERE @Articolo = A.CodArt");
			}
			DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), pars);

			return dt.Rows.Count > 0 && dt.Rows[0].GetField<bool>("NumerazionePerArticolo");
		}

		/// <summary>
		/// articoloOld is set only by the length-trimming recursion. It keeps the full article code
		/// for the master-data and flag lookups, while articolo may be shortened for the text of
		/// the code.
		/// </summary>
		private string GetCodice<T>(bool aggiorna, string articolo, string articoloOld, DateTime dataCarico, int progressivo) where T : ParametriLottiMatricoleBase
		{
			string codice = string.Empty;
			string tabella = string.Empty;
			string prefisso = string.Empty;
			string classe = string.Empty;
			int counter = 0;
			StringBuilder query = new StringBuilder();
			DataDB dataDB = DataDBFactory.DBCreate();
			DataParameters listParam = new DataParameters();
			DataTable dt = new DataTable();

			// Uses the full article code when a shortened one is being retried, so the lookups
			// still find the article.
			ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(base.AlbeTor, !string.IsNullOrWhiteSpace(articoloOld) ? articoloOld : articolo);

			TipoDettaglio tipoDettaglio = TipoDettaglio.Nessuno;
			// Falls back to the user's application date when no load date is given. This value
			// only chooses the counter year.
			DateTime dataApp = !DBHelper.IsNullDate(dataCarico) ? dataCarico : UserContext.Current.DataApplicazione;
			int anno = dataApp.Year;

			if (typeof(ParametriLotti).IsAssignableFrom(typeof(T)))
			{
				tipoDettaglio = TipoDettaglio.Lotti;
			}
			// Checked second, so the serials type wins if T satisfies both checks.
			if (typeof(ParametriMatricole).IsAssignableFrom(typeof(T)))
			{
				tipoDettaglio = TipoDettaglio.Matricole;
			}

			// An article that is not managed for this detail type gets an empty code, and no
			// counter is touched.
			if ((tipoDettaglio == TipoDettaglio.Lotti && !prodottiArticoli.GestitoLotti) ||
				(tipoDettaglio == TipoDettaglio.Matricole && !prodottiArticoli.GestitoMatricole)
				)
			{
				return codice;
			}

			switch (tipoDettaglio)
			{
				case TipoDettaglio.Lotti:
					tabella = "MAGNumerazioniLotti";
					classe = prodottiArticoli.ClasseNumerazioneLotti;
					break;
				case TipoDettaglio.Matricole:
					tabella = "MAGNumerazioniMatricole";
					classe = prodottiArticoli.ClasseNumerazioneMatricole;
					break;
			}

			bool numerazionePerAnno = NumerazionePerAnno(!string.IsNullOrWhiteSpace(articoloOld) ? articoloOld : articolo, tipoDettaglio);
			bool numerazionePerArticolo = NumerazionePerArticolo(!string.IsNullOrWhiteSpace(articoloOld) ? articoloOld : articolo, tipoDettaglio);

			T parametri = AlbeTorCommon.GetParametriLottiMatricole<T>(base.AlbeTor, tipoDettaglio, classe);
			// Without automatic loading, an empty code is returned before any counter is read or
			// changed.
			if (!parametri.CaricoAutomatico)
			{
				return codice;
			}

			if (progressivo > 0)
			{
				counter = progressivo;
			}
			else
			{
				query.Clear();
				// The filter narrows to year and/or article only when the class's flags ask for
				// it, so counters are shared more widely when the flags are off.
				query.AppendFormat("SELECT * FROM {0} WHERE CodClasse = @Classe", tabella);
				if (numerazionePerAnno)
				{
					query.Append(" AND Anno = @Anno ");
				}
				if (numerazionePerArticolo)
				{
					query.Append(" AND CodArt = @Articolo ");
				}
				// All three parameters are added even when the query text does not use Anno or
				// Articolo.
				listParam.Add(new DataParameter("Classe", DataType.String, parametri.Classe));
				listParam.Add(new DataParameter("Anno", DataType.Int, anno));
				listParam.Add(new DataParameter("Articolo", DataType.String, articolo));
				dataDB.ExecuteRead(dt, query.ToString(), listParam);
				if (dt.Rows.Count > 0)
				{
					// Takes the next number from the first matching row. Example: UltimoNumero 41
					// gives counter 42, which is saved only when aggiorna is true.
					counter = dt.Rows[0].GetField<int>("UltimoNumero") + 1;
					if (aggiorna)
					{
						dt.Rows[0].SetField("UltimoNumero", counter);
						dataDB.ExecuteUpdate(dt, query.ToString(), listParam);
					}
				}
				else
				{
					// The first number for a new scope is 1. With aggiorna false nothing is
					// inserted, so a later call will also return 1.
					counter = 1;
					if (aggiorna)
					{
						DataRow row = dt.NewRow();
						// The new counter row gets its ID from the base class counter. CodArt and
						// Anno are always filled, even when the numbering is not scoped by article
						// or year.
						row["IDNumerazione"] = base.GetNextCounter(tabella);
						row["CodClasse"] = parametri.Classe;
						row["UltimoNumero"] = counter;
						row["CodArt"] = articolo;
						row["Anno"] = anno;
						dt.Rows.Add(row);
						dataDB.ExecuteUpdate(dt, query.ToString(), listParam);
					}
				}
			}
			// Prefix, separators and suffix are added only when they are not blank or whitespace,
			// so a separator made only of spaces is dropped.
			if (!string.IsNullOrWhiteSpace(parametri.Prefisso))
			{
				codice += parametri.Prefisso;
			}
			if (!string.IsNullOrWhiteSpace(parametri.Separatore1))
			{
				codice += parametri.Separatore1;
			}

			// First of three slots, each handled by an identical switch. A slot holding any other
			// enum value adds nothing.
			switch (parametri.ParametroDefinizioneCodiceLotto1)
			{
				case TipoParametroCodiceLottoMatricola.DataApplicazione:
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), UserContext.Current.DataApplicazione);
					break;
				case TipoParametroCodiceLottoMatricola.DataCarico:
					// Uses dataCarico exactly as passed, not the fallback date that was used to
					// pick the year.
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), dataCarico);
					break;
				case TipoParametroCodiceLottoMatricola.Progressivo:
					// Pads the counter with zeros to the configured width and never truncates it.
					// Example: counter 7 with width 5 gives "00007", and 123456 with width 5 stays
					// "123456".
					codice += counter.ToString().PadLeft(parametri.LunghezzaNumeroProgressivo, '0');
					break;
				case TipoParametroCodiceLottoMatricola.CodiceArticolo:
					codice += articolo;
					break;
			}
			if (!string.IsNullOrWhiteSpace(parametri.Separatore2))
			{
				codice += parametri.Separatore2;
			}
			switch (parametri.ParametroDefinizioneCodiceLotto2)
			{
				case TipoParametroCodiceLottoMatricola.DataApplicazione:
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), UserContext.Current.DataApplicazione);
					break;
				case TipoParametroCodiceLottoMatricola.DataCarico:
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), dataCarico);
					break;
				case TipoParametroCodiceLottoMatricola.Progressivo:
					codice += counter.ToString().PadLeft(parametri.LunghezzaNumeroProgressivo, '0');
					break;
				case TipoParametroCodiceLottoMatricola.CodiceArticolo:
					codice += articolo;
					break;
			}
			if (!string.IsNullOrWhiteSpace(parametri.Separatore3))
			{
				codice += parametri.Separatore3;
			}
			switch (parametri.ParametroDefinizioneCodiceLotto3)
			{
				case TipoParametroCodiceLottoMatricola.DataApplicazione:
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), UserContext.Current.DataApplicazione);
					break;
				case TipoParametroCodiceLottoMatricola.DataCarico:
					codice += ComponiFormatoData(DecodificaFormatoData(parametri.FormatoData), dataCarico);
					break;
				case TipoParametroCodiceLottoMatricola.Progressivo:
					codice += counter.ToString().PadLeft(parametri.LunghezzaNumeroProgressivo, '0');
					break;
				case TipoParametroCodiceLottoMatricola.CodiceArticolo:
					codice += articolo;
					break;
			}
			if (!string.IsNullOrWhiteSpace(parametri.Separatore4))
			{
				codice += parametri.Separatore4;
			}
			if (!string.IsNullOrWhiteSpace(parametri.Suffisso))
			{
				codice += parametri.Suffisso;
			}

			// Codes are capped at 50 characters by shortening the article code by the excess.
			// Example: a 56-character code with a 13-character article retries with that article's
			// first 7 characters.
			int len = 50;
			if (codice.Length > len)
			{
				int diff = codice.Length - len;
				string newArt = articolo.Substring(0, articolo.Length - diff);

				// Passes the counter that was already taken as progressivo, so the retry neither
				// reads nor advances the numbering table again.
				codice = GetCodice<T>(aggiorna, newArt, !string.IsNullOrWhiteSpace(articoloOld) ? articoloOld : articolo, dataCarico, counter);
			}

			return codice;
		}

		/// <summary>
		/// Maps the configured date format to its pattern string. A value not listed returns an
		/// empty pattern.
		/// </summary>
		private string DecodificaFormatoData(FormatoDataLottiMatricole formatoData)
		{
			string result = string.Empty;
			switch (formatoData)
			{
				case FormatoDataLottiMatricole.gg_mm_aa:
					result = NumerazioneLottiMatricoleDataLayer.GG_MM_AA;
					break;
				case FormatoDataLottiMatricole.gg_mm_aaaa:
					result = NumerazioneLottiMatricoleDataLayer.GG_MM_AAAA;
					break;
				case FormatoDataLottiMatricole.mm_gg_aa:
					result = NumerazioneLottiMatricoleDataLayer.MM_GG_AA;
					break;
				case FormatoDataLottiMatricole.mm_gg_aaaa:
					result = NumerazioneLottiMatricoleDataLayer.MM_GG_AAAA;
					break;
				case FormatoDataLottiMatricole.mm_aa:
					result = NumerazioneLottiMatricoleDataLayer.MM_AA;
					break;
				case FormatoDataLottiMatricole.mm_aaaa:
					result = NumerazioneLottiMatricoleDataLayer.MM_AAAA;
					break;
				case FormatoDataLottiMatricole.aa_mm:
					result = NumerazioneLottiMatricoleDataLayer.AA_MM;
					break;
				case FormatoDataLottiMatricole.aaaa_mm:
					result = NumerazioneLottiMatricoleDataLayer.AAAA_MM;
					break;
				case FormatoDataLottiMatricole.SSS_aa:
					result = NumerazioneLottiMatricoleDataLayer.SHSHSH_AA;
					break;
				case FormatoDataLottiMatricole.SSS_aaaa:
					result = NumerazioneLottiMatricoleDataLayer.SHSHSH_AAAA;
					break;
				case FormatoDataLottiMatricole.aaaa_SSS:
					result = NumerazioneLottiMatricoleDataLayer.AAAA_SHSHSH;
					break;
				case FormatoDataLottiMatricole.aa_SSS:
					result = NumerazioneLottiMatricoleDataLayer.AA_SHSHSH;
					break;
				case FormatoDataLottiMatricole.ggmmaa:
					result = NumerazioneLottiMatricoleDataLayer.GGMMAA;
					break;
				case FormatoDataLottiMatricole.ggmmaaaa:
					result = NumerazioneLottiMatricoleDataLayer.GGMMAAAA;
					break;
				case FormatoDataLottiMatricole.mmggaa:
					result = NumerazioneLottiMatricoleDataLayer.MMGGAA;
					break;
				case FormatoDataLottiMatricole.mmggaaaa:
					result = NumerazioneLottiMatricoleDataLayer.MMGGAAAA;
					break;
				case FormatoDataLottiMatricole.mmaa:
					result = NumerazioneLottiMatricoleDataLayer.MMAA;
					break;
				case FormatoDataLottiMatricole.mmaaaa:
					result = NumerazioneLottiMatricoleDataLayer.MMAAAA;
					break;
				case FormatoDataLottiMatricole.aamm:
					result = NumerazioneLottiMatricoleDataLayer.AAMM;
					break;
				case FormatoDataLottiMatricole.aaaamm:
					result = NumerazioneLottiMatricoleDataLayer.AAAAMM;
					break;
				case FormatoDataLottiMatricole.aaaa:
					result = NumerazioneLottiMatricoleDataLayer.AAAA;
					break;
				case FormatoDataLottiMatricole.aa:
					result = NumerazioneLottiMatricoleDataLayer.AA;
					break;
				case FormatoDataLottiMatricole.SSSaa:
					result = NumerazioneLottiMatricoleDataLayer.SHSHSHAA;
					break;
				case FormatoDataLottiMatricole.SSSaaaa:
					result = NumerazioneLottiMatricoleDataLayer.SHSHSHAAAA;
					break;
				case FormatoDataLottiMatricole.aaaaSSS:
					result = NumerazioneLottiMatricoleDataLayer.AAAASHSHSH;
					break;
				case FormatoDataLottiMatricole.aaSSS:
					result = NumerazioneLottiMatricoleDataLayer.AASHSHSH;
					break;
			}

			return result;
		}

		/// <summary>
		/// Splits the pattern into up to three tokens, with an optional "-" after each of the first
		/// two. The first token is "aaaa" if the first four characters match it, "###" (three
		/// characters) if it starts with "##", and otherwise its first two characters. Example:
		/// "gg-mm-aaaa" on 5 March 2024 gives "05-03-2024", and "###-aa" gives "065-24".
		/// </summary>
		private string ComponiFormatoData(string formatoData, DateTime data)
		{
			string result = String.Empty;

			int lunghezza = formatoData.Length;
			int lungpar = 0;
			int posizione = 0;

			string parteformatoData = String.Empty;

			// A two-character pattern can only be "aa". It is taken whole, and lungpar stays 2
			// because the checks below skip "aa".
			if (lunghezza == 2)
			{
				lungpar = 2;
				parteformatoData = formatoData.Substring(0, 2);
			}
			else
			{
				parteformatoData = formatoData.Substring(lungpar, 4);
			}
			if (parteformatoData == NumerazioneLottiMatricoleDataLayer.AAAA)
			{
				lungpar = 4;
			}
			else if (parteformatoData != NumerazioneLottiMatricoleDataLayer.AA)
			{
				parteformatoData = formatoData.Substring(0, 2);
				// "##" stands for the whole "###" token. The length of 3 makes the scan skip the
				// third '#'.
				if (parteformatoData == "##")
				{
					lungpar = 3;
				}
				else
				{
					lungpar = 2;
				}
			}

			result = DecodificaData(data, parteformatoData);

			posizione = lungpar;
			if (posizione < formatoData.Length)
			{
				parteformatoData = formatoData.Substring(posizione, 1);
				if (parteformatoData == "-")
				{
					result += "-";
					posizione++;
				}
			}
			// Second token. Example: "aaaa###" reads "aaaa", sees no dash at position 4, then
			// finds "##" there, consumes three characters and appends the day of the year.
			if (lungpar < lunghezza)
			{
				parteformatoData = formatoData.Substring(posizione, formatoData.Length - posizione);
				if (parteformatoData == NumerazioneLottiMatricoleDataLayer.AAAA)
				{
					lungpar = 4;
				}
				else
				{
					parteformatoData = formatoData.Substring(posizione, 2);
					if (parteformatoData == "##")
					{
						lungpar = 3;
					}
					else
					{
						lungpar = 2;
					}
				}
				result += DecodificaData(data, parteformatoData);
				posizione = posizione + lungpar;
			}

			if (posizione < formatoData.Length)
			{
				//... porzione separatore 2
				parteformatoData = formatoData.Substring(posizione, 1);
				if (parteformatoData == "-")
				{
					result += "-";
					posizione++;
				}

				// Third token. It is recognised the same way as the second, but it is always the
				// last one, so the position is not advanced afterwards.
				parteformatoData = formatoData.Substring(posizione, formatoData.Length - posizione);

				if (parteformatoData == NumerazioneLottiMatricoleDataLayer.AAAA)
				{
					lungpar = 4;
				}
				else
				{
					parteformatoData = formatoData.Substring(posizione, 2);
					if (parteformatoData == "##")
					{
						lungpar = 3;
					}
					else
					{
						lungpar = 2;
					}
				}

				result += DecodificaData(data, parteformatoData);
			}

			return result;
		}

		/// <summary>
		/// Formats one token of the date. A token it does not know yields an empty string.
		/// </summary>
		private string DecodificaData(DateTime data, string parteFormatoData)
		{
			string valore = string.Empty;
			switch (parteFormatoData)
			{
				case "gg":
					valore = data.Day.ToString().PadLeft(2, '0');
					break;
				case "mm":
					valore = data.Month.ToString().PadLeft(2, '0');
					break;
				case NumerazioneLottiMatricoleDataLayer.AA:
					valore = data.Year.ToString();
					// A four-digit year keeps its last two digits, for example 2024 gives "24".
					// Shorter years are padded to two digits, for example 5 gives "05".
					if (valore.Length == 4)
					{
						valore = data.Year.ToString().Substring(2, 2);
					}
					else
					{
						valore = data.Year.ToString().PadLeft(2, '0');
					}

					break;
				case NumerazioneLottiMatricoleDataLayer.AAAA:
					valore = data.Year.ToString();
					break;
				case "##":
					// Day of the year padded to three digits. Example: 5 March 2024 is day 65,
					// which gives "065".
					valore = data.DayOfYear.ToString().PadLeft(3, '0');
					break;
			}
			return valore;
		}
	}
}
