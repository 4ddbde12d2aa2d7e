
namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe che espone metodi core relativi al context.
    /// </summary>
    public static class UserContextCore
    {
        /// <summary>
        /// Restituisce il context corrente.
        /// </summary>
        /// <value>Current.</value>
        public static IUserContext Current
        {
            get { return UserContext.Current; }
        }

        /// <summary>
        /// Serializza il context corrente per JSON VISION RPC.
        /// </summary>
        /// <returns>Stringa rappresentante il context.</returns>
        public static string SerializeForJsonVisionRPC()
        {
            return UserContext.SerializeForJsonVisionRPC();
        }

        /// <summary>
        /// Deserializza la stringa che rappresenta il context.
        /// </summary>
        /// <param name="content">Stringa che rappresenta il context.</param>
        /// <returns>Oggetto context.</returns>
        public static UserContext DeserializeForJsonVisionRPC(string content)
        {
            // The content is deserialized as it is. Unlike the WCF form it is not gzip-compressed,
            // so the two strings are not interchangeable. A payload of another type fails the
            // cast.
            return (UserContext)SerializeHelper.DataContractDeserialize(content);
        }

        /// <summary>
        /// Serializza il context corrente per WCF.
        /// </summary>
        /// <returns>Stringa rappresentante il context.</returns>
        public static string SerializeForWCF()
        {
            return UserContext.SerializeForWCF();
        }

        /// <summary>
        /// Deserializza la stringa che rappresenta il context.
        /// </summary>
        /// <param name="buffer">Stringa che rappresenta il context.</param>
        /// <returns>Oggetto context.</returns>
        public static UserContext DeserializeForWCF(string buffer)
        {
            // The WCF form is gzip-compressed, so it is unzipped before data-contract
            // deserialization.
            return (UserContext)SerializeHelper.DataContractDeserialize(GzipHelper.UnZip(buffer));
        }

        /// <summary>
        /// Aggiorna la propietà CallContext in maniera da avere l'oggetto aggiornato.
        /// </summary>
        /// <param name="context">Oggetto context.</param>
        public static void UpdateContext(UserContext context)
        {
            UserContext.SetCurrentClientContext(context);
        }
    }
}
