/*
 * One stored user with their Pin and last use time, as IKeyRingStorage.ReadUserAuthorizations
 * returns it.
 */
using System;

namespace ZALVAREN.APP.ServiceInterface
{
   public class UserAuthorization
    {
        public string User { get; set; }
        public string Pin { get; set; }
        public DateTime LastUse { get; set; }
   }
}
