#region Using directives
using System;


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for ClasseCollaudiEntity.
	/// </summary>
	public class ClasseCollaudiManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		public CodeControlDescriptor DepositoAccettazione { get; protected set; }

		public GridControlDescriptor RigheCicliCollaudo { get; protected set; }

		public CodeControlDescriptor RigheCicliCollaudo_Fornitura { get; protected set; }

		public CodeControlDescriptor RigheCicliCollaudo_Campionatura { get; protected set; }

		public CodeControlDescriptor RigheCicliCollaudo_Fase { get; protected set; }

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public ClasseCollaudiEntity Entity { get { return mEntity as ClasseCollaudiEntity; } }		
		#endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();

			//descriptor initialization
			DepositoAccettazione.ViewName = "Depositi";
			// Only warehouses whose quality warehouse type is not Nessuno are offered as
			// acceptance warehouse.
			DepositoAccettazione.BrowserFilter = DepositoAccettazione_BrowserFilter;
			RigheCicliCollaudo_Fornitura.ViewName = "Modulo";
			RigheCicliCollaudo_Fornitura.BrowserFilter = RigheCicliCollaudo_Fornitura_BrowserFilter;
			RigheCicliCollaudo_Campionatura.ViewName = "Modulo";
			// The sampling form lookup reads the same Modulo view and has its own filter method.
			RigheCicliCollaudo_Campionatura.BrowserFilter = RigheCicliCollaudo_Campionatura_BrowserFilter;
			RigheCicliCollaudo_Fase.ViewName = "CategoriaFasiCollaudo";
		}
		#endregion
		
		#region Manager Override

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			//Abilita controlli
			AbilitaControlli();
		}
		
		//Filtro per Link Modulo
		private void RigheCicliCollaudo_Fornitura_BrowserFilter(BrowserFilterArg arg) {
			// Lists only forms of type CollaudoFornitura. When validity dates are enabled, the
			// forced where pattern refers to the parameters by name: type AND (end date after the
			// application date OR end date null). Renaming a parameter breaks the pattern. The
			// comparison is strictly greater, so a form ending on the application date itself is
			// hidden, while forms with no end date always stay visible.
			arg.Filters.Add(new DataParameter("TipoModulo", "TipoModulo", null, DataType.Int, Operator.Equal, TipoModulo.CollaudoFornitura));
			
			//Gestione Date Validita, visualizza i i record per la quale la data di fine validita e maggiorte della data applicazione o la data di fine validita e nulla
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "TipoModulo AND (FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Equal, null));
			}
		}

		//Filtro per Link Modulo
		private void RigheCicliCollaudo_Campionatura_BrowserFilter(BrowserFilterArg arg) {
			// Repeats the supply form filter, including the CollaudoFornitura type and the same
			// validity date pattern.
			arg.Filters.Add(new DataParameter("TipoModulo", "TipoModulo", null, DataType.Int, Operator.Equal, TipoModulo.CollaudoFornitura));
			
			//Gestione Date Validita, visualizza i i record per la quale la data di fine validita e maggiorte della data applicazione o la data di fine validita e nulla
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "TipoModulo AND (FineValidita OR FineValiditaNulla)";
				arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "QLTModuloTesta", DataType.Date, Operator.Equal, null));
			}
		}
		#endregion Manager Override

		#region Property Event Handler

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			// The Fase column becomes editable only while the changed row has ControlloProduzione
			// set. The flag is set on the shared column descriptor, not per row. Changes on items
			// that are not RigaCicliCollaudo are ignored.
			base.OnDataSlaveChanged(e);
			//Gestione Abilitazione Campo Fase in RigheCicliCollaudo basandosi sul valore relativo al campo ControlloProduzione presenti in Modulo
			if (e.Property == "ControlloProduzione") {
				RigaCicliCollaudo RigheCicliCollaudo = e.CurrentItem as RigaCicliCollaudo;
				if (RigheCicliCollaudo != null) {
					RigheCicliCollaudo_Fase.IsReadOnly = !RigheCicliCollaudo.ControlloProduzione;
				}
			}
		}
		#endregion Property Event Handler

		#region Browser Filter

		private void DepositoAccettazione_BrowserFilter(BrowserFilterArg filters)
		{
			// The filter is added only while an entity is loaded; otherwise all warehouses are
			// listed.
			if (Entity != null) {
				//Filtro Depositi per tipologia richiesta (altrimenti: si visualizzano depositi non collegati alla classe del controllo in esame)
				filters.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));						
			}
		}

		#endregion Browser Filter

		#region Methods
		
		private void AbilitaControlli() 
		{
		
		}
		
		#endregion Methods
	}
}
