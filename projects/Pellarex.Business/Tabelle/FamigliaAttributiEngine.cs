/*
 * Card engine for attribute families. A card read by key is flagged as in use when any article in
 * MAGAnagraficaArticoli points to the family, while a copied card starts unflagged. Before saving,
 * a message is added if attribute details are not enabled in the company parameters.
 */
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
	public class FamigliaAttributiEngine : CardEngineBase
	{
		#region Constructors
		protected FamigliaAttributiEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			// Needs Entity.FamigliaAttributo, so it runs after base.Read has loaded the record.
			Entity.FamigliaUtilizzata = CheckFamigliaUtilizzata();

			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
			// A copy is a new family that no article references yet, so no query is run.
			Entity.FamigliaUtilizzata = false;

			return Entity;
		}
		#endregion

		#region CheckUpdate

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			// The message is created without an explicit type, so its severity is the default of
			// the two-argument MessageItem constructor.
			if (!parametri.AbilitaGestioneAttributiDettagli)
			{
				messageList.Add(new MessageItem("Attivare l'opzione \"Abilita Attributi Dettagli Movimentazione\" nei Parametri Azienda", -1));
			}
		}
		#endregion

		#region Custom
		/// <summary>
		/// Counts articles with this family code; any count above zero means the family is in use.
		/// </summary>
		private bool CheckFamigliaUtilizzata()
		{
			StringBuilder sqlCommand = new StringBuilder();
			DataDB database = DataDBFactory.DBCreate();
			DataParameters dbParameters = new DataParameters();

			dbParameters.Add(new DataParameter("Pk", DataType.String, Entity.FamigliaAttributo));

			sqlCommand.Append("SELECT COUNT(CodArt) FROM MAGAnagraficaArticoli WHERE CodFamigliaAttributo = @Pk");
			return database.ExecuteScalar<int>(sqlCommand.ToString(), dbParameters) > 0;
		}

		protected FamigliaAttributiEntity Entity
		{
			get
			{
				return (FamigliaAttributiEntity)mBusinessEntity;
			}
		}
		#endregion
	}
}
