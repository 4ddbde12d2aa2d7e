/*
 * Holds the data for one private cloud node: ids, LicenzaUso, node name, the Attivo flag and
 * CryptedSetupPassword.
 */
namespace Pellarex.EstroAF.Engines.Core
{
    public class PrivateCloudNodeEntity
	{	
		public int IDCloud { get; set; }	
		
		public int IDAttivazione { get; set; }	
		
		public string LicenzaUso { get; set; }	
		
		public string NodeName { get; set; }	
		
		public bool Attivo { get; set; }	
		
		public string CryptedSetupPassword { get; set; }

		public PrivateCloudNodeEntity()
        {

        }
	}
}
