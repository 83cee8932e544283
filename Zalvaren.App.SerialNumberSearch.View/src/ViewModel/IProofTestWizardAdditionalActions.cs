/*
 * Declares a contract holding one settable, parameterless callback named OnAppearing.
 */
using System;

namespace Zalvaren.App.SerialNumberSearch.View.ViewModel
{
    public interface IProofTestWizardAdditionalActions
    {
        Action OnAppearing { get; set; }
    }
}
