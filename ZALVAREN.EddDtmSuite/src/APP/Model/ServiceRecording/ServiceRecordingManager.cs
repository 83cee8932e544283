/*
 * Holds app-wide service-recording state in static members: lazily created echo, trend and
 * impedance-curve managers, folder and file-name settings, and an active flag. Setting IsActive
 * broadcasts the new value through MessagingCenter. RequestStopAsync asks the user before running
 * the stop handler that other code installs.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Zalvaren.App.Core.Constants;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;

namespace ZALVAREN.EddDtmSuite.APP.Model.ServiceRecording
{
    public static class ServiceRecordingManager
    {
        private static bool _isActive;
        private static AppEchoManager _echoManager;
        private static AppTrendManager _trendManager;
        private static AppImpedanceCurveManager _impedanceCurveManager;

        /// <summary>
        /// Each manager is created on first access and reused from then on.
        /// </summary>
        public static AppEchoManager EchoManager => _echoManager ?? (_echoManager = new AppEchoManager());
        public static AppTrendManager TrendManager => _trendManager ?? (_trendManager = new AppTrendManager());
        public static AppImpedanceCurveManager ImpedanceCurveManager => _impedanceCurveManager ??
                                                                        (_impedanceCurveManager =
                                                                            new AppImpedanceCurveManager());

        public static bool IsActive
        {
            get { return _isActive; }
            // Sends the message on every assignment, even when the value does not change, with the
            // bool as the message argument.
            set
            {
                _isActive = value;
                MessagingCenter.Send(new NormeBexConstants.Messages.IsServiceRecordingActiveMessage(),
                    NormeBexConstants.Messages.IsServiceRecordingActive, _isActive);
            }
        }


        public static string FolderName { get; set; }

        public static string FileNamePattern { get; set; }

        public static Action<object> StopServiceRecordingActionHandler { get; set; }

        /// <summary>
        /// With no page there is no dialog and stopping is assumed; otherwise the accept button
        /// yields true. The handler receives the page, which may be null. The return value tells
        /// whether stopping was chosen.
        /// </summary>
        public static async Task<bool> RequestStopAsync(Xamarin.Forms.Page parentPage)
        {
            ILocalizationManager localizer = Ioc.Current.GetInstance<ILocalizationManager>();
            bool stopServiceRecording = true;
            if (parentPage != null)
            {
                stopServiceRecording = await parentPage.DisplayAlert(
                    localizer.GetRessource("jdoe_sId_98"),
                    localizer.GetRessource("msample_sId_230213_115030"),
                    localizer.GetRessource("1"),
                    localizer.GetRessource("2"));
            }

            if (stopServiceRecording)
            {
                StopServiceRecordingActionHandler?.Invoke(parentPage);
            }

            return stopServiceRecording;
        }
    }
}
