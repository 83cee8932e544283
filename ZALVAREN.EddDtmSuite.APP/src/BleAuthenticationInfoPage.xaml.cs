/*
 * Shows how to enter a Bluetooth pairing code, setting the title and text from the device model's
 * dictionary, showing a bundled image and fixing the text width on tablets.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ZALVAREN.EddDtmSuite.APP.Model.DeviceDataModel;
using Zalvaren.App.View.Core.Styles;
using CyraRen;

namespace ZALVAREN.EddDtmSuite.APP
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BleAuthenticationInfoPage : ContentPage
	{
		public BleAuthenticationInfoPage()
		{
			// This must run first, because it creates infoImage and infoText, which the lines
			// below assign.
			InitializeComponent();

			BackgroundColor = ZalvarenColors.DefaultBackgroundColor;

			Title = DeviceModel.Dictionary.Text("4214"); //bluetooth passcode

			infoImage.Source = DtmPicturesLib.GetImage("Misc.BluetoothCode.png");
			infoText.Text = DeviceModel.Dictionary.Text("EditorA_sId_191025_083110"); //Enable “Bluetooth Pairing Code” in your device menu and enter the code displayed

			// On other idioms, the text keeps the width that the layout gives it.
			if (Device.Idiom == TargetIdiom.Tablet)
				infoText.WidthRequest = 400;
		}
	}
}
