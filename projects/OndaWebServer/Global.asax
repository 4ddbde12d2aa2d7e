<%@ Application Codebehind="Global.asax.cs" Inherits="OndaWebServer.WebApiApplication" Language="C#" %>
