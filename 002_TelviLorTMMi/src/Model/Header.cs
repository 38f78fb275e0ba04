namespace TelviLor.TMMi.Model
{
    public class Header
    {
        /// <summary>
        /// Key and Value are added to the shared HttpClient's default headers before the case is
        /// sent.
        /// </summary>
        public int HeaderUkid { get; set; }
        public int CaseUkid { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
