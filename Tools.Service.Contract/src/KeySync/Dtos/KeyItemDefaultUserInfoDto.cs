/*
 * The default user's PIN of a key item, with its own change date and Deleted mark.
 */
using System;

namespace Tools.Service.Contract.KeySync.Dtos
{
    public class KeyItemDefaultUserInfoDto
    {
        public bool Deleted { get; set; }
        public DateTime LastChangeDateUtc { get; set; }
        public string Pin { get; set; }
    }
}
