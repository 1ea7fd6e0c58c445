// Stand-in for the maker's sync library bnNETSyncGOOGLE.dll: the real one syncs the calendar
// database with Google's calendar server, a server and a sign-in that can't be had here. Running
// logs what it would sync instead.
using System;
using ALVEDOR.Logging;

namespace bnNETSyncGOOGLE
{
    public class alvedorSyncGOOGLE
    {
        private ILogger _logger;
        private string _connectionstring;
        private string _loginInfo;
        private int _syncWeeksFuture;

        public void SetLogger(ILogger logger)
        {
            _logger = logger;
        }

        public void SetConfig(string connectionstring, string appPath, string loginInfo, string dbPath, int syncWeeksFuture)
        {
            _connectionstring = connectionstring;
            _loginInfo = loginInfo;
            _syncWeeksFuture = syncWeeksFuture;
        }

        /// <summary>
        /// Server, database and user are the first, second and fifth parts of the connection string.
        /// </summary>
        public void Running()
        {
            string[] parts = _connectionstring.Split('|');
            _logger.LogInfo($"Google-Sync: Server {parts[0]}, Datenbank {parts[1]}, Benutzer {parts[4]}, Login {_loginInfo}, bis {DateTime.Today.AddDays(7 * _syncWeeksFuture):yyyy-MM-dd}");
        }
    }
}
