// Stand-in for the maker's service library Alvedor.bnNETServiceBasics: the service's settings,
// read from the App.config section that Program names.
using System;
using System.Collections.Specialized;
using System.Configuration;
using Alvedor.bnNETServiceBasics.Settings.Contracts;

namespace Alvedor.bnNETServiceBasics.Settings.Contracts
{
    public interface IBasicServiceSettings
    {
        Lazy<string> BnWinPath { get; }
        string LoginInfo { get; }
    }

    public interface IWindowsServiceSettings
    {
        string ServiceName { get; }
        string ServiceDescription { get; }
        string ServiceDisplayName { get; }
    }
}

namespace Alvedor.bnNETServiceBasics.Settings
{
    public class ServiceBasicsSettings : IBasicServiceSettings, IWindowsServiceSettings
    {
        public ServiceBasicsSettings(string section)
        {
            var values = (NameValueCollection)ConfigurationManager.GetSection(section);
            ServiceName = values["ServiceName"];
            ServiceDescription = values["ServiceDescription"];
            ServiceDisplayName = values["ServiceDisplayName"];
            LoginInfo = values["LoginInfo"];
            BnWinPath = new Lazy<string>(() => values["BnWinPath"]);
        }

        public Lazy<string> BnWinPath { get; }
        public string LoginInfo { get; }
        public string ServiceName { get; }
        public string ServiceDescription { get; }
        public string ServiceDisplayName { get; }
    }
}
