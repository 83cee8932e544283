/*
 * Only the change date of a key item's Tcp/Ip part, sent for comparison.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeySyncItemTcpIpInfoDto
    {
        public DateTime LastChangeDateUtc { get; set; }
    }
}
