using System;
using System.Net;
using System.Net.Http;
using Pellarex.EstroAF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace Pellarex.Servizi
{     
   /// <summary>
   /// Classe con parametri di uscita delle chiamate API
   /// </summary>
   public class TilbyResult
   {     
      /// <summary>
      /// IsSuccessStatusCode
      /// </summary>
      public Boolean IsSuccessStatusCode { get; set; }
      /// <summary>
      /// Body
      /// </summary>
      public String Body { get; set; }
      /// <summary>
      /// StatusCode
      /// </summary>
      public HttpStatusCode StatusCode { get; set; }
      /// <summary>
      /// ReasonPhrase
      /// </summary>
      public String ReasonPhrase { get; set; }
      /// <summary>
      /// jArray
      /// </summary>
      public JArray jArray { get; set; }
   }  
}
