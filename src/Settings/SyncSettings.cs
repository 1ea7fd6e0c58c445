using System;
using System.Configuration;
using ALVEDOR.Logging;

namespace bnNetGoogleCalendarSyncService.Settings
{
    class SyncSettings
    {
        private readonly ILogger _logger;
        public SyncSettings(ILogger logger)
        {
            _logger = logger;
            // Both values are read once at construction; changing the config file needs a service
            // restart to take effect.
            Initialize();
        }

        private void Initialize()
        {
            _logger.LogTrace($"{nameof(SyncSettings)}.{nameof(Initialize)}()");

            HandleSyncInterval();
            HandleSyncFutureWeeks();
        }
          
        public int SyncIntervalInMinutes { get; private set; }
        public int SyncFutureWeeks { get; private set; }

        private void HandleSyncInterval()
        {
            try
            {
                // Convert.ToInt32 returns 0 for a missing key and only throws on non-numeric text,
                // so a missing or zero setting gets the fallback of 15 here.
                SyncIntervalInMinutes = Convert.ToInt32(ConfigurationManager.AppSettings["SyncIntervalInMinutes"]);
                if (SyncIntervalInMinutes <= 0)
                    SyncIntervalInMinutes = 15;

            }
            catch (Exception ex)
            {
                // Fallback when the config value cannot be parsed.
                SyncIntervalInMinutes = 15;
                _logger.LogError(ex, ex.ToString());
            }

            _logger.LogInfo($"Sync Interval {SyncIntervalInMinutes} Minuten");
        }

        private void HandleSyncFutureWeeks()
        {
            try
            {
                SyncFutureWeeks = Convert.ToInt32(ConfigurationManager.AppSettings["SyncFutureWeeks"]);
                if (SyncFutureWeeks <= 0)
                    SyncFutureWeeks = 26;

            }
            catch (Exception ex)
            {
                // Fallback of 26 weeks on parse failure; a missing or zero key gets it above.
                SyncFutureWeeks = 26;
                _logger.LogError(ex, ex.ToString());
            }

            _logger.LogInfo($"Sync bis {SyncFutureWeeks} Wochen in die Zukunft");
        }
    }
}
