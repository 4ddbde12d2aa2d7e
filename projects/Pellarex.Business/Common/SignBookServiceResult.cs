using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Answer of a call to the SignBook portal: whether it failed and the messages for the user,
    /// the portal's raw answer (Result, added to the exception data when a call throws), the case
    /// (id, code, state, the signers' urls, the portal's id of each DMS file sent) and the portal's
    /// message block (MSG: error code and text, description of the state).
    /// </summary>
    public class SignBookServiceResult
    {
        public SignBookServiceResult()
        {
            MsgList = new MessageList();
            IdFileList = new List<FileSignBook>();
            ServiceResponse = new Response();
        }

        public bool HasErrors { get; set; }

        public MessageList MsgList { get; set; }

        public string Result { get; set; }

        public string IdPratica { get; set; }

        public string CodicePratica { get; set; }

        public StatoPraticaSignBook StatoPratica { get; set; }

        public string UrlPratica { get; set; }

        public string UrlPratica2 { get; set; }

        public List<FileSignBook> IdFileList { get; set; }

        public Response ServiceResponse { get; set; }

        /// <summary>
        /// A document of the case: its DMS id and the id the portal gave it.
        /// </summary>
        public class FileSignBook
        {
            public int IdFileDMS { get; set; }

            public string IdFileSignBook { get; set; }
        }

        public class Response
        {
            public Response()
            {
                MSG = new Message();
            }

            public Message MSG { get; set; }
        }

        public class Message
        {
            public string ERRORCODE { get; set; }

            public string ERRORDESC { get; set; }

            public string DESCSTATO { get; set; }

            /// <summary>
            /// Content of a document of the case, as base64 text.
            /// </summary>
            public string FILEB64 { get; set; }
        }
    }
}
