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

            var listed = new ProductService().GetAllProducts().Where(p => names.Contains(p.ProductName)).ToList();

            Assert.Equal(names.OrderBy(n => n), listed.Select(p => p.ProductName).OrderBy(n => n));
            Assert.All(listed, p => Assert.Equal("Melnozo", p.CreatedBy));
            Assert.All(listed, p => Assert.Equal(p.CreationDate, p.LastModifiedDate));
        }
    }
}
