/*
 * Wires the application's dependencies once at start: AutoMapper gets the memo profile, and a
 * Unity container maps the memo repository and service interfaces to their classes. Before each
 * page runs, that container fills the page's properties, so pages get a service whose repository
 * uses the telraRa connection string.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using AutoMapper;
using Unity;
using Unity.Injection;
using telraRa.Interface.AutoMapperProfile;
using telraRa.Interface.Repository;
using telraRa.Interface.Service;
using telraRa.Repository;
using telraRa.Service;

namespace telraRa.Web
{
    public class Global : HttpApplication
    {
        private static IUnityContainer _container;

        protected void Application_Start(object sender, EventArgs e)
        {
            Mapper.Initialize(cfg => cfg.AddProfile<cysalinMemoProfile>());

            ConnectionStringSettings vSetting = ConfigurationManager.ConnectionStrings["telraRa"];
            // Each resolve builds the repository from these two strings; with no telraRa entry
            // vSetting is null and start throws NullReferenceException.
            _container = new UnityContainer()
                .RegisterType<ItsbMemoRepository, cysalinMemoRepository>(new InjectionConstructor(vSetting.ConnectionString, vSetting.ProviderName))
                .RegisterType<ItsbMemoService, cysalinMemoService>();
        }

        /// <summary>
        /// Sets each page's [Dependency] properties before it runs.
        /// </summary>
        protected void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            if (Context.Handler is Page)
                _container.BuildUp(Context.Handler.GetType(), Context.Handler);
        }
    }
}
