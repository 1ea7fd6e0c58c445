/*
 * Topshelf start and stop handler that builds a Quartz scheduler, registers SyncJob on a repeating
 * trigger together with the updater's schedule, and starts it. The container's job factory is set
 * before any job is scheduled, so Quartz creates SyncJob through it with its dependencies. Stop
 * shuts down the scheduler that Start created and waits for running jobs, so Start must have run
 * first.
 */
using System.Collections.Specialized;
using Quartz.Spi;
using Topshelf;
using Alvedor.bnNETServiceBasics.Settings.Contracts;
using Alvedor.bnNETServiceBasics.Infrastructure;
using bnNetGoogleCalendarSyncService.Settings;
using ALVEDOR.Logging;
using Quartz;
using Quartz.Impl;

namespace bnNetGoogleCalendarSyncService.Infrarstructure
{
    class ServiceControl : Topshelf.ServiceControl
    {
        private readonly ILogger _logger;
        private readonly IJobFactory _jobFactory;
        private readonly IWindowsServiceSettings _windowsServiceSettings;
        private readonly UpdateServiceControl _updateServiceControl;
        private readonly SyncSettings _syncSettings; 
        
        public ServiceControl(ILogger logger, IJobFactory jobFactory, IWindowsServiceSettings windowsServiceSettings, UpdateServiceControl updateServiceControl, SyncSettings syncSettings)
        {
            _logger = logger;
            _jobFactory = jobFactory;
            _windowsServiceSettings = windowsServiceSettings;
            _updateServiceControl = updateServiceControl;
            _syncSettings = syncSettings;
        }

        /// <summary>
        /// Assigned only in Start; Stop reads it.
        /// </summary>
        private IScheduler _sched;
        public bool Start(HostControl hostControl)
        {
            _logger.LogTrace($"{nameof(ServiceControl)}.{nameof(Start)}({hostControl})");
            _logger.LogInfo($"{_windowsServiceSettings.ServiceName} wird gestartet...");
           

            // A single worker thread means the sync job and the update jobs on this scheduler run
            // one at a time, never in parallel.
            var props = new NameValueCollection
            {
                {"quartz.threadPool.threadCount", "1"}
            };

            //SCHEDULER ERSTELLEN
            ISchedulerFactory sf = new StdSchedulerFactory(props);
            // Blocks on the task because Topshelf's Start is synchronous and must return a bool.
            _sched = sf.GetScheduler().Result;

            _sched.JobFactory = _jobFactory;

            //JOBS ERSTELLEN
            _logger.LogInfo("Erstelle Jobs");
            IJobDetail job = JobBuilder.Create<SyncJob>().
                WithIdentity("SyncJob", TextKonstanten.ProgramName).
                Build();

            //TRIGGER ERSTELLEN
            _logger.LogInfo("Erstelle Trigger");
            // The first firing is 3 seconds after start, then every SyncIntervalInMinutes, for
            // example at +3 s, +15 min 3 s, +30 min 3 s with the default of 15.
            ITrigger trigger = TriggerBuilder.Create().
                WithIdentity("SyncJob_Trigger", TextKonstanten.ProgramName).
                StartAt(System.DateTimeOffset.Now.AddSeconds(3)). 
                WithSimpleSchedule(x => x.WithIntervalInMinutes(_syncSettings.SyncIntervalInMinutes).WithMisfireHandlingInstructionIgnoreMisfires().RepeatForever()).
                Build();

            
            //TRIGGER VERKNÜPFEN PER SCHEDULER
            _sched.ScheduleJob(job, trigger).Wait();

            // The updater's jobs join the same scheduler under the same group name before it
            // starts.
            _updateServiceControl.ScheduleAsync(_sched, TextKonstanten.ProgramName).Wait();
            _sched.Start();
    
            return true;
        }

        public bool Stop(HostControl hostControl)
        {
            _logger.LogTrace($"{nameof(ServiceControl)}.{nameof(Stop)}({hostControl})");

            _logger.LogInfo($"{_windowsServiceSettings.ServiceName} wird beendet...");

			// Passing true makes Shutdown wait for a running sync to finish, so service stop
			// blocks until then.
			_sched.Shutdown(true).Wait();
            return true;
        }
    }
}
