// Stand-in for the maker's service library Alvedor.bnNETServiceBasics: the busy state that a
// service console reads, and the SQL connection service.
using System;
using System.IO;
using System.Threading.Tasks;
using Alvedor.bnNETServiceBasics.Settings.Contracts;

namespace Alvedor.bnNETServiceBasics.Service.Contracts
{
    public interface ISqlConnectionService
    {
    }
}

namespace Alvedor.bnNETServiceBasics.Service
{
    public class SqlConnectionService : Contracts.ISqlConnectionService
    {
    }

    /// <summary>
    /// Writes "name;busy;time" to the file named after the service in the program's folder.
    /// </summary>
    public class ServiceInfoWriteService
    {
        private readonly IWindowsServiceSettings _windowsServiceSettings;

        public ServiceInfoWriteService(IWindowsServiceSettings windowsServiceSettings)
        {
            _windowsServiceSettings = windowsServiceSettings;
        }

        public Task WriteMyInformationBusyStartAsync() => WriteAsync(true);

        public Task WriteMyInformationBusyEndAsync() => WriteAsync(false);

        private Task WriteAsync(bool busy)
        {
            string name = _windowsServiceSettings.ServiceName;
            return File.WriteAllTextAsync(Path.Combine(AppContext.BaseDirectory, name + ".txt"), $"{name};{busy};{DateTime.Now:s}");
        }
    }
}
