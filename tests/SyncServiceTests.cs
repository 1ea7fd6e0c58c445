/*
 * Runs the Google calendar sync service against its App.config, captures NLog output in memory and
 * edits the config file for each test. Each test builds a fresh container through Program's
 * private BuildContainer, so settings are read again after an edit. The constructor saves the
 * config text and Dispose writes it back, so every test starts from the same values. Parallel runs
 * are turned off because all tests share the config file, the global NLog configuration and the
 * busy file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using bnNetGoogleCalendarSyncService.Service;
using bnNetGoogleCalendarSyncService.Settings;
using NLog;
using NLog.Config;
using NLog.Targets;
using Topshelf;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace bnNetGoogleCalendarSyncService.Tests
{
    public class SyncServiceTests : IDisposable
    {
        /// <summary>
        /// This is the test host's own config file, the one ConfigurationManager reads. SetConfig
        /// edits it on disk.
        /// </summary>
        private readonly string _configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
        private readonly string _originalConfig;
        private readonly MemoryTarget _log = new MemoryTarget { Layout = "${level}|${message}|${exception}" };

        public SyncServiceTests()
        {
            _originalConfig = File.ReadAllText(_configFile);
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(_log);
            // This configuration is global. NLogLogger takes its loggers from LogManager, so
            // everything the service logs ends up in _log.
            LogManager.Configuration = config;
        }

        public void Dispose()
        {
            File.WriteAllText(_configFile, _originalConfig);
            RefreshSections();
        }

        private static void RefreshSections()
        {
            // ConfigurationManager caches sections, so edits made on disk are not seen until the
            // section is refreshed.
            ConfigurationManager.RefreshSection("appSettings");
            ConfigurationManager.RefreshSection("ServiceBasics");
        }

        private static IContainer BuildContainer()
        {
            return (IContainer)typeof(Program).GetMethod("BuildContainer", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        private void SetConfig(string key, string value)
        {
            XDocument config = XDocument.Load(_configFile);
            // Single throws when the key is missing or appears twice anywhere in the file,
            // whatever the section.
            config.Descendants("add").Single(e => (string)e.Attribute("key") == key).SetAttributeValue("value", value);
            config.Save(_configFile);
            RefreshSections();
        }

        /// <summary>
        /// Each sync run adds one line here, because the sync library's Running logs with this
        /// prefix.
        /// </summary>
        private string[] SyncLines => _log.Logs.Where(l => l.Contains("Google-Sync")).ToArray();

        /// <summary>
        /// ServiceInfoWriteService writes "name;busy;time" to this file, so content that starts
        /// with the name and False means the last write was busy end.
        /// </summary>
        private static string BusyFile => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "AlvedorGoogleCalendarSyncService.txt"));

        [Fact]
        public void StartedServiceSyncsOnceWithTheRebuiltConnectionAndStops()
        {
            var service = BuildContainer().Resolve<Infrarstructure.ServiceControl>();

            Assert.True(service.Start(new HostControl()));
            // The sync runs on a scheduler thread, so the test polls for up to 15 seconds.
            Assert.True(SpinWait.SpinUntil(() => SyncLines.Length > 0, TimeSpan.FromSeconds(15)));
            Assert.True(service.Stop(new HostControl()));

            string line = Assert.Single(SyncLines);
            // Server, database and user come from the connection string in the config. With 26
            // future weeks the end date is today plus 182 days.
            Assert.Contains($"Server localhost, Datenbank KALENDER, Benutzer DB_USER, Login SYNC, bis {DateTime.Today.AddDays(7 * 26):yyyy-MM-dd}", line);
            Assert.StartsWith("AlvedorGoogleCalendarSyncService;False;", BusyFile);
        }

        [Fact]
        public void SettingsAreReadFromAppConfig()
        {
            SetConfig("SyncIntervalInMinutes", "5");
            SetConfig("SyncFutureWeeks", "4");

            var settings = BuildContainer().Resolve<SyncSettings>();

            Assert.Equal(5, settings.SyncIntervalInMinutes);
            Assert.Equal(4, settings.SyncFutureWeeks);
        }

        [Theory]
        [InlineData("viertel", "halbes Jahr", 2)]
        [InlineData("0", "0", 0)]
        public void NonNumericOrZeroSettingsFallBackTo15And26WithParseErrorsLogged(string interval, string weeks, int errors)
        {
            SetConfig("SyncIntervalInMinutes", interval);
            SetConfig("SyncFutureWeeks", weeks);

            var settings = BuildContainer().Resolve<SyncSettings>();

            Assert.Equal(15, settings.SyncIntervalInMinutes);
            Assert.Equal(26, settings.SyncFutureWeeks);
            // Each non-numeric value logs one FormatException, two in all. The zeros parse without
            // error but still fall back to 15 and 26.
            Assert.Equal(errors, _log.Logs.Count(l => l.StartsWith("Error|") && l.Contains("FormatException")));
        }

        [Fact]
        public void ConnectionStringOfFiveOrMorePartsIsHandedOnAsItIs()
        {
            // Splitting on | gives seven parts, the last one empty. The sync logs parts 0, 1 and
            // 4, which are srv, db and sync.
            SetConfig("MicrosoftSqlServer", "srv|db|x|S|sync|geheim|");

            BuildContainer().Resolve<SyncService>().StartSync();

            Assert.Contains("Server srv, Datenbank db, Benutzer sync,", Assert.Single(SyncLines));
        }

        [Fact]
        public async Task ConnectionStringOfFewerThanThreePartsIsLoggedAndTheJobStillWritesBusyEnd()
        {
            SetConfig("MicrosoftSqlServer", "srv|db");

            // Null takes the place of the Quartz context, so this test only holds while the job
            // does not read the context on this path.
            await BuildContainer().Resolve<Infrarstructure.SyncJob>().Execute(null);

            Assert.Contains(_log.Logs, l => l.StartsWith("Error|Fehler beim Starten der Synchronisation!|") && l.Contains("IndexOutOfRangeException"));
            Assert.Empty(SyncLines);
            // The busy end is still written after the failed start.
            Assert.StartsWith("AlvedorGoogleCalendarSyncService;False;", BusyFile);
        }
    }
}
