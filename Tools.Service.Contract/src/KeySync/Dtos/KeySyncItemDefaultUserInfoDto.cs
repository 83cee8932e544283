/*
 * Only the change date of a key item's default user part, sent for comparison.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeySyncItemDefaultUserInfoDto
    {
        public DateTime LastChangeDateUtc { get; set; }
    }
}
