/*
 * Maps rows of the Token table to an authentication token for a user, with its issue and expiry
 * times.
 */
using System;

using System.ComponentModel.DataAnnotations.Schema;

namespace GoodHabbs.Data.Entities
{
    [Table("Token")]
    public class TokenEntity : BaseEntity
    {
        public TokenEntity()
        {

        }
        public int UserId { get; set; }

        public String AuthToken { get; set; }

        /// <summary>
        /// Both timestamps use datetime2 so any .NET DateTime value fits the column.
        /// </summary>
        [Column(TypeName ="datetime2")]
        public DateTime IssuedOn { get; set; }
        [Column(TypeName ="datetime2")]
        public DateTime ExpiresOn { get; set; }

        public SiteUserEntity SiteUser { get; set; }
    }
}
