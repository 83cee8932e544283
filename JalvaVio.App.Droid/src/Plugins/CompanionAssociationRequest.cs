/*
 * Requests a system companion-device association for one Bluetooth device and reports bond-state
 * progress. MakeRequest runs on the main thread. It registers a BondStatusBroadcastReceiver, whose
 * bond events are logged and re-raised as AssociationProgress, and then asks
 * CompanionDeviceManager to associate through a single-device filter. When the system asks for
 * confirmation, OnAssociationPending launches that UI from MainActivity. OnFailure stores the
 * error text, which later progress events carry.
 */
using System;
using Android.App;
using Android.Bluetooth;
using Android.Companion;
using Android.Content;
using ServiceInterface;
using ZALVAREN.EddDtmSuite.APP.Model.Interfaces;
using static Android.Bluetooth.BluetoothAdapter;
using Android.OS;
using Xamarin.Forms;
using Application = Android.App.Application;
using Java.Util.Regex;
using ZALVAREN.EddDtmSuite.APP.Model;
using JalvaVio.App.View.Core;
using Zalvaren.App.Logging;
using Zalvaren.App.Core.Ioc;
using Robotics.Mobile.Core.Bluetooth.LE;

namespace JalvaVio.App.Droid.Plugins
{
	public class CompanionAssociationRequest : CompanionDeviceManager.Callback, IAssociationRequest
	{
        private Context _context = Application.Context;

		private IAppEventLogger _logger;

		private CompanionDeviceManager _companionDeviceManager;

		private AssociationRequest _request;

		private BluetoothDeviceFilter _filter;

		private string _errorMessage;

		private BondStatusBroadcastReceiver _receiver;

		public event EventHandler<AssociationProgressChangedEventArgs> AssociationProgress;
		/// <summary>
		/// Never assigned, so it keeps the default value 0, which OnAssociationPending passes as
		/// the request code.
		/// </summary>
		public static readonly int SELECT_DEVICE_REQUEST_CODE;

		public CompanionAssociationRequest()
		{
			_logger = Ioc.Current.GetInstance<IAppEventLogger>();
		}

		/// <summary>
		/// Static, so every instance sees the device of the most recent MakeRequest call; it is
		/// never cleared.
		/// </summary>
		public static BluetoothDevice Device;

		public void MakeRequest(IDevice device)
		{
			try
			{
				ThreadHelper.BeginInvokeOnMainThread(() =>
				{
					// A NativeDevice that is not a BluetoothDevice yields null here, and then
					// nothing is registered or requested.
					Device = device.NativeDevice as BluetoothDevice;
					if (Device != null)
					{
						// Each call replaces the receiver for bond-state broadcasts registered by the previous call.
						var receiver = new BondStatusBroadcastReceiver(Device);
						if (_receiver != null)
						{
							Application.Context.UnregisterReceiver(_receiver);
						}
						_receiver = receiver;
						Application.Context.RegisterReceiver(receiver, new IntentFilter(BluetoothDevice.ActionBondStateChanged));
						receiver.BondStateChanged += (_, args) =>
						{
							switch (args.State)
							{
								case DeviceBondState.Bonding:
									_logger.Log("Bonding...", "BondStatusBroadcastReceiver");
									break;
								case DeviceBondState.Bonded:
									_logger.Log("Bonded", "BondStatusBroadcastReceiver");
									break;
								case DeviceBondState.NotBonded:
									_logger.Log("Not bonded", "BondStatusBroadcastReceiver");
									break;
							}

							// _errorMessage holds the text from the last OnFailure, or null if
							// none occurred, and is sent with each bond state.
							AssociationProgress?.Invoke(this, new AssociationProgressChangedEventArgs { State = args.State, ErrorMessage = _errorMessage });
						};
						_companionDeviceManager = (CompanionDeviceManager)_context.GetSystemService(Context.CompanionDeviceService);
						// The filter matches by address and, when the device has a name, by that
						// name taken literally.
						_filter = new BluetoothDeviceFilter.Builder().SetAddress(Device.Address).SetNamePattern(Device.Name == null ? null : Pattern.Compile(Pattern.Quote(Device.Name))).Build();
						// SetSingleDevice(true) with the address filter limits the request to this
						// one device.
						_request = new AssociationRequest.Builder().AddDeviceFilter(_filter).SetSingleDevice(true).Build();
						// The callback given to the system is the one resolved through
						// DependencyService, not necessarily this instance.
						_companionDeviceManager.Associate(_request, DependencyService.Get<CompanionDeviceManager.Callback>(), null);
					}
				});
			}
			catch (Exception ex)
			{
				// Only exceptions escaping the ThreadHelper call reach here; a filter or request
				// not yet built is logged as "<null>".
				string filterString = (_filter?.ToString() ?? "<null>");
				filterString += ", request: " + (_request?.ToString() ?? "<null>");

				_logger.Log("Error on association request: filter: " + filterString, "CompanionAssociationRequest", ex);
			}
		}

		/// <summary>
		/// Launches the system's confirmation UI through MainActivity.Instance, so its result
		/// returns to that activity with SELECT_DEVICE_REQUEST_CODE.
		/// </summary>
		public override void OnAssociationPending(IntentSender intentSender)
		{
			(MainActivity.Instance).StartIntentSenderForResult(intentSender, SELECT_DEVICE_REQUEST_CODE, null, ActivityFlags.BroughtToFront, ActivityFlags.NewTask, 0);
			base.OnAssociationPending(intentSender);
		}

		public override void OnAssociationCreated(AssociationInfo associationInfo)
		{
			base.OnAssociationCreated(associationInfo);
		}

		/// <summary>
		/// Only stores and logs the failure text; no progress event is raised here, so listeners
		/// see it with the next bond change.
		/// </summary>
		public override void OnFailure(Java.Lang.ICharSequence error)
		{
			_errorMessage = error.ToString();
			_logger.Log($"Error on association request (OnFailure called): {error}", "CompanionAssociationRequest");
		}
	}

	/// <summary>
	/// Turns bond-state broadcasts into BondStateChanged events; the reported device is always the
	/// one given to the constructor.
	/// </summary>
	public class BondStatusBroadcastReceiver : BroadcastReceiver
	{
		private BluetoothDevice _device;

		public event EventHandler<DeviceBondStateChangedEventArgs> BondStateChanged;

		public BondStatusBroadcastReceiver(BluetoothDevice device)
		{
			_device = device;
		}

		public override void OnReceive(Context context, Intent intent)
		{
			// A missing bond extra reads as Bond.None and is reported as NotBonded.
			var bondState = (Bond)intent.GetIntExtra(BluetoothDevice.ExtraBondState, (int)Bond.None);
			var device = new Robotics.Mobile.Core.Bluetooth.LE.Device(_device, null, null, 0);
			if (BondStateChanged is not { })
			{
				return;
			}

			// Bond values other than these three raise no event.
			switch (bondState)
			{
				case Bond.None:
					BondStateChanged(this, new DeviceBondStateChangedEventArgs { Device = device, State = DeviceBondState.NotBonded });
					break;
				case Bond.Bonding:
					BondStateChanged(this, new DeviceBondStateChangedEventArgs { Device = device, State = DeviceBondState.Bonding });
					break;
				case Bond.Bonded:
					BondStateChanged(this, new DeviceBondStateChangedEventArgs { Device = device, State = DeviceBondState.Bonded });
					break;
			}
		}
	}

	public class DeviceBondStateChangedEventArgs : EventArgs
	{
		public IDevice Device { get; set; }

		public DeviceBondState State { get; set; }
	}
}
