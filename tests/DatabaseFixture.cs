using System.Data.Entity;

using GoodHabbs.Data.Repository;
using SqlServerStandIn;
using Xunit;

namespace GoodHabbs.Tests
{
    /// <summary>
    /// Starts the library once for every test class, as its caller does: EF runs the initializer
    /// once per process, and AutoMapper's static mapper can be initialized only once.
    /// </summary>
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            DbConfiguration.SetConfiguration(new StandInConfiguration());
            new GoodHabsDataContext().InitializeDatabase();
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
