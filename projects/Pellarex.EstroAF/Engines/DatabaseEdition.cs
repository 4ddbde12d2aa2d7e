namespace Pellarex.Engines
{
	/// <summary>
	/// Reporesent the possible edition of the target database
	/// </summary>
	public enum DatabaseEdition
	{
		/// <summary>
		/// The normal sql server edition, with all normal functionality
		/// </summary>
		Normal,
		/// <summary>
		/// The basic azure edition, with some functionality reduced
		/// </summary>
		AzureBasic,
		/// <summary>
		/// The standard azure edition, level S0, with some functionality reduced
		/// </summary>
		AzureS0,
		/// <summary>
		/// The standard azure edition, level S1, with some functionality reduced
		/// </summary>
		AzureS1,
		/// <summary>
		/// The standard azure edition, level S2, with some functionality reduced
		/// </summary>
		AzureS2,
		/// <summary>
		/// The standard azure edition, level S3, with some functionality reduced
		/// </summary>
		AzureS3,
		/// <summary>
		/// The premium azure edition, level P1, with almost all normal functionality
		/// </summary>
		AzureP1,
		/// <summary>
		/// The premium azure edition, level P2, with almost all normal functionality
		/// </summary>
		AzureP2,
		/// <summary>
		/// The premium azure edition, level P3, with almost all normal functionality
		/// </summary>
		AzureP3,
		/// <summary>
		/// The premium azure edition, level P4, with almost all normal functionality
		/// </summary>
		AzureP4,
		/// <summary>
		/// The premium azure edition, level P6, with almost all normal functionality
		/// </summary>
		AzureP6,
		/// <summary>
		/// The premium azure edition, level P11, with almost all normal functionality
		/// </summary>
		AzureP11,
		/// <summary>
		/// Elastic pool
		/// </summary>
		AzureElasticPool
	}
}
