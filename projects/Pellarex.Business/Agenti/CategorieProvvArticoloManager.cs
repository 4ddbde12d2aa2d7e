namespace Pellarex.Agenti
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.Enum;

	/// <summary>
	/// CategorieProvvArticolo (Manager component of CategorieProvvArticolo)
	///</summary>
	public class CategorieProvvArticoloManager : UIManagerBase
	{
		/// <summary>
		/// Entity (Main entity)
		///</summary>
		public CategorieProvvArticoloEntity Entity => (CategorieProvvArticoloEntity)this.mEntity;

		/// <summary>
		/// mCommand
		///</summary>
		protected CardCommand mCommand;
		
		/// <summary>
		/// OnInit (AF internal method)
		///</summary>
		public override void OnInit()
		{
			// mCommand is automatic created
			mCommand = CreateCommand<CardCommand>();
		}
	
		/// <summary>
		/// OnDataLoaded 
		///</summary>
		protected override void OnDataLoaded()
		{
			// Please, don't remove the call to base.OnDataLoaded();
			base.OnDataLoaded();
		}
	}}
