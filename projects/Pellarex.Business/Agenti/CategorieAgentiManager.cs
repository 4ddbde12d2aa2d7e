namespace Pellarex.Agenti
{
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.Enum;

	/// <summary>
	/// CategorieAgentiManager (Manager component of CategorieAgenti)
	///</summary>
	public class CategorieAgentiManager : UIManagerBase
	{
		/// <summary>
		/// Entity (Main entity)
		///</summary>
		public CategorieAgentiEntity Entity => (CategorieAgentiEntity)this.mEntity;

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
