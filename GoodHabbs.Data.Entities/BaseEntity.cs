using System;

namespace GoodHabbs.Data.Entities
{
    /// <summary>
    /// The audit columns of BaseEntityNoId with an Id key, for tables keyed by one integer.
    /// </summary>
    public class BaseEntity : BaseEntityNoId, IHasId
    {
        public Int32 Id { get; set; }
    }
}
