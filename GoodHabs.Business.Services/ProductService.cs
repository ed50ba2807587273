using GoodHabbs.Business.Services.Interfaces;
using GoodHabbs.Data.Repository.UnitOfWork;
using System.Collections.Generic;
using System.Linq;
using GoodHabbs.Business.Models;
using System.Transactions; 

namespace GoodHabs.Business.Services
{
    public class ProductService : IProductService
    {
        private readonly UnitOfWork _unitOfWork;

        public ProductService()
        {
            _unitOfWork = new UnitOfWork();
        }

        public List<Product> GetAllProducts()
        {
            return _unitOfWork.ProductRepository.Get().ToList();
        }

        public int CreateProduct(Product newProduct)
        {
            // Complete must come last inside the scope.
            using (TransactionScope scope = new TransactionScope())
            {
                var insertedProduct = _unitOfWork.ProductRepository.Insert(newProduct, false);
                _unitOfWork.Save();
                newProduct.Id = insertedProduct.Id;
                scope.Complete();
            }

            // Save fills the identifier in on the staged entity, whose Id the model takes; if Save
            // throws, the scope disposes without Complete and the transaction rolls back.
            return newProduct.Id;
        }
    }
}
