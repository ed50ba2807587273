/*
 * Sets the data layer's provider configuration, initializes the database, then creates one product
 * per argument through ProductService before listing every stored product; the configuration call
 * has to come before any context is built.
 */
using System;
using System.Data.Entity;

using GoodHabbs.Business.Models;
using GoodHabbs.Data.Repository;
using GoodHabs.Business.Services;
using SqlServerStandIn;

namespace GoodHabbs.Example
{
    /// <summary>
    /// Plays the library's caller: starts the data layer once, creates one product per argument and
    /// lists every product.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // EF locks its configuration once a context is first used, so this must precede the
            // context below.
            DbConfiguration.SetConfiguration(new StandInConfiguration());
            new GoodHabsDataContext().InitializeDatabase();

            var productService = new ProductService();
            foreach (string name in args)
            {
                int id = productService.CreateProduct(new Product { ProductName = name });
                Console.WriteLine("Created {0} with id {1}", name, id);
            }
            foreach (Product product in productService.GetAllProducts())
            {
                // The "u" format prints CreationDate in the universal sortable pattern without
                // converting its time zone.
                Console.WriteLine("{0}\t{1}\t{2}\t{3:u}", product.Id, product.ProductName, product.CreatedBy, product.CreationDate);
            }
        }
    }
}
