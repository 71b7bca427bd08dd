/*
 * Exercises QuartzWorker end to end: a once-a-second job must fire and be awaited by Stop, a
 * remote trigger must make PushWorkorder call seven endpoints in order against a local
 * HttpListener, and a 500 from one endpoint must end the push with a WebException.
 */
using Quartz;
using Quartz.Impl;
using Quartz.Simpl;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace NorleZa.QuartzWorker.Tests
{
    // One class, so the tests run one after another: a process holds one scheduler and one port 899.
    public class QuartzWorkerTests
    {
        static readonly string[] Paths = { "/api/FaultRepair/Evaluate", "/api/FaultRepair/Automatic", "/api/T_Car_WorkOrder/Evaluate",
            "/api/InternalMessages/DingTalkGetMessage", "/api/FaultRepair/AutoSendOverTimeMsg", "/api/FaultRepair/AutoChangeDealMan", "/api/SMS/GetSMSReceive" };

        /// <summary>
        /// Shared static signals, set from inside the job body so the test thread can observe it.
        /// </summary>
        static readonly ManualResetEventSlim Started = new ManualResetEventSlim(), Finished = new ManualResetEventSlim();

        public class EverySecond : QuartzJob
        {
            public EverySecond()
            {
                // Quartz cron with a seconds field, so every field wildcarded fires once per
                // second.
                CronExpression = "* * * * * ?";
                // The one-second sleep between the two signals means Finished is set only if Stop
                // waited for the running job.
                DoWork += (sender, e) => { Started.Set(); Thread.Sleep(1000); Finished.Set(); };
            }
        }

        [Fact]
        public void AddedJobFiresAndStopWaitsForIt()
        {
            QuartzWorker worker = new QuartzWorker();
            worker.AddWork(new EverySecond());
            // Registering the same job type a second time is expected to throw.
            Assert.ThrowsAny<Exception>(() => worker.AddWork(new EverySecond()));
            worker.Start();
            Assert.True(Started.Wait(5000));
            worker.Stop();
            Assert.True(Finished.IsSet);
        }

        // Answers each request with 200, or with 500 at failPath, and records the paths in order.
        static HttpListener Serve(List<string> paths, string failPath)
        {
            HttpListener listener = new HttpListener();
            // The prefix covers every pushed path, all of which start with /api/.
            listener.Prefixes.Add("http://localhost:5001/api/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = listener.GetContext();
                    lock (paths) paths.Add(context.Request.Url.AbsolutePath);
                    // With a null failPath no path matches, so every request gets 200.
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == failPath ? 500 : 200;
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void RemoteTriggerPushesTheSevenEndpointsInOrder()
        {
            List<string> paths = new List<string>();
            HttpListener listener = Serve(paths, null);
            QuartzWorker worker = new QuartzWorker();
            worker.AddWork(new PushWorkorder());
            worker.Start();
            // Reaches the worker's scheduler through Quartz remoting on TCP port 899.
            RemoteScheduler remote = new RemoteScheduler("remote", new RemotingSchedulerProxyFactory { Address = "tcp://localhost:899/QuartzScheduler" });
            // TriggerJob fires the job at once, independent of its cron schedule.
            remote.TriggerJob(new JobKey("JobName_NorleZa.QuartzWorker.PushWorkorder", "JobGroup_NorleZa.QuartzWorker.PushWorkorder")).Wait();
            // Polls every 100 ms, up to 100 times (about 10 seconds), until all seven paths have
            // arrived.
            for (int i = 0; i < 100 && paths.Count < Paths.Length; i++) Thread.Sleep(100);
            worker.Stop();
            listener.Close();
            Assert.Equal(Paths, paths);
        }

        [Fact]
        public void FailingEndpointEndsThePush()
        {
            List<string> paths = new List<string>();
            HttpListener listener = Serve(paths, Paths[2]);
            Assert.Throws<WebException>(() => new PushWorkorder().Push(null, null));
            listener.Close();
            // Only the first three paths are recorded, so no endpoint after the failing third one
            // is requested.
            Assert.Equal(new[] { Paths[0], Paths[1], Paths[2] }, paths);
        }
    }
}
