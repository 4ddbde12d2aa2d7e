/*
 * Forwards error logging, sign-in and runtime preloading to the object TypeHelper.Create returns
 * for one assembly-qualified type name, resolving it anew on every call.
 */
namespace Pellarex.EstroAF
{
    using System;
    using System.IO;
    using Pellarex.EstroAF.Core;
public class  WebApplicationServiceProxy
    {
        public static void SaveServerError(string modul, string operationName, Exception ex){
		dynamic t=TypeHelper.Create("Pellarex.EstroAF.Services.WebApplicationService, CoreServices");
        t.SaveServerError(modul, operationName, ex);
        }
		
        public static ResultEntity SignIn(string idCloud, string userName, string pwd){
		dynamic t=TypeHelper.Create("Pellarex.EstroAF.Services.WebApplicationService, CoreServices");
        // The dynamic result is converted to ResultEntity here, so a different returned type fails
        // at runtime.
        return  t.SignIn(idCloud, userName, pwd);
        }
		
        public static void PreloadCRRuntime(){
		dynamic t=TypeHelper.Create("Pellarex.EstroAF.Services.WebApplicationService, CoreServices");
        t.PreloadCRRuntime();
        }


    }
}
