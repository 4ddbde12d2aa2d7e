/*
 * Card engine for accounting causals. New cards get a default movement type, gross ventilation,
 * and a detail flag that follows the ContabilitaPlus license. Cards read by key are flagged when
 * any prime-note header uses the causal. Before saving, the operation type and the VAT sign are
 * derived from the VAT register type and the reversal flags.
 */
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
	public class CausaliContabiliEngine : CardEngineBase
	{
		#region Constructors
		protected CausaliContabiliEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{
			base.Read();
			Entity.TipoMovimento = 1;
			Entity.TipoVentilazione = TipoCorrispettivo.Lordo;
			// The flag is true only when the ContabilitaPlus module is licensed.
			Entity.DettaglioContiAnagrafici = LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus);
			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			DataDBFactory.DBCreate();
			CheckCausaleUtilizzataInContabilita(pkValue);

			return Entity;
		}
		#endregion

		#region Update
		/// <summary>
		/// Both derived fields are set before base.Update, so the stored values always follow the
		/// register and flags being saved.
		/// </summary>
		protected override void Update(DataDB db)
		{
			AggiornaOperazione();
			AggiornaSegnoIva();
			base.Update(db);
		}
		#endregion

		#region Custom
		/// <summary>
		/// Counts COGPrimeNoteTeste rows with this causal code; any count above zero sets the flag,
		/// and zero clears it.
		/// </summary>
		private void CheckCausaleUtilizzataInContabilita(object pkValue)
		{
			StringBuilder sql = new StringBuilder();
			sql.Append("Select Count(*) from COGPrimeNoteTeste WHERE CodCausale = @CodCausale");
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("@CodCausale", DataType.String, pkValue));
			if (DataDBFactory.DBCreate().ExecuteScalar<int>(sql.ToString(), dataParameters) > 0)
			{
				Entity.UtilizzataInContabilita = true;
			}
			else
			{
				Entity.UtilizzataInContabilita = false;
			}
		}

		/// <summary>
		/// With no VAT register the result is NonAggiornaIva, and VAT-only variation gives Nessuna.
		/// Otherwise the register and the reversal flag combine: Vendite with DocumentoStorno gives
		/// Storno and Vendite without it gives Normale, while any other register gives the opposite
		/// pair.
		/// </summary>
		private void AggiornaOperazione()
		{
			if (Entity.TipoRegistroIVA != TipoRegistro.Nessuno)
			{
				if (Entity.VariazioneSoloIva == true)
				{
					Entity.Operazione = OperazioneContabile.Nessuna;
					return;
				}

				if (Entity.DocumentoStorno == true)
				{
					if (Entity.TipoRegistroIVA == TipoRegistro.Vendite)
					{
						Entity.Operazione = OperazioneContabile.Storno;
					}
					else
					{
						Entity.Operazione = OperazioneContabile.Normale;
					}
				}
				else
				{
					if (Entity.TipoRegistroIVA == TipoRegistro.Vendite)
					{
						Entity.Operazione = OperazioneContabile.Normale;
					}
					else
					{
						Entity.Operazione = OperazioneContabile.Storno;
					}
				}
			}
			else
			{
				Entity.Operazione = OperazioneContabile.NonAggiornaIva;
			}
		}

		/// <summary>
		/// Only the reversal flag and the presence of a register matter. Reversal gives Negativo
		/// and no reversal gives Positivo; with no register the sign is Nessuno. VariazioneSoloIva
		/// has no effect here.
		/// </summary>
		private void AggiornaSegnoIva()
		{
			if (Entity.TipoRegistroIVA != TipoRegistro.Nessuno)
			{
				if (Entity.DocumentoStorno == true)
				{
					Entity.SegnoIVA = Segno.Negativo;
				}
				else
				{
					Entity.SegnoIVA = Segno.Positivo;
				}
			}
			else
			{
				Entity.SegnoIVA = Segno.Nessuno;
			}
		}

		protected CausaliContabiliEntity Entity
		{
			get
			{
				return (CausaliContabiliEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
