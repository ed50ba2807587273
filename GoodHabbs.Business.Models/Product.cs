/*
 * A business-side product: the shared key and audit fields plus a product name.
 */
using System;

namespace GoodHabbs.Business.Models
{
    public class Product : BaseModel
    {
        public String ProductName { get; set; }
    }
}
