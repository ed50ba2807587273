/*
 * Maps rows of the Product table to a product name, on top of members inherited from BaseEntity.
 */
using System;

using System.ComponentModel.DataAnnotations.Schema;

namespace GoodHabbs.Data.Entities
{
    [Table("Product")]
    public class ProductEntity : BaseEntity
    {
        public ProductEntity()
        {

        }
        public String ProductName { get; set; }
    }
}
