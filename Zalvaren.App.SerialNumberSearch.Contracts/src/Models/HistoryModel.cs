/*
 * One search history entry: the serial number searched, its product name and the search date.
 */
using System;

namespace Zalvaren.App.SerialNumberSearch.Contracts.Models
{
    public class HistoryModel
    {
        public string SerialNumber { get; set; }

        public string ProductName { get; set; }

        public DateTime SearchDate { get; set; }
    }
}
