/*
 * Scans NFC tags through Android reader mode and reports each tag through the OnTagFound and
 * OnError callbacks. Init must run first to bind the activity and default adapter; StartScan
 * records the NfcFunction, which then decides both the reader flags and how OnTagDiscovered reads
 * the tag. For Translation the cached NDEF message is taken from the tag; otherwise the tag must
 * be NfcV, which is connected and read with one transceive command on a thread-pool task.
 * CancelScan turns reader mode off only when it was turned on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Nfc;
using Android.OS;
using Android.Runtime;
using Framework.Common.Logging.Contract;
using Java.Interop;
using Java.IO;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.CrossPlatformPlugins.DataObjects;
using Zalvaren.App.Core.Ioc;
using Activity = Android.App.Activity;
using NfcAdapter = Android.Nfc.NfcAdapter;

namespace JalvaVio.App.Droid.Plugins
{
    public class ZalvarenNfcReader : Java.Lang.Object, NfcAdapter.IReaderCallback, INfcReader
    {
        private NfcAdapter _nfcAdapter;
        private Activity _activity;
        private bool _readerModeIsActive;
        private NfcFunction _nfcFunction;

        
        private ILogger<ZalvarenNfcReader> _logger;
        /// <summary>
        /// Resolved from the Ioc container on first use and cached in _logger.
        /// </summary>
        private ILogger Logger => _logger ?? (_logger = Ioc.Current.GetInstance<ILogger<ZalvarenNfcReader>>());

        public bool ReadingAvailable { get; private set; }

        public bool HasFoundTag { get; set; }

        public Action<NfcTagInfo> OnTagFound { get; set; }

        public Action<NfcTagInfo, string> OnError { get; set; }
        
        public Action OnCancelled { get; set; }
        /// <summary>
        /// Reader mode flags: the Activate set polls NfcV and skips the NDEF check, the Info set
        /// polls NfcA; EnableReaderMode picks one by _nfcFunction.
        /// </summary>
        public NfcReaderFlags READER_FLAGS_Activate = NfcReaderFlags.NfcV | NfcReaderFlags.SkipNdefCheck;
        public NfcReaderFlags READER_FLAGS_Info = NfcReaderFlags.NfcA;
        public ZalvarenNfcReader()
        {
            _readerModeIsActive = false;
        }

        /// <summary>
        /// ReadingAvailable is true only when a default adapter exists and is enabled; an exception
        /// sets it false. StartScan checks the adapter itself rather than this flag.
        /// </summary>
        public void Init(Activity activity)
        {
            _activity = activity;
            try
            {
                _nfcAdapter = NfcAdapter.GetDefaultAdapter(activity);

                if (_nfcAdapter == null)
                {
                    Logger.Debug("Init: no NFC-Adapter found.");
                }

                ReadingAvailable = _nfcAdapter?.IsEnabled ?? false;
            }
            catch (Exception ex)
            {
                ReadingAvailable = false;
                Logger.Debug(ex, "Init error");
            }
        }

        /// <summary>
        /// _nfcFunction is stored even when the method returns false for a missing or disabled
        /// adapter.
        /// </summary>
        public bool StartScan(string userMessage, NfcFunction nfcFunction)
        {
            _nfcFunction = nfcFunction;
            if (_nfcAdapter == null || !_nfcAdapter.IsEnabled)
                return false;

            return EnableReaderMode();
        }

        public void CancelScan()
        {
            DisableReaderMode();
        }

        private bool EnableReaderMode()
        {
            Logger.Debug("Enabling reader mode");
            try
            {
                if (_nfcFunction == NfcFunction.Translation)
                {
                    _nfcAdapter.EnableReaderMode(_activity, this, READER_FLAGS_Info, null);
                }
                else
                {                
                    _nfcAdapter.EnableReaderMode(_activity, this, READER_FLAGS_Activate, null);
                }
                // Set only after the adapter call succeeds, so DisableReaderMode skips the adapter
                // when enabling threw.
                _readerModeIsActive = true;
            }
            catch (Exception ex)
            {
                Logger.Debug(ex, "Exception while enabling reader mode");
                return false;
            }
            

            return true;
        }

        private void DisableReaderMode()
        {
            Logger.Debug($"DisableReaderMode reader mode {_readerModeIsActive}");

            // Clearing the flag first makes repeated calls no-ops.
            if (_readerModeIsActive)
            {
                _readerModeIsActive = false;
                _nfcAdapter?.DisableReaderMode(_activity);
            }
        }

        public void OnTagDiscovered(Tag tag)
        {
            Logger.Debug("OnTagDiscovered " + tag.GetJniTypeName());
            var tagInfo = new NfcTagInfo();
            // Identifier holds the tag's string form; Serialnumber is set only when the tag
            // reports an id.
            tagInfo.Identifier = tag.ToString();
            var id = tag.GetId();
            if (id != null)
            {  
                tagInfo.Serialnumber = id;
            }

            // In Translation mode Data and ReadStatus 0 are set only when a cached NDEF message
            // exists, otherwise OnTagFound gets the tag without data; a tag without NDEF support
            // gets no callback.
            if (_nfcFunction == NfcFunction.Translation)
            {
                var mfu = Android.Nfc.Tech.Ndef.Get(tag);
                if (mfu != null)
                {
                    var result = mfu.CachedNdefMessage;

                    if (result != null)
                    {
                        tagInfo.Data = result.ToByteArray();
                        tagInfo.ReadStatus = 0;
                    }

                    OnTagFound?.Invoke(tagInfo);
                    return;
                }
            }
            else
            {
                var nfcV = Android.Nfc.Tech.NfcV.Get(tag);

                if (nfcV != null)
                {
                    Logger.Debug("is NfcV Tag ");
                    try
                    {
                        nfcV.Connect();

                    }
                    catch (IOException ex)
                    {
                        // A failed connect reports OnError and turns reader mode off, ending the
                        // scan.
                        Logger.Debug(ex, "Connect Error");
                        OnError?.Invoke(tagInfo, "Connect Error " + ex.ToString());
                        DisableReaderMode();
                        return;
                    }

                    Logger.Debug("Connected NfcV Tag ");

                    // The read runs on a thread-pool thread, so OnError and OnTagFound are raised
                    // there and OnTagDiscovered returns before the read finishes.
                    var readTask = System.Threading.Tasks.Task.Run(() =>
                    {
                        try
                        {
                            Logger.Debug("Transceive 1 " + nfcV.IsConnected.ToString());

                            int offset = 0;
                            int length = 62;
                            // Offset 0 and length 62 are each masked to one byte and sent after
                            // the two fixed leading bytes.
                            var result =
                                nfcV.Transceive(new byte[] { 0x02, 0x23, (byte)((offset) & 0xFF), (byte)((length) & 0xFF) });
                            
                            Logger.Debug("Transceive 1 result: " + (result == null ? "null" : result[0].ToString()));

                            // The first response byte becomes ReadStatus and the rest Data, e.g. a
                            // response 00 AA BB gives ReadStatus 0 and Data AA BB.
                            tagInfo.Data = result.SkipWhile((b, i) => i <= 0).ToArray();
                            tagInfo.ReadStatus = result[0];
                        }
                        catch (IOException ex)
                        {
                            Logger.Debug(ex, "Transceive Error");
                            OnError?.Invoke(tagInfo, "transcieveError " + ex.ToString());
                        }
                        catch (Exception ex)
                        {
                            Logger.Debug(ex, "Error");
                            OnError?.Invoke(tagInfo, ex.ToString());
                        }

                        // The tag is closed and OnTagFound is raised even after a read error, so a
                        // listener can get OnError and then OnTagFound for the same tagInfo.
                        Logger.Debug("Close NfcV Tag ");
                        try
                        {
                            nfcV.Close();
                        }
                        catch
                        {
                        }

                        Logger.Debug("Disconnected NfcV Tag ");
                        OnTagFound?.Invoke(tagInfo);
                    });
                    return;
                }
                // Reached only outside Translation mode when the tag is not NfcV.
                OnError?.Invoke(tagInfo, "wrong TAG Type");
            }
        }
    }
}
