// Stand-in for the maker's service library Alvedor.bnNETServiceBasics: the Autofac registrations
// that the service's Program calls.
using ALVEDOR.Logging;
using Alvedor.bnNETServiceBasics.Infrastructure;
using Alvedor.bnNETServiceBasics.Service;
using Alvedor.bnNETServiceBasics.Service.Contracts;
using Alvedor.bnNETServiceBasics.Settings;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using Alvedor.bnNETServiceBasics.Wrapper.Basics;
using Autofac;
using Quartz.Spi;

namespace Alvedor.bnNETServiceBasics.Extensions
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// Logger, settings of the App.config section, job factory, BasicsWrapper and SQL connection.
        /// </summary>
        public static void RegisterBasicAlvedorServiceInternals(this ContainerBuilder builder, string section)
        {
            builder.Register(_ => new ServiceBasicsSettings(section)).As<IBasicServiceSettings>().As<IWindowsServiceSettings>().SingleInstance();
            builder.Register(c => new NLogLogger(c.Resolve<IWindowsServiceSettings>().ServiceName)).As<ILogger>().SingleInstance();
            builder.RegisterType<AlvedorJobFactory>().As<IJobFactory>().SingleInstance();
            builder.Register(_ => new BasicsWrapper(section));
            builder.RegisterType<SqlConnectionService>().As<ISqlConnectionService>();
        }

        public static void RegisterServiceConsoleDependencies(this ContainerBuilder builder)
        {
            builder.RegisterType<ServiceInfoWriteService>();
        }

        public static void RegisterUpdaterDependencies(this ContainerBuilder builder)
        {
            builder.RegisterType<UpdateServiceControl>();
        }

        public static IWindowsServiceSettings ResolveWindowsServiceSettings(this IContainer container)
        {
            return container.Resolve<IWindowsServiceSettings>();
        }
    }
}
