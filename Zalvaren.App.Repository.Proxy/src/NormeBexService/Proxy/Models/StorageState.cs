/*
 * Storage usage, with the maximum and used amounts in gigabytes as decimals. It also flags whether
 * data lies outside the subscription and holds the subscription support date.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Zalvaren.App.Repository.Proxy.NormeBexService.Proxy.Models
{
    [ExcludeFromCodeCoverage]
    public class StorageState
    {
        public decimal MaxStorage_GB { get; set; }
        public decimal UsedStorage_GB { get; set; }
        public bool DataOutsideSubscription { get; set; }
        public DateTime SubscriptionSupportDate { get; set; }
    }
}
