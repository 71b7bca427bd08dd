/*
 * Wraps one Quartz scheduler. The constructor configures a five-thread pool and a remoting
 * exporter, AddWork registers a QuartzJob subclass under a cron trigger, and Start and Stop begin
 * and end firing. Only the job's type and CronExpression are kept, and Quartz creates fresh
 * instances from that type.
 */
using Quartz;
using Quartz.Impl;
using System;
using System.Collections.Specialized;

namespace NorleZa.QuartzWorker
{
    public class QuartzWorker
    {
        private readonly IScheduler _scheduler;

        public QuartzWorker()
        {
            var properties = new NameValueCollection();
            // 默认线程池
            properties["quartz.threadPool.type"] = "Quartz.Simpl.SimpleThreadPool, Quartz";
            properties["quartz.threadPool.threadCount"] = "5";
            properties["quartz.threadPool.threadPriority"] = "Normal";
            // Set remote export configuration parameters
            properties["quartz.scheduler.exporter.type"] = "Quartz.Simpl.RemotingSchedulerExporter, Quartz";
            properties["quartz.scheduler.exporter.port"] = "899";
            properties["quartz.scheduler.exporter.bindName"] = "QuartzScheduler";
            properties["quartz.scheduler.exporter.channelType"] = "tcp";
            properties["quartz.scheduler.exporter.rejectRemoteRequests"] = "true";
            StdSchedulerFactory factory = new StdSchedulerFactory(properties);
            _scheduler = factory.GetScheduler().Result;
        }

        /// <summary>
        /// 添加一个定时任务
        /// </summary>
        /// <param name="job"></param>
        public void AddWork(QuartzJob job)
        {
            Type jobType = job.GetType();
            // Names come from the full type name, e.g. JobName_NorleZa.QuartzWorker.PushWorkorder.
            // Adding the same type twice therefore reuses both the job key and the trigger key,
            // and the second ScheduleJob fails because the trigger already exists.
            string jobName = "JobName_" + jobType;
            string jobGroup = "JobGroup_" + jobType;
            //任务名称和组构成任务key  
            var jobDetail = new Quartz.Impl.JobDetailImpl(jobName, jobGroup, jobType, true, true);
            //创建任务触发器  
            //使用CronTrigger规则   
            Quartz.Impl.Triggers.CronTriggerImpl cronTrigger = new Quartz.Impl.Triggers.CronTriggerImpl("trigger" + jobName, "triggergroup" + jobName, jobName, jobGroup, job.CronExpression);
            // The job is stored as durable first, because the trigger points at it by name and
            // group and cannot be scheduled before it exists.
            _scheduler.AddJob(jobDetail, true).Wait();
            _scheduler.ScheduleJob(cronTrigger).Wait();
        }

        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {
            _scheduler.Start().Wait();
        }

        /// <summary>
        /// Stop
        /// </summary>
        public void Stop()
        {
            // Passing true waits for running jobs to finish.
            _scheduler.Shutdown(true).Wait();
        }
    }
}
