/*
 * Tests ProductService against the shared database fixture. Created products appear in the full
 * list with the service's audit stamps. CreateProduct returns distinct ids and writes the id and
 * stamps back onto the model it was given. It refuses null or an id already in use, and saves
 * nothing in that case. Every name carries a fresh Guid, so rows left by other tests or runs never
 * match.
 */
using System;
using System.Linq;

using GoodHabbs.Business.Models;
using GoodHabs.Business.Services;
using Xunit;

namespace GoodHabbs.Tests
{
    [Collection("Database")]
    public class ProductServiceTests
    {
        [Fact]
        public void GetAllProductsListsTheCreatedProductsWithTheirAuditStamps()
        {
            var productService = new ProductService();
            string[] names = { "Soap " + Guid.NewGuid(), "Towel " + Guid.NewGuid() };
            foreach (string name in names)
                productService.CreateProduct(new Product { ProductName = name });

            // Only rows with these Guid-suffixed names are kept, since the shared database also
            // holds other tests' products.
            var listed = new ProductService().GetAllProducts().Where(p => names.Contains(p.ProductName)).ToList();

            Assert.Equal(names.OrderBy(n => n), listed.Select(p => p.ProductName).OrderBy(n => n));
            Assert.All(listed, p => Assert.Equal("Melnozo", p.CreatedBy));
            // A new product's creation and modification stamps hold the same value.
            Assert.All(listed, p => Assert.Equal(p.CreationDate, p.LastModifiedDate));
        }

        [Fact]
        public void CreateProductReturnsTheIdOfTheNewRowAndStampsTheModel()
        {
            var productService = new ProductService();
            var first = new Product { ProductName = "Brush " + Guid.NewGuid() };
            var second = new Product { ProductName = "Comb " + Guid.NewGuid() };

            int firstId = productService.CreateProduct(first);
            int secondId = productService.CreateProduct(second);

            Assert.True(firstId > 0);
            Assert.NotEqual(firstId, secondId);
            var listed = new ProductService().GetAllProducts();
            Assert.Equal(first.ProductName, listed.Single(p => p.Id == firstId).ProductName);
            Assert.Equal(second.ProductName, listed.Single(p => p.Id == secondId).ProductName);
            // The service writes the new row's id back onto the model object that was passed in.
            Assert.Equal(firstId, first.Id);
            Assert.Equal("Melnozo", first.CreatedBy);
            Assert.NotEqual(default(DateTime), first.CreationDate);
        }

        [Fact]
        public void CreateProductRefusesNullAndAnExistingId()
        {
            var productService = new ProductService();
            int existingId = productService.CreateProduct(new Product { ProductName = "Existing " + Guid.NewGuid() });
            var duplicate = new Product { Id = existingId, ProductName = "Duplicate " + Guid.NewGuid() };

            // Both refusals throw a plain Exception, and Assert.Throws requires that exact type,
            // not a subclass.
            Assert.Equal("Cannot save null object", Assert.Throws<Exception>(() => productService.CreateProduct(null)).Message);
            Assert.Equal("Item already exist; use Save method instead", Assert.Throws<Exception>(() => productService.CreateProduct(duplicate)).Message);
            // The refused duplicate must not have been stored under any id.
            Assert.DoesNotContain(new ProductService().GetAllProducts(), p => p.ProductName == duplicate.ProductName);
        }
    }
}
