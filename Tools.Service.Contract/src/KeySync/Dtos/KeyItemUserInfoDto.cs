/*
 * One user of a key item. Merging matches users by Username and keeps the later LastChangeDateUtc;
 * LastUsageDateUtc plays no part.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeyItemUserInfoDto
    {
        public bool Deleted { get; set; }
        public DateTime LastChangeDateUtc { get; set; }
        public string Username { get; set; }
        public string Pin { get; set; }
        public DateTime LastUsageDateUtc { get; set; }
    }
}
