using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A value that is shown and refreshed but not edited.
    /// </summary>
    public class UiElementDynamicValue : UiElementTextBox
    {
    }
}
