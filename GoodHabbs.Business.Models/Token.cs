/*
 * A business-side token that ties an authentication string to a user by UserId, with issue and
 * expiry times.
 */
using System;

namespace GoodHabbs.Business.Models
{
    public class Token : BaseModel
    {
        public int UserId { get; set; }

        public String AuthToken { get; set; }

        public DateTime IssuedOn { get; set; }

        public DateTime ExpiresOn { get; set; }
    }
}
