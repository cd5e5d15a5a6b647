/*
 * Describes a driver account: its login, division, name, phone, email and password, plus the ids
 * of its driver groups.
 */
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Driver
    {
        /// <summary>
        /// Starting DriverGroupIds as an empty list lets callers add group ids at once; the public
        /// setter can still set it to null.
        /// </summary>
        public Driver()
        {
            DriverGroupIds = new List<long>();
        }

        public long Id { get; set; }
        public string LoginName { get; set; }
        public long DivisionId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public List<long> DriverGroupIds { get; set; }
    }
}
