/*
 * The contract for listing all products and for creating one, which returns an int id.
 */
using System.Collections.Generic;
using GoodHabbs.Business.Models;

namespace GoodHabbs.Business.Services.Interfaces
{
    public interface IProductService
    {
        List<Product> GetAllProducts();

        int CreateProduct(Product newProduct);
    }
}
