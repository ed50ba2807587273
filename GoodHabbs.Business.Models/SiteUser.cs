/*
 * A business-side user: the shared key and audit fields plus a user name and password.
 */
using System;

namespace GoodHabbs.Business.Models
{
    public class SiteUser : BaseModel
    {
        public String UserName { get; set; }

        public String Password { get; set; }
    }
}
