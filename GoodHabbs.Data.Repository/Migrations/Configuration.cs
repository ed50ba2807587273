/*
 * Lets the schema follow the entity model through automatic migrations, even when a change loses
 * data. After each migration it seeds a starter user, but only when the SiteUsers table is empty,
 * so repeated runs add no duplicates.
 */
using System.Data.Entity.Migrations;
using System.Linq;
using GoodHabbs.Data.Entities;

namespace GoodHabbs.Data.Repository.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<GoodHabsDataContext>
    {
        public Configuration()
        {            
            AutomaticMigrationsEnabled = true;
            AutomaticMigrationDataLossAllowed = true;
        }

        private bool FirstExecuted(GoodHabsDataContext context)
        {
            return !context.SiteUsers.Any();
        }

        protected override void Seed(GoodHabsDataContext context)
        {
            //  This method will be called after migrating to the latest version.
            if (this.FirstExecuted(context))
            {
                Seeder seeder = new Seeder();
                seeder.Seed(context);
            }
            
        }
    }
}
