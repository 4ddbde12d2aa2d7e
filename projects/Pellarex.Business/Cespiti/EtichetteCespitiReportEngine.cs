/*
 * Fills the temporary table _RPTTMPEtichetteCespiti with label rows for cespite matricole and
 * lists the label filters in the report header. Read sets a default layout of four labels per row
 * with every print flag on, then calls ComponiEsempioEtichettaCespiti. GetLocations registers a
 * fill callback that queries non-disposed matricole through GetRigheEtichetteMatricole. That
 * method packs several matricole into each row, and the callback then writes the rows back through
 * the same DataDB instance. The SQL placeholders are bound from the DataParameters given to
 * GetLocations, so the filters depend on both the entity fields and those parameter values.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
	public class EtichetteCespitiReportEngine : InvioMailBaseReportEngine
	{
		protected EtichetteCespitiReportEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// A direct cast, so a mEntity of another type throws InvalidCastException on first access.
		/// </summary>
		protected EtichetteCespitiReportEntity Entity => (EtichetteCespitiReportEntity)mEntity;
		
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// The packing loop closes a row when the slot index reaches this value minus one; with
			// 4, all four numbered slots are used.
			Entity.NrEtichettePerRiga = 4;
			Entity.StampaCespite = true;
			Entity.StampaMatricola = true;
			Entity.StampaNote = true;
			Entity.StampaUbicazione = true;
			// Called last, so it runs only after every default above is set.
			Entity.ComponiEsempioEtichettaCespiti();
			return Entity;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lst = base.GetHeaderSelection();

			if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
			{
				lst.Add(new TextItem("Dal Cespite: {0} ", TextItemStyle.Normal, Entity.DalCespite));
			}

			if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
			{
				lst.Add(new TextItem("Al Cespite: {0} ", TextItemStyle.Normal, Entity.AlCespite));
			}

			if (!string.IsNullOrWhiteSpace(Entity.DallaMatricola))
			{
				lst.Add(new TextItem("Dalla Matricola: {0} ", TextItemStyle.Normal, Entity.DallaMatricola));
			}

			if (!string.IsNullOrWhiteSpace(Entity.AllaMatricola))
			{
				lst.Add(new TextItem("Alla Matricola: {0} ", TextItemStyle.Normal, Entity.AllaMatricola));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				lst.Add(new TextItem("Categoria: {0} ", TextItemStyle.Normal, Entity.Categoria));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Classe))
			{
				lst.Add(new TextItem("Classe: {0} ", TextItemStyle.Normal, Entity.Classe));
			}

			if (!string.IsNullOrWhiteSpace(Entity.SottoClasse))
			{
				lst.Add(new TextItem("SottoClasse: {0} ", TextItemStyle.Normal, Entity.SottoClasse));
			}

			if (!string.IsNullOrWhiteSpace(Entity.UbicazioneCespite))
			{
				lst.Add(new TextItem("Ubicazione: {0} ", TextItemStyle.Normal, Entity.UbicazioneCespite));
			}

			return lst;
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			var lst = base.GetLocations(parameters);
			// The callback captures parameters and runs only when the Location is filled, not
			// here; it opens its own DataDB from DataDBFactory.
			lst.Add(new Location
			{
				ReportTable = "_RPTTMPEtichetteCespiti",
				FillReportTable = () =>
				{
					var db = DataDBFactory.DBCreate();
					var lstEtichette = GetRigheEtichetteMatricole(db, parameters);
					// The rows, each marked EntityState.Added, are passed together with a SELECT
					// over the temporary table as the update target.
					db.ExecuteUpdate(lstEtichette, "SELECT * FROM _RPTTMPEtichetteCespiti");
				}
			});
			
			return lst;
		}

		private List<RigaEtichetteMatricole> GetRigheEtichetteMatricole(DataDB db, DataParameters parameters)
		{
			StringBuilder select = new StringBuilder();
			var dt = new DataTable();
			List<RigaEtichetteMatricole> lstOut = new List<RigaEtichetteMatricole>();

			// The base query always excludes disposed matricole (Dismesso = 0). Each optional
			// filter below is appended only when its entity field is non-blank. Its @ placeholder
			// then needs a value of the same name in parameters.
			select.Append("SELECT CSPMatricole.CodCespite,CSPMatricole.Ubicazione,Matricola,Note,Dismesso ");
			select.Append("FROM CSPMatricole ");
			select.Append("INNER JOIN CSPCespitiInAmmortamento ON CSPMatricole.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
			select.Append("WHERE Dismesso = 0 ");

			if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
			{
				select.Append("AND CSPMatricole.CodCespite >= @DalCespite ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
			{
				select.Append("AND CSPMatricole.CodCespite <= @AlCespite ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.DallaMatricola))
			{
				select.Append("AND CSPMatricole.Matricola >= @DallaMatricola ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.AllaMatricola))
			{
				select.Append("AND CSPMatricole.Matricola <= @AllaMatricola ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				select.Append("AND CodCategoria = @Categoria ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.Classe))
			{
				select.Append("AND CodClasseCespite = @Classe ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.SottoClasse))
			{
				select.Append("AND CodSottoClasseCespite = @SottoClasse ");
			}

			if (!string.IsNullOrWhiteSpace(Entity.UbicazioneCespite))
			{
				select.Append("AND CSPMatricole.Ubicazione = @UbicazioneCespite ");
			}

			// Ordering by Matricola makes the labels fill the slots in Matricola order.
			select.Append("ORDER BY Matricola ");

			db.ExecuteRead(dt, select.ToString(), parameters);
			
			// With no matching matricole the list stays empty and no trailing row is added.
			if (dt.Rows.Count > 0)
			{
				// riga accumulates the current row, index is the slot to fill next (0 to 3), and
				// nr counts completed rows, which becomes the Contatore of the next row.
				RigaEtichetteMatricole riga = new RigaEtichetteMatricole();
				int nr = 0;
				int index = 0;
				foreach (DataRow dbRow in dt.Rows)
				{
					int lenNote = dbRow.GetField<string>("Note").Length;
					int lenUbic = dbRow.GetField<string>("Ubicazione").Length;
					// Overwritten for every matricola, so any row that receives at least one
					// matricola carries UserName and ItemName from parameters.
					riga.UserName = parameters.FindByName("UserName").Value.ToString();
					riga.ItemName = parameters.FindByName("ItemName").Value.ToString();
					// Example with 6 matricole and 4 per row: the first four fill slots 0 to 3 of
					// the row with Contatore 0, which is added when slot 3 is written. The last
					// two fill slots 0 and 1 of the row with Contatore 1, which is added after the
					// loop.
					switch (index)
					{
						case 0:
							// Only slot 0 sets Contatore, to the number of rows already completed.
							riga.Contatore = nr;
							riga.CodCespite0 = dbRow.GetField<string>("CodCespite");
							riga.Matricola0 = dbRow.GetField<string>("Matricola");
							// Notes of up to 20 characters go into one field; longer notes split
							// into the first 20 and all the rest, with no cap on the second part.
							if (lenNote <= 20)
							{
								riga.Note0_0 = dbRow.GetField<string>("Note");
							}
							else
							{
								riga.Note0_0 = dbRow.GetField<string>("Note").Substring(0,20);
								riga.Note0_1 = dbRow.GetField<string>("Note").Substring(20, lenNote - 20);
							}

							// Ubicazione splits into up to three 20-character pieces: up to 20
							// characters stay whole, 21 to 40 give the first 20 and the remainder,
							// and 45 give 20, 20 and 5.
							if (lenUbic <= 20)
							{
								riga.Ubicazione0_0 = dbRow.GetField<string>("Ubicazione");
							}
							else if (lenUbic <= 40)
							{
								riga.Ubicazione0_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione0_1 = dbRow.GetField<string>("Ubicazione").Substring(20, lenUbic - 20);
							}
							else
							{
								riga.Ubicazione0_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione0_1 = dbRow.GetField<string>("Ubicazione").Substring(20, 20);
								riga.Ubicazione0_2 = dbRow.GetField<string>("Ubicazione").Substring(40, lenUbic - 40);
							}
							
							// A row is closed when the slot just written equals NrEtichettePerRiga
							// minus one, so a smaller setting closes it before slot 3.
							if (index < Entity.NrEtichettePerRiga - 1)
							{
								index++;
							}
							else
							{
								index = 0;
								nr++;
								riga.State = EntityState.Added;
								lstOut.Add(riga);
								riga = new RigaEtichetteMatricole();
							}
							break;
						case 1:
							riga.CodCespite1 = dbRow.GetField<string>("CodCespite");
							riga.Matricola1 = dbRow.GetField<string>("Matricola");
							if (lenNote <= 20)
							{
								riga.Note1_0 = dbRow.GetField<string>("Note");
							}
							else
							{
								riga.Note1_0 = dbRow.GetField<string>("Note").Substring(0, 20);
								riga.Note1_1 = dbRow.GetField<string>("Note").Substring(20, lenNote - 20);
							}

							if (lenUbic <= 20)
							{
								riga.Ubicazione1_0 = dbRow.GetField<string>("Ubicazione");
							}
							else if (lenUbic <= 40)
							{
								riga.Ubicazione1_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione1_1 = dbRow.GetField<string>("Ubicazione").Substring(20, lenUbic - 20);
							}
							else
							{
								riga.Ubicazione1_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione1_1 = dbRow.GetField<string>("Ubicazione").Substring(20, 20);
								riga.Ubicazione1_2 = dbRow.GetField<string>("Ubicazione").Substring(40, lenUbic - 40);
							}

							if (index < Entity.NrEtichettePerRiga - 1)
							{
								index++;
							}
							else
							{
								index = 0;
								nr++;
								riga.State = EntityState.Added;
								lstOut.Add(riga);
								riga = new RigaEtichetteMatricole();
							}
							break;
						case 2:
							riga.CodCespite2 = dbRow.GetField<string>("CodCespite");
							riga.Matricola2 = dbRow.GetField<string>("Matricola");
							if (lenNote <= 20)
							{
								riga.Note2_0 = dbRow.GetField<string>("Note");
							}
							else
							{
								riga.Note2_0 = dbRow.GetField<string>("Note").Substring(0, 20);
								riga.Note2_1 = dbRow.GetField<string>("Note").Substring(20, lenNote - 20);
							}

							if (lenUbic <= 20)
							{
								riga.Ubicazione2_0 = dbRow.GetField<string>("Ubicazione");
							}
							else if (lenUbic <= 40)
							{
								riga.Ubicazione2_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione2_1 = dbRow.GetField<string>("Ubicazione").Substring(20, lenUbic - 20);
							}
							else
							{
								riga.Ubicazione2_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione2_1 = dbRow.GetField<string>("Ubicazione").Substring(20, 20);
								riga.Ubicazione2_2 = dbRow.GetField<string>("Ubicazione").Substring(40, lenUbic - 40);
							}

							if (index < Entity.NrEtichettePerRiga - 1)
							{
								index++;
							}
							else
							{
								index = 0;
								nr++;
								riga.State = EntityState.Added;
								lstOut.Add(riga);
								riga = new RigaEtichetteMatricole();
							}
							break;
						case 3:
							riga.CodCespite3 = dbRow.GetField<string>("CodCespite");
							riga.Matricola3 = dbRow.GetField<string>("Matricola");
							if (lenNote <= 20)
							{
								riga.Note3_0 = dbRow.GetField<string>("Note");
							}
							else
							{
								riga.Note3_0 = dbRow.GetField<string>("Note").Substring(0, 20);
								riga.Note3_1 = dbRow.GetField<string>("Note").Substring(20, lenNote - 20);
							}

							if (lenUbic <= 20)
							{
								riga.Ubicazione3_0 = dbRow.GetField<string>("Ubicazione");
							}
							else if (lenUbic <= 40)
							{
								riga.Ubicazione3_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione3_1 = dbRow.GetField<string>("Ubicazione").Substring(20, lenUbic - 20);
							}
							else
							{
								riga.Ubicazione3_0 = dbRow.GetField<string>("Ubicazione").Substring(0, 20);
								riga.Ubicazione3_1 = dbRow.GetField<string>("Ubicazione").Substring(20, 20);
								riga.Ubicazione3_2 = dbRow.GetField<string>("Ubicazione").Substring(40, lenUbic - 40);
							}

							// Slot 3 closes the row unconditionally, since the switch has no case
							// beyond 3.
							index = 0;
							nr++;
							riga.State = EntityState.Added;
							lstOut.Add(riga);
							riga = new RigaEtichetteMatricole();
							break;
					}
				}
				// Adds the row still being accumulated when the loop ends, such as the two-slot
				// row in the example above.
				riga.State = EntityState.Added;
				lstOut.Add(riga);
			}

			return lstOut;
		}
	}
}
