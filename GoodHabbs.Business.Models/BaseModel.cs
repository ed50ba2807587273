using System;

namespace GoodHabbs.Business.Models
{
    /// <summary>
    /// The key and audit fields that every business model shares with its entity.
    /// </summary>
    public class BaseModel
    {
        public Int32 Id { get; set; }
        public String CreatedBy { get; set; }
        public String CreatedByName { get; set; }
        public DateTime CreationDate { get; set; }
        public String LastModifiedBy { get; set; }
        public String LastModifiedByName { get; set; }
        public DateTime LastModifiedDate { get; set; }
    }
}
