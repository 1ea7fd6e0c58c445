// Stand-in for the maker's service library Alvedor.bnNETServiceBasics: the Quartz job factory
// and the updater, whose update server is not rebuilt.
using System.Threading.Tasks;
using ALVEDOR.Logging;
using Alvedor.bnNETServiceBasics.Infrastructure.Contracts;
using Autofac;
using Quartz;
using Quartz.Spi;

namespace Alvedor.bnNETServiceBasics.Infrastructure.Contracts
{
    public interface IAlvedorJob : IJob
    {
        ILifetimeScope LifetimeScope { get; set; }
    }
}

namespace Alvedor.bnNETServiceBasics.Infrastructure
{
    /// <summary>
    /// Each job runs in its own child lifetime scope, disposed when Quartz returns the job.
    /// </summary>
    public class AlvedorJobFactory : IJobFactory
    {
        private readonly ILifetimeScope _lifetimeScope;

        public AlvedorJobFactory(ILifetimeScope lifetimeScope)
        {
            _lifetimeScope = lifetimeScope;
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            ILifetimeScope scope = _lifetimeScope.BeginLifetimeScope();
            var job = (IAlvedorJob)scope.Resolve(bundle.JobDetail.JobType);
            job.LifetimeScope = scope;
            return job;
        }

        public void ReturnJob(IJob job)
        {
            ((IAlvedorJob)job).LifetimeScope.Dispose();
        }
    }

    /// <summary>
    /// Plain stand-in: the real updater schedules jobs that ask an update server, which is not
    /// rebuilt, so nothing is scheduled.
    /// </summary>
    public class UpdateServiceControl
    {
        private readonly ILogger _logger;

        public UpdateServiceControl(ILogger logger)
        {
            _logger = logger;
        }

        public Task ScheduleAsync(IScheduler scheduler, string group)
        {
            _logger.LogInfo($"Updater für {group}: kein Update-Server, keine Update-Jobs geplant");
            return Task.CompletedTask;
        }
    }
}
