namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Classe di supporto per tenere traccia dei dettagli modificati per le proposte da modificare
    /// nel database
    /// </summary>
    public class DettagliModificatiProposte
	{
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="idProposta">IdProposta legato al bufferlist dettaglimodificati</param> 
        public DettagliModificatiProposte(int idProposta)
		{
			IdProposta = idProposta;
		}

		/// <summary>
		/// IdProposta legato al bufferlist dettaglimodificati
		/// </summary>
		public int IdProposta { get; set; }
	}
}
