/*
 * The Tcp/Ip part of a key item: the Psk value, with its own change date and Deleted mark.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeyItemTcpIpInfoDto
    {
        public bool Deleted { get; set; }
        public DateTime LastChangeDateUtc { get; set; }
        public string Psk { get; set; }
    }
}
