/*
 * Forwards requests for summary counts, case analyses and task analyses to one static
 * StatisticsDAL and returns its results unchanged.
 */
using System.Collections.Generic;
using TelviLor.TMMi.Dal;
using TelviLor.TMMi.Model;
using log4net;

namespace TelviLor.TMMi.Bll
{
    public class StatisticsBLL
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(StatisticsBLL));

        /// <summary>
        /// Static, so every StatisticsBLL instance shares this one data-access object.
        /// </summary>
        private static readonly StatisticsDAL statistics = new StatisticsDAL();

        public Dictionary<string, int> GetStatistics()
        {
            return statistics.GetStatistics();
        }

        public List<CaseAnalyze> GetCaseAnalyzes()
        {
            return statistics.GetCaseAnalyzes();
        }

        public List<TaskAnalyze> GetTaskAnalyzes()
        {
            return statistics.GetTaskAnalyzes();
        }
    }
}
