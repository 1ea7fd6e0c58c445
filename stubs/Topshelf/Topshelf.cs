// Stand-in for the Windows service host Topshelf (with Topshelf.Autofac and Topshelf.NLog): runs
// the service in the console until Ctrl+C. Installing as a Windows service needs Windows' service
// manager, which is not rebuilt: the run-as, start and shutdown options are kept, not acted on.
using System;
using System.Threading;
using Autofac;
using NLog;

namespace Topshelf
{
    public interface ServiceControl
    {
        bool Start(HostControl hostControl);
        bool Stop(HostControl hostControl);
    }

    public class HostControl
    {
    }

    public static class HostFactory
    {
        /// <summary>
        /// Unlike Topshelf, which returns an exit code and reads install or uninstall commands from
        /// the command line, this only runs the service in the console.
        /// </summary>
        public static void Run(Action<HostConfigurator> configure)
        {
            var configurator = new HostConfigurator();
            configure(configurator);
            configurator.Run();
        }
    }

    public class HostConfigurator
    {
        private string _serviceName;
        private Func<HostControl, bool> _start;
        private Func<HostControl, bool> _stop;

        internal LogFactory LogFactory { get; set; } = LogManager.LogFactory;

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var configurator = new ServiceConfigurator<T>();
            configure(configurator);
            T service = null;
            _start = c => configurator.Started(service = configurator.Factory(), c);
            _stop = c => configurator.Stopped(service, c);
        }

        /// <summary>
        /// This setter and the four after it have empty bodies. Topshelf keeps the account, delayed
        /// automatic start, shutdown handling, description and display name for installing the
        /// Windows service.
        /// </summary>
        public void RunAsLocalSystem()
        {
        }

        public void StartAutomaticallyDelayed()
        {
        }

        public void EnableShutdown()
        {
        }

        public void SetServiceName(string serviceName) => _serviceName = serviceName;

        public void SetDescription(string description)
        {
        }

        public void SetDisplayName(string displayName)
        {
        }

        internal void Run()
        {
            Logger logger = LogFactory.GetLogger(nameof(Topshelf));
            var hostControl = new HostControl();
            var stopRequested = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                stopRequested.Set();
            };
            if (!_start(hostControl))
                return;
            logger.Info($"{_serviceName} läuft, Strg+C beendet ihn");
            stopRequested.Wait();
            _stop(hostControl);
        }
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<T> Factory { get; set; }
        internal Func<T, HostControl, bool> Started { get; private set; }
        internal Func<T, HostControl, bool> Stopped { get; private set; }

        public void WhenStarted(Func<T, HostControl, bool> start) => Started = start;

        public void WhenStopped(Func<T, HostControl, bool> stop) => Stopped = stop;
    }

    public static class NLogConfiguratorExtensions
    {
        public static void UseNLog(this HostConfigurator configurator, LogFactory logFactory)
        {
            configurator.LogFactory = logFactory;
        }
    }
}

namespace Topshelf.Autofac
{
    public static class AutofacConfiguratorExtensions
    {
        private static IContainer _container;

        public static void UseAutofacContainer(this HostConfigurator configurator, IContainer container)
        {
            _container = container;
        }

        public static void ConstructUsingAutofacContainer<T>(this ServiceConfigurator<T> configurator) where T : class
        {
            configurator.Factory = () => _container.Resolve<T>();
        }
    }
}
