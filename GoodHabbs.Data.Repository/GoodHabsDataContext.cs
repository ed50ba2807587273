/*
 * Defines the Entity Framework context for site users, products and tokens, along with its
 * database initializer and a seeder. InitializeDatabase must run before repositories are used: it
 * registers an initializer that migrates to the latest schema, sets up the static AutoMapper maps
 * the repositories rely on, and runs a query so that migration and seeding happen right away. The
 * model is set up so that every token belongs to one site user.
 */
using System.Linq;

using GoodHabbs.Data.Entities;
using GoodHabbs.Data.Repository;
using GoodHabbs.Data.Repository.Migrations;

using AutoMapper;
using GoodHabbs.Business.Models;

namespace GoodHabbs.Data.Repository
{
    public class GoodHabsDataContext : System.Data.Entity.DbContext
    {
        public System.Data.Entity.DbSet<SiteUserEntity> SiteUsers { get; set; }        
        public System.Data.Entity.DbSet<ProductEntity> Products { get; set; }
        public System.Data.Entity.DbSet<TokenEntity> Tokens { get; set; }

        public void InitializeDatabase()
        {
            // The initializer is registered for the context type and must be in place before the
            // context is first used.
            System.Data.Entity.Database.SetInitializer(new GoodHabsDbInitializer());
            Initialize();
            
        }

        private void Initialize()
        {
            InitializeMappers();
            this.Configuration.LazyLoadingEnabled = true;
            
            // The query forces the model to be built and the initializer to run now rather than on
            // the first real request.
            SiteUsers.FirstOrDefault();

        }
        private void InitializeMappers()
        {

            // Initialize replaces the whole static configuration, so every entity/model pair is
            // mapped in both directions here.
            Mapper.Initialize(cfg => {
                cfg.CreateMap<BaseEntity, BaseModel>();
                cfg.CreateMap<BaseModel, BaseEntity>();

                cfg.CreateMap<ProductEntity, Product>();
                cfg.CreateMap<Product, ProductEntity>();

                cfg.CreateMap<SiteUserEntity, SiteUser>();
                cfg.CreateMap<SiteUser, SiteUserEntity>();

                cfg.CreateMap<TokenEntity, Token>();
                cfg.CreateMap<Token, TokenEntity>();
                
            });


            
        }        
       
        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            // A token requires a user through UserId, and with cascade off, deleting a user does
            // not delete its tokens.
            modelBuilder.Entity<TokenEntity>()
               .HasRequired(d => d.SiteUser)
               .WithMany(t => t.Tokens)
               .HasForeignKey(d => d.UserId)
               .WillCascadeOnDelete(false);
        }
    }

    /// <summary>
    /// Runs the migrations described by Migrations.Configuration and then calls that
    /// configuration's Seed.
    /// </summary>
    internal sealed class GoodHabsDbInitializer :
    System.Data.Entity.MigrateDatabaseToLatestVersion<GoodHabsDataContext, Migrations.Configuration>
    {

    }

    public class Seeder
    {
        /// <summary>
        /// Adds one starter user and saves it immediately.
        /// </summary>
        public void Seed(GoodHabsDataContext db)
        {
            SiteUserEntity user = new SiteUserEntity { UserName = "melnozo.evretec@gmail.com"
                , Password = "123456" };
            db.SiteUsers.Add(user);

            db.SaveChanges();
        }

    }
}
