<%@ Application Language="C#" Inherits="telraRa.Web.Global" %>
