using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A note text below a row.
    /// </summary>
    public class UiElementNote : UiElement
    {
    }
}
