/*
 * Runs one sync: it builds a SQL Server connection string, passes it together with the app path,
 * login info and future-week count to the external wrapper, then calls Run. Any exception is
 * logged and swallowed, so SyncJob sees a normal return even when the sync failed.
 */
using System;
using Alvedor.bnNETServiceBasics.Service.Contracts;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using Alvedor.bnNETServiceBasics.Wrapper.Basics;
using Alvedor.bnNETServiceBasics.Wrapper.Basics.Enums;
using bnNetGoogleCalendarSyncService.Settings;
using ALVEDOR.Logging;

namespace bnNetGoogleCalendarSyncService.Service
{
    class SyncService
    {
        private readonly ILogger _logger;
        private readonly ISqlConnectionService _sqlConnectionService;
        private readonly IBasicServiceSettings _basicServiceSettings;
        private readonly BasicsWrapper _basicsWrapper;

        private readonly AlvedorSyncGoogleDllWrapper _alvedorSyncGoogleDllWrapper;
        private readonly SyncSettings _syncSettings;
        public SyncService(ILogger logger, IBasicServiceSettings basicServiceSettings, AlvedorSyncGoogleDllWrapper alvedorSyncGoogleDllWrapper, SyncSettings syncSettings, BasicsWrapper basicsWrapper, ISqlConnectionService sqlConnectionService)
        {
            _logger = logger;
            _basicServiceSettings = basicServiceSettings;
            _alvedorSyncGoogleDllWrapper = alvedorSyncGoogleDllWrapper;
            _syncSettings = syncSettings;
            _basicsWrapper = basicsWrapper;
            _sqlConnectionService = sqlConnectionService;
        }

        public void StartSync()
        {
            _logger.LogTrace($"{nameof(SyncService)}.{nameof(StartSync)}()");
            try
            {
				string connectionstring = GetConnectionString();
                // The connection string goes in twice, once as connectionstring and once as
                // dbPath.
                _alvedorSyncGoogleDllWrapper.SetConfig(connectionstring, _basicServiceSettings.BnWinPath.Value, _basicServiceSettings.LoginInfo, connectionstring, _syncSettings.SyncFutureWeeks);
                _alvedorSyncGoogleDllWrapper.Run();

            }
            catch (Exception ex)
            {
                // Swallowed, so the next trigger simply tries again.
                _logger.LogError(ex, "Fehler beim Starten der Synchronisation!");
            }
        }

        private string GetConnectionString()
        {
            // The returned string uses '|' as the separator between parts.
            string connectionstring = _basicsWrapper.GetDbConnectionstring(DatebaseFamily.MicrosoftSqlServer);
			// Empty entries are dropped, so "srv|db|x||" counts as three parts.
			string[] connectionParts = connectionstring.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than five parts, the first three are kept and "S|DB_USER|DB_PASSWORD|" is
            // appended, so "a|b|c" becomes "a|b|c|S|DB_USER|DB_PASSWORD|". With fewer than three
            // parts the indexing throws, and StartSync logs the error.
            if (connectionParts.Length < 5) connectionstring = connectionParts[0] + "|" + connectionParts[1] + "|" + connectionParts[2] + "|S|DB_USER|DB_PASSWORD|";
            return connectionstring;


        }
    }
}
