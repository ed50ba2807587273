/*
 * Checks that the seeded first user exists exactly once, and that forcing initialization to run
 * again with Initialize(true) adds no second copy.
 */
using System.Linq;

using GoodHabbs.Data.Repository;
using Xunit;

namespace GoodHabbs.Tests
{
    [Collection("Database")]
    public class StartUpTests
    {
        [Fact]
        public void InitializeDatabaseSeedsTheFirstUserOnce()
        {
            using (var context = new GoodHabsDataContext())
            {
                Assert.Equal(1, context.SiteUsers.Count(u => u.UserName == "melnozo.evretec@gmail.com"));

                context.Database.Initialize(true);

                Assert.Equal(1, context.SiteUsers.Count(u => u.UserName == "melnozo.evretec@gmail.com"));
            }
        }
    }
}
