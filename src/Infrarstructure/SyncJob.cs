/*
 * Quartz job for one sync run: it marks the service busy, runs the sync, then marks it done.
 * DisallowConcurrentExecution stops Quartz from running a second instance of this job while one is
 * still busy.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Alvedor.bnNETServiceBasics.Infrastructure.Contracts;
using bnNetGoogleCalendarSyncService.Service;
using ALVEDOR.Logging;
using Alvedor.bnNETServiceBasics.Service;
using Quartz;

namespace bnNetGoogleCalendarSyncService.Infrarstructure
{
    [DisallowConcurrentExecution]
    class SyncJob : IAlvedorJob
    {
        private readonly ILogger _logger;
        private readonly SyncService _syncService;
        private readonly ServiceInfoWriteService _serviceInfoWriteService;

        public SyncJob(ILogger logger, SyncService syncService, ServiceInfoWriteService serviceInfoWriteService)
        {
            _logger = logger;
            _syncService = syncService;
            _serviceInfoWriteService = serviceInfoWriteService;
        }
 
        public async Task Execute(IJobExecutionContext context)
        {
            _logger.LogTrace($"{nameof(SyncJob)}.{nameof(Execute)}({context})");

            try
            {
                await _serviceInfoWriteService.WriteMyInformationBusyStartAsync().ConfigureAwait(false);
               
                // StartSync is synchronous and catches its own exceptions, so a failed sync still
                // reaches the busy-end write below.
                _syncService.StartSync();

                await _serviceInfoWriteService.WriteMyInformationBusyEndAsync().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // The message is logged, then the inner exception separately, because wrapped
                // errors often hide the cause there.
                _logger.LogError(e, e.Message);
                if (e.InnerException != null) _logger.LogError(e.InnerException, "Innerexception: " + e.InnerException.Message);
                // The rethrow hands the failure to Quartz; the busy-end write is skipped when the
                // busy-start write fails.
                throw;
            }

        
        }

        public ILifetimeScope LifetimeScope { get; set; } 
        

    }
   
}
