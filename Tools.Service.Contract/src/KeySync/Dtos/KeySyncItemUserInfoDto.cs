/*
 * A key item user reduced to name and change date, with no PIN.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeySyncItemUserInfoDto
    {
        public DateTime LastChangeDateUtc { get; set; }
        public string Username { get; set; }
    }
}
