// Stand-in for the maker's logging library ALVEDOR.Logging: the members the service calls,
// written to NLog.
using System;
using NLog;

namespace ALVEDOR.Logging
{
    public interface ILogger
    {
        void LogTrace(string message);
        void LogInfo(string message);
        void LogError(Exception exception, string message);
        LogFactory GetLogFactory();
    }

    public class NLogLogger : ILogger
    {
        private readonly Logger _logger;

        public NLogLogger(string name)
        {
            _logger = LogManager.GetLogger(name);
        }

        public void LogTrace(string message) => _logger.Trace(message);

        public void LogInfo(string message) => _logger.Info(message);

        public void LogError(Exception exception, string message) => _logger.Error(exception, message);

        public LogFactory GetLogFactory() => _logger.Factory;
    }
}
