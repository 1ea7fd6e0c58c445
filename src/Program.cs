/*
 * Entry point that builds the Autofac container, reads the Windows service settings from it and
 * hands control to Topshelf, which runs ServiceControl as a service. The container must exist
 * before HostFactory.Run, because the service name, description and display name come from it.
 */
using Autofac;
using Autofac.Builder;
using Alvedor.bnNETServiceBasics.Extensions;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using bnNetGoogleCalendarSyncService.Infrarstructure;
using bnNetGoogleCalendarSyncService.Service;
using bnNetGoogleCalendarSyncService.Settings;
using ALVEDOR.Logging;
using Topshelf;
using Topshelf.Autofac;

namespace bnNetGoogleCalendarSyncService
{
    static class TextKonstanten
    {
        /// <summary>
        /// Used as the Quartz group name for the sync job, its trigger and the updater's schedule.
        /// </summary>
        public const string ProgramName = "AlvedorGoogleCalendarSyncService"; 
    }

    class Program
    {
        static void Main(string[] args)
        {
          
            var container = BuildContainer();

            IWindowsServiceSettings serviceSettings = container.ResolveWindowsServiceSettings();

            HostFactory.Run(cfg =>
            {
                cfg.UseNLog(container.Resolve<ILogger>().GetLogFactory());
                cfg.UseAutofacContainer(container);
                cfg.Service<Infrarstructure.ServiceControl>(srv =>
                    {
                        // Topshelf resolves ServiceControl from the container, getting its single
                        // registered instance.
                        srv.ConstructUsingAutofacContainer();
                        srv.WhenStarted((s, c) => s.Start(c));
                        srv.WhenStopped((s, c) => s.Stop(c));
                    });

                cfg.RunAsLocalSystem();
                // The service starts automatically but delayed after boot.
                cfg.StartAutomaticallyDelayed();
                cfg.SetServiceName(serviceSettings.ServiceName);
                cfg.SetDescription(serviceSettings.ServiceDescription);
                cfg.SetDisplayName(serviceSettings.ServiceDisplayName);
                // EnableShutdown lets Topshelf pass a system shutdown to Stop.
                cfg.EnableShutdown();

            });

        }

        /// <summary>
        /// Abhängigkeiten registrieren
        /// </summary>
        private static IContainer BuildContainer()
        {
            var c = new ContainerBuilder();

            // SyncSettings reads its values once in its constructor, so as a singleton the
            // interval and week count stay fixed until the service restarts.
            c.RegisterType<Infrarstructure.ServiceControl>().SingleInstance();
            c.RegisterType<SyncSettings>().SingleInstance();
            // SyncJob and SyncService get a new instance on each resolve.
            c.RegisterType<SyncJob>();
            c.RegisterType<SyncService>();
            
            //external Dlls
            c.RegisterType<AlvedorSyncGoogleDllWrapper>().InstancePerLifetimeScope();

            //--- Service allgemein
            c.RegisterServiceConsoleDependencies();
            c.RegisterUpdaterDependencies();
            // The "ServiceBasics" argument is passed on as given.
            c.RegisterBasicAlvedorServiceInternals("ServiceBasics");

            return c.Build(ContainerBuildOptions.None);

        } 
    }
}
