namespace TelviLor.TMMi.Model
{
    /// <summary>
    /// 用例分析
    /// </summary>
    public class CaseAnalyze
    {
        /// <summary>
        /// 运行日期
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 失败次数
        /// </summary>
        public int Fail { get; set; }
        /// <summary>
        /// 成功次数
        /// </summary>
        public int Succes { get; set; }
    }
}
