/*
 * Declares the audit fields an entity exposes and, apart from them, an integer key contract.
 */
using System;

namespace GoodHabbs.Data.Entities
{
    public interface IHasAuditFields
    {
        String CreatedBy { get; set; }
        DateTime CreationDate { get; set; }
        Boolean IsSoftDeleted { get; set; }
        String LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        DateTime SoftDeleteDate { get; set; }
    }

    /// <summary>
    /// Kept separate so keyless types such as BaseEntityNoId can take on just the audit contract.
    /// </summary>
    public interface IHasId
    {
        Int32 Id { get; set; }
    }

}
