using System;
using System.Collections.Concurrent;

namespace TelviLor.TMMi.Comm
{
    /// <summary>
    /// Snowflake id generator: milliseconds since a fixed epoch in the high bits, then five bits of
    /// datacenter, five bits of worker and a twelve-bit sequence within the millisecond.
    /// </summary>
    public class Snowflake
    {
        /// <summary>
        /// 起始时间 2019-01-01 UTC
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(2019, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// One shared generator per worker and datacenter pair.
        /// </summary>
        private static readonly ConcurrentDictionary<(long, long), Snowflake> instances = new ConcurrentDictionary<(long, long), Snowflake>();
        private readonly long workerId;
        private readonly long datacenterId;
        private long sequence;
        private long lastTimestamp = -1;

        private Snowflake(long workerId, long datacenterId)
        {
            // -1 and other values outside five bits are masked to their low five bits.
            this.workerId = workerId & 0x1F;
            this.datacenterId = datacenterId & 0x1F;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="workerId">机器ID</param>
        /// <param name="datacenterId">数据中心ID</param>
        public static Snowflake Instance(long workerId, long datacenterId)
        {
            return instances.GetOrAdd((workerId, datacenterId), key => new Snowflake(key.Item1, key.Item2));
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        public long GetId()
        {
            lock (this)
            {
                var timestamp = CurrentMillis();
                if (timestamp <= lastTimestamp)
                {
                    timestamp = lastTimestamp;
                    sequence = (sequence + 1) & 0xFFF;
                    // The sequence ran out within this millisecond: wait for the next one.
                    if (sequence == 0)
                    {
                        while ((timestamp = CurrentMillis()) <= lastTimestamp)
                        {
                        }
                    }
                }
                else
                {
                    sequence = 0;
                }
                lastTimestamp = timestamp;
                return (timestamp << 22) | (datacenterId << 17) | (workerId << 12) | sequence;
            }
        }

        private static long CurrentMillis()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }
    }
}
