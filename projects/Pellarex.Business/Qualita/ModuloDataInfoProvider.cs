/*
 * Loads a control module header and, unless told otherwise, its rows. CreateEDI picks the header
 * lookup key. It returns an empty row list for the NoRighe flag or a Semplificato module.
 * Otherwise it reads rows from three tables merged into one shape. When a level is requested,
 * GetRigheModuloFiltrate narrows them by the type of that inspection level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Qualita
{
	public class ModuloDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(Modulo);
		}

		protected override Type? GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var ediParameters = Parameters;

			StringBuilder sql = new StringBuilder();
			sql.Append("SELECT * FROM QLTModuloTesta ");
			// A CodModulo parameter takes precedence; otherwise the caller must supply IdModulo.
			if (ediParameters.Contains("CodModulo"))
			{
				sql.Append("WHERE CodModulo = @CodModulo");
			}
			else
			{
				sql.Append("WHERE IdModulo = @IdModulo");
			}

			var db = DataDBFactory.DBCreate();

			Modulo result = db.ExecuteRead<Modulo>(sql.ToString(), ediParameters);

			// A NoRighe value of true skips every row query and returns the header with an empty
			// list; the value is cast to bool, so it must hold a bool.
			DataParameter? p = ediParameters.FindByName("NoRighe");
			if (p != null && (bool)p.Value == true)
			{
				result.Righe = new List<RigaModuloEDI>();
				return result;
			}

			// Simplified modules get an empty row list instead of reading rows.
			if (result.Semplificato == false)
			{
				//Righe Lista azioni
				sql.Clear();
				// UNION ALL merges action-list, questionnaire and test-cycle rows into one column
				// set. The first two fill the columns they lack with empty strings or zero, so
				// only test-cycle rows carry measurement ranges and the documentation code from
				// the left join.
				sql.Append(@"SELECT IdModulo, IdRiga, NrRiga, QLTModuloRigheListaAzioni.Descrizione, 
                                GdSFiduciaria, GdSRidotto, GdSOrdinario, GdSRinforzato, Facoltativa, TipoRisposta,
	                            CodRisposta = '', TipoDatoInfo = 0, PunteggioMassimo = 0, Procedimento = '',
	                            CodUnMis = '', ValoreNominale = 0, ValoreMinimoVerde = 0, ValoreMassimoVerde = 0, 
	                            ValoreMinimoGiallo = 0, ValoreMassimoGiallo = 0, NoteNonConformita = '',
                                IdDocumentazione = 0, CodiceDocumentazione = ''
                         FROM QLTModuloRigheListaAzioni
                         WHERE IdModulo = @IdModulo
                         UNION ALL
                         SELECT IdModulo, IdRiga, NrRiga, QLTModuloRigheQuestionario.Descrizione, 
                                GdSFiduciaria, GdSRidotto, GdSOrdinario, GdSRinforzato, Facoltativa, TipoRisposta,
	                            CodRisposta, TipoDatoInfo, PunteggioMassimo, Procedimento,
	                            CodUnMis = '', ValoreNominale = 0, ValoreMinimoVerde = 0, ValoreMassimoVerde = 0, 
	                            ValoreMinimoGiallo = 0, ValoreMassimoGiallo = 0, NoteNonConformita = '',
                                IdDocumentazione = 0, CodiceDocumentazione = ''
                         FROM QLTModuloRigheQuestionario
                         WHERE IdModulo = @IdModulo
                         UNION ALL
                         SELECT IdModulo, IdRiga, NrRiga, QLTModuloRigheCicloCollaudo.Descrizione, 
                                GdSFiduciaria, GdSRidotto, GdSOrdinario, GdSRinforzato, Facoltativa, TipoRisposta,
	                            CodRisposta, TipoDatoInfo, PunteggioMassimo, Procedimento,
	                            CodUnMis, ValoreNominale, ValoreMinimoVerde, ValoreMassimoVerde, 
	                            ValoreMinimoGiallo, ValoreMassimoGiallo, NoteNonConformita,
                                IdDocumentazione = QLTModuloRigheCicloCollaudo.IdDocumentazione, CodiceDocumentazione = QLTDocumentazione.Codice
                         FROM QLTModuloRigheCicloCollaudo
                         LEFT JOIN QLTDocumentazione ON QLTModuloRigheCicloCollaudo.IdDocumentazione = QLTDocumentazione.IdDocumentazione
                         WHERE IdModulo = @IdModulo");

				DataParameters parameters = new DataParameters();

				// IdModulo is bound from the header just read, so the row query works even when
				// the module was found by CodModulo.
				parameters.Add(new DataParameter("IdModulo", DataType.Int, result.IdModulo));

				if (ediParameters.Contains("LivelloIspezione"))
				{
					//Filtro sul livello di ispezione
					string? codLivelloIspezione = (string?)ediParameters["LivelloIspezione"].Value;

					// The LivelloIspezione parameter holds a level code; it is resolved to the
					// level entity to obtain its TipoLivelloIspezione for filtering.
					LivelloIspezione lvlIspezione = AlbeTorGestioneQualita.GetLivelloIspezione(AlbeTor, codLivelloIspezione);

					result.Righe = GetRigheModuloFiltrate(db.ExecuteRead<List<RigaModuloEDI>>(sql.ToString(), parameters), lvlIspezione.TipoLivelloIspezione);
				}
				else
				{
					// Without an inspection level, all rows are returned unfiltered.
					result.Righe = db.ExecuteRead<List<RigaModuloEDI>>(sql.ToString(), parameters);
				}
			}
			else
			{
				// An empty list rather than null, so callers can iterate Righe without checking.
				result.Righe = new List<RigaModuloEDI>();
			}

			return result;
		}

		/// <summary>
		/// Keeps, in their original order, the rows whose GdS flag matches the level type. For
		/// example, with Ridotto a row with GdSRidotto true and GdSOrdinario false is kept. The
		/// switch has no default, so any other type value keeps no rows, and empty input gives an
		/// empty list.
		/// </summary>
		public List<RigaModuloEDI> GetRigheModuloFiltrate(List<RigaModuloEDI> righe, TipoLivelloIspezione tipoLivelloIspezione)
		{
			List<RigaModuloEDI> righeFiltrate = new List<RigaModuloEDI>();

			foreach (RigaModuloEDI riga in righe)
			{

				switch (tipoLivelloIspezione)
				{
					case TipoLivelloIspezione.AccettazioneFiduciaria:
						if (riga.GdSFiduciaria)
						{
							righeFiltrate.Add(riga);
						}
						break;
					case TipoLivelloIspezione.Ridotto:
						if (riga.GdSRidotto)
						{
							righeFiltrate.Add(riga);
						}
						break;
					case TipoLivelloIspezione.Ordinario:
						if (riga.GdSOrdinario)
						{
							righeFiltrate.Add(riga);
						}
						break;
					case TipoLivelloIspezione.Rinforzato:
						if (riga.GdSRinforzato)
						{
							righeFiltrate.Add(riga);
						}
						break;
				}
			}
			return righeFiltrate;
		}
	}
}
