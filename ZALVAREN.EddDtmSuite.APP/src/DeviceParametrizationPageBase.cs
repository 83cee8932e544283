/*
 * Provides a string writer that reports UTF-8, plus an abstract base for device parametrization
 * pages that holds the device, the shared data model and the navigation views. The constructor
 * captures the device, the shared model and the display orientation at creation time. An assistant
 * is opened by cancelling ongoing communication and pushing an assistant page onto a view stack.
 * Closing it pops that page, resumes a parameter column view beneath it, and refreshes the lock
 * indicator on the main thread.
 */
using ZALVAREN.APP.ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JalvaVio.App.Core;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.View.Core.ZalvarenControls;
using Xamarin.Essentials;
using Zalvaren.App.Core.Helper;

namespace ZALVAREN.EddDtmSuite.APP
{
	/// <summary>
	/// StringWriter normally reports UTF-16, so writers that read this property, such as XmlWriter,
	/// would declare that encoding; overriding it makes them declare UTF-8.
	/// </summary>
	internal class Utf8StringWriter : StringWriter
	{
		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}
	}

    /// <summary>
    /// Base class for all device parametrization pages
    /// </summary>
    public abstract class DeviceParametrizationPageBase : ZalvarenContentPage
    {
	    protected bool _isTablet;
        protected VvoDevice _device;
        protected NavigationBarView _leftNavigationBar;
        protected DeviceDataModel _deviceModel;
        protected NavigationViewModelBase _navigationListViewModel;
        protected NavigationViewBase _navigationView;
        protected NavigationColumnView _navigationPanel;
        protected bool _isInitialized;
        protected bool _isClosed;

        internal static ActionManager ActiveActionManager { get; set; }


        protected DeviceParametrizationPageBase( VvoDevice device )
        {
            PlatformSpecificHelper.SetIOSUseSafeArea(this);
            NavigationPage.SetBackButtonTitle(this, Ioc.Current.GetInstance<ILocalizationManager>().GetRessource("5349"));
            this._device = device;
            // The model comes from a static property, so every page built from this base works on
            // the same model object.
            _deviceModel = DeviceDataModel.DeviceModel;
            // Orientation is read once here and is not updated when the device rotates.
            _isLandscape = DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape;
        }

        protected void ShowAssistant( AssistantManager assistant, ViewStack viewStack )
        {
            // When the device is not connected, nothing is shown and communication is left
            // running.
            if( _deviceModel.IsConnected )
            {
                _deviceModel.CancelCommunication();
                AssistantPage assistantview = new AssistantPage(this);
                assistantview.Initialize(assistant, _isLandscape, _deviceModel);
                assistantview.OnConnectionStateChanged(_deviceModel.IsConnected);
				// Lets the assistant rebuild the top-level navigation items and re-lay them out
				// with the page's current width.
				assistantview.TreeUpdateRequired = () => {
                    _navigationView.ScreenWidth = Width;
                        _navigationListViewModel.CreateTopLevelNavItemList();
                        _navigationView.SetItems();
				};
                // Once the page has been closed, the assistant is still built but never pushed, so
                // no device read starts.
                if (!_isClosed)
                {
                    viewStack.PushView(assistantview, () => {
                        assistantview.ReadDataFromDevice(); }, true);
                }
            }
        }

        protected void CloseAssistant( ViewStack currentViewStack )
        {
            // The result is null when the stack is empty or its top view is not an assistant, and
            // then nothing is popped.
            AssistantPage currentview = _viewStack.GetViewList().LastOrDefault() as AssistantPage;
            if (currentview != null)
            {
                currentview.Cancel();
			}
            // Communication is cancelled even when no assistant was on top.
            _deviceModel.CancelCommunication();

            if ( currentview != null )
            {
                _viewStack.PopView(() =>
                {
                    currentview.PrepareToRelease();
                    // Only a parameter column view that is the last entry of the passed stack is
                    // resumed.
                    ParameterColumnView pcv = currentViewStack.GetViewList().LastOrDefault() as ParameterColumnView;
                    if ( pcv != null )
                    {
                        pcv.Continue();
                    }
                }, true );
            }
            ThreadHelper.BeginInvokeOnMainThread(() =>
            {
                // The function result is inverted, so LockEnabled returning true clears the locked
                // flag; the cast throws if the call returns null or a non-bool.
                _leftNavigationBar.IsDeviceLocked = ! (bool) _deviceModel.Context.FunctionCall.InvokeFunction("LockEnabled", _deviceModel.CreateDtmMethodArgument(), true);
            });
        }

        protected SelectionListViewModel CreateViewModelForMeasurementValueSelection( DeviceDataModel dm )
        {
            var measurementValueItems = new List<UiSelectionListItem>();

            dm.GetStatusBarSettings(out var measurementValues, out var selectedMeasurementValueId);

            foreach (var measVal in measurementValues)
            {
                measurementValueItems.Add(new UiSelectionListItem() { Data = measVal.ID, Label = measVal.Label });
            }
            UiElementList elementList = new UiElementList()
            {
                IsDeviceParameter = false,
                Label = dm.Dictionary.Text("38"),
                Items = measurementValueItems,
                SelectedItem = measurementValueItems.FirstOrDefault(item => item.Data == selectedMeasurementValueId)
            };

            return new SelectionListViewModel(elementList, dm);
        }

        /// <summary>
        /// Walks parent links recursively until a Page is found, returning null at the root.
        /// </summary>
        internal static Page GetParentPage(Element view)
        {
            if (view.Parent != null)
            {
                if (view.Parent is Page)
                {
                    return view.Parent as Page;
                }
                else
                {
                    return GetParentPage(view.Parent);
                }
            }
            else return null;
        }

        protected void ChekSilStateAndShowWarning(DeviceDataModel dm)
        {
            // The alert appears only for the SIL lock state and is dispatched to the main thread.
            if (dm.Context.OnlineInfo.LockState == Runtime.DtmContext.DeviceLockStates.SIL)
            {
				ThreadHelper.BeginInvokeOnMainThread(() =>
				{
					DisplayAlert(dm.Dictionary.Text("Kopf_sId_171018_232"), dm.Dictionary.Text("DevUserA_sId_211208_115505"), dm.Dictionary.Text("5"));
				});
			}
        }
    }
}
