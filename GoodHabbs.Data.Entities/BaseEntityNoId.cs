/*
 * Holds the audit columns an entity shares: who created and last changed a row and when, plus a
 * soft-delete flag with its date, each mapped to a fixed column name.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace GoodHabbs.Data.Entities
{
    public class BaseEntityNoId : IHasAuditFields
    {
        [Column("CRT_USR_ID")]
        public string CreatedBy { get; set; }



        /// <summary>
        /// datetime2 holds the whole DateTime range, including DateTime.MinValue, which an unset
        /// non-nullable date carries.
        /// </summary>
        [Column("CRT_TS", TypeName = "datetime2")]
        public DateTime CreationDate { get; set; }



        [Column("OBS_FG")]
        public bool IsSoftDeleted { get; set; }



        [Column("LST_MOD_USER_ID")]
        public string LastModifiedBy { get; set; }


        /// <summary>
        /// The two name columns are not on IHasAuditFields, so code that sees only the interface
        /// cannot reach them.
        /// </summary>
        [Column("LST_MOD_USER_Name")]
        public string LastModifiedByName { get; set; }



        [Column("LST_MOD_TS", TypeName = "datetime2")]
        public DateTime LastModifiedDate { get; set; }



        [Column("OBS_DT", TypeName = "datetime2")]
        public DateTime SoftDeleteDate { get; set; }


        [Column("CRT_USR_NAME")]
        public string CreatedByName { get; set; }
    }
}
