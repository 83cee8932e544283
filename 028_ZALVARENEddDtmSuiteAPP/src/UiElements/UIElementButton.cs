using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// A button that runs the tap command.
    /// </summary>
    public class UIElementButton : UiElement
    {
    }
}
