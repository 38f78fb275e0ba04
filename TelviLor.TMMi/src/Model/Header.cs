namespace TelviLor.TMMi.Model
{
    public class Header
    {
        /// <summary>
        /// Key and Value are sent with this case's own request; a content header goes on its body.
        /// </summary>
        public int HeaderUkid { get; set; }
        public int CaseUkid { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
