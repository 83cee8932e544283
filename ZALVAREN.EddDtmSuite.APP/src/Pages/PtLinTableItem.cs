/*
 * Holds one row of values for the PtLin table: an active flag, pulse rate, process value,
 * temperature and a date, as plain settable properties.
 */
using System;

using Xamarin.Forms;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using CyraRen;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /*
     * PtLinTableItem as entry for PtLinTable
     */
    class PtLinTableItem
    {
        public bool IsActive{ get; set; }
        public double PulseRate{ get; set; }
        public double ProcessValue{ get; set; }
        public double Temperature{ get; set; }
        public DateTime Date{ get; set; }

    }

}
