using System;

namespace OndaSetup.Entities
{
    /// <summary>
    /// Describes one prerequisite. Install receives the entity itself, so the routine can read
    /// ExecutableFile, ExecutableArguments and the registry fields, and can set InstalledVersion.
    /// Nothing here is validated, and Install stays null until assigned, so callers must check it
    /// before invoking.
    /// </summary>
    public class RequirementEntity
    {
        /// <summary>
        /// Determina se è obbligatorio effettuare l'installazione del prerequisito
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Descrizione del prerequisito
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Metodo che esegue la procedura di installazione del prerequisito
        /// </summary>
        public Action<RequirementEntity> Install { get; set; }

        /// <summary>
        /// Nome della chiave di registro per il controllo di installazione
        /// </summary>
        public string RegistryKeyName { get; set; }

        /// <summary>
        /// Valore della chiave di registro per il controllo di installazione
        /// </summary>
        public string RegistryKeyValue { get; set; }
        
        /// <summary>
        /// Eseguibile invocato per effettuare l'installazione del prerequisito
        /// </summary>
        public string ExecutableFile { get; set; }

        /// <summary>
        /// Argomenti a linea di comando invocati con l'eseguibile per effettuare l'installazione del prerequisito in modalità automatica 
        /// </summary>
        public string ExecutableArguments { get; set; }

        /// <summary>
        /// Azione da eseguire sul prerequisito
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Versione installata
        /// </summary>
        public string InstalledVersion { get; set; }

        /// <summary>
        /// Determina lo stato di copia locale della dll
        /// </summary>
        public bool CopyLocal { get; set; }
    }
}
