/*
 * Draws 5000 ids in each of eight parallel batches from the generators for workers 0 to 4, so
 * batches 0 and 5, 1 and 6, and 2 and 7 share a generator. It checks that all the ids are positive
 * and distinct, and that each batch rises.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLor.TMMi.Comm;
using Xunit;

namespace TMMi.Tests
{
    public class SnowflakeTests
    {
        [Fact]
        public void IdsFromParallelInstancesAreDistinctPositiveAndRising()
        {
            var batches = Enumerable.Range(0, 8).AsParallel().Select(n =>
            {
                var ids = new List<long>();
                for (var i = 0; i < 5000; i++)
                {
                    ids.Add(Snowflake.Instance(n % 5, -1).GetId());
                }
                return ids;
            }).ToList();

            var all = batches.SelectMany(o => o).ToList();
            Assert.All(all, id => Assert.True(id > 0));
            Assert.Equal(all.Count, all.Distinct().Count());
            Assert.All(batches, ids => Assert.Equal(ids.OrderBy(id => id), ids));
        }
    }
}
