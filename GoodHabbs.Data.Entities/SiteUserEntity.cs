/*
 * The database entity for a site user. It maps to the SiteUser table, inherits the integer Id and
 * audit columns, and reaches the user's tokens through the Tokens collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace GoodHabbs.Data.Entities
{
    [Table("SiteUser")]
    public class SiteUserEntity : BaseEntity
    {
        public SiteUserEntity()
        {

        }
        public String UserName { get; set; }

        public String Password { get; set; }

        /// <summary>
        /// The tokens whose UserId names this user.
        /// </summary>
        public ICollection<TokenEntity> Tokens { get; set; }
    }
}
