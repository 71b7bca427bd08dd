using Quartz;
using System;
using System.Threading.Tasks;

namespace NorleZa.QuartzWorker
{
    /// <summary>
    /// Base Quartz
    /// </summary>
    public class QuartzJob : IJob
    {
        /// <summary>
        /// 实现对象 执行DoWork
        /// </summary>
        public event EventHandler DoWork;

        /// <summary>
        /// Cron表达式
        /// </summary>
        public string CronExpression;

        public Task Execute(IJobExecutionContext context)
        {
            // Throws if no handler was attached; the sender and event args are always null.
            DoWork(null, null);
            return Task.CompletedTask;
        }
    }
}
