/*
 * Every five minutes, calls seven endpoints of a configured HTTP API in a fixed order and ignores
 * their replies. Quartz builds each run's instance through the default constructor, which attaches
 * Push to DoWork.
 */
using System;
using System.Net;
using System.Text;

namespace NorleZa.QuartzWorker
{
    public class PushWorkorder : QuartzJob
    {
        /// <summary>
        /// Paths are appended without a separator, so this base must end with one.
        /// </summary>
        string api = System.Configuration.ConfigurationManager.AppSettings["AutoApi"];
        public PushWorkorder()
        {
            this.CronExpression = "0 0/5 * * * ?";
            this.DoWork += Push;
        }
        public void Push(object sender, EventArgs e)
        {
            // The calls run one after another, so an exception from one skips the rest.
            WebClient wc = new WebClient();
            wc.Encoding = Encoding.UTF8;
            //1、维修单评价单
            wc.DownloadString(api + "FaultRepair/Evaluate");
            //2、维修单自动回访
            wc.DownloadString(api+"FaultRepair/Automatic");
            //3、呼入工单评价单
            wc.DownloadString(api + "T_Car_WorkOrder/Evaluate");
            //4、钉钉消息推送任务
            wc.DownloadString(api + "InternalMessages/DingTalkGetMessage");
            //5.工单-超时状态记录通知
            wc.DownloadString(api + "FaultRepair/AutoSendOverTimeMsg");
            //6.工单-超过3小时未处理自动转交维修管理员
            wc.DownloadString(api + "FaultRepair/AutoChangeDealMan");
            //7.自动回复客户及回访短信
            wc.DownloadString(api + "SMS/GetSMSReceive");
        }
    }
}
