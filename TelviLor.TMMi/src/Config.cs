/*
 * Holds the database connection string that DBHelper reads through IOptions.
 */
namespace TelviLor.TMMi
{
    public class Config
    {
        public string ConnectionString { get; set; }
    }
}
