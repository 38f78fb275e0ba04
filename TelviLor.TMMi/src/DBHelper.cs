/*
 * Hands out new MySQL connections that have not been opened, all built from one static connection
 * string shared by every instance and by the static factory. Either constructor overwrites that
 * string for the whole process. CreateConnection loads it from appsettings.json only while it is
 * still null or empty. Both factories count their calls in one static counter and clear the
 * connection pool once the count passes 50000.
 */
using System.Data;
using Dapper;
using MySql.Data.MySqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace TelviLor.TMMi
{
    public class DBHelper
    {
        private static int conntimes;
        private static string _connectionString;
        public DBHelper(IOptions<Config> config)
        {
            _connectionString = config.Value.ConnectionString;
        }
        public DBHelper()
        {
            _connectionString = "Data Source=127.0.0.1;Database=indoor;User Id=root;Password=YOUR_PASSWORD;pooling=true;port=3306;default command timeout=3000;Max Pool Size=200;SslMode=none";
        }
        public IDbConnection Connection()
        {
            var conn = new MySqlConnection(_connectionString);
            conntimes++;
            // On the 50001st call since the last reset, the count becomes 50001, the pool for this
            // connection string is cleared and counting restarts at zero.
            if (conntimes > 50000)
            {
                MySqlConnection.ClearPool(conn);
                conntimes = 0;
            }
            return conn;
        }
        public static IDbConnection CreateConnection()
        {
            if (string.IsNullOrEmpty(_connectionString))
            {
                ConfigurationBuilder builder = new ConfigurationBuilder();
                // The file is optional. If the file or the key is missing, the string stays null
                // and the lookup is tried again on the next call.
                _connectionString = builder.SetBasePath(System.AppDomain.CurrentDomain.BaseDirectory)
                                .AddJsonFile("appsettings.json", true, true)
                                .Build()["AppSettings:ConnectionString"];
            }
            var conn = new MySqlConnection(_connectionString);
            conntimes++;
            if (conntimes > 50000)
            {
                MySqlConnection.ClearPool(conn);
                conntimes = 0;
            }
            return conn;
        }
    }
}
