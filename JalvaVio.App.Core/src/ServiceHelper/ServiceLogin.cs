/*
 * Tracks whether service login mode is on and checks entered passwords against a list. A
 * Full-environment branch configuration can replace that list. The on state lives both in memory
 * and in a file in the app data directory. Activation writes the current time to the file as an
 * OLE Automation date and deactivation deletes it. The constructor restores the state by checking
 * that the file holds a number.
 */
namespace JalvaVio.App.Core.ServiceHelper
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    using Zalvaren.App.Core.Enums;
    using Zalvaren.App.Core.Helper;
    using Zalvaren.App.Core.Helper.Interfaces;
    using Zalvaren.App.Core.Ioc;

    using Xamarin.Essentials;

    public class ServiceLogin : IServiceLogin
    {
        #region Fields

        /// <summary>
        /// Used to Validate the entered ServiceLogin password.
        /// Values will be exchanged with actuell configuration.
        /// </summary>
        private readonly List<string> ValidPasswords = new List<string> { "<service-password-1>", "<service-password-2>" };

        /// <summary>
        /// Set from the file at construction, then changed only by the activate and deactivate
        /// methods.
        /// </summary>
        private bool _isServiceLoginActive;
        private BranchConfiguration _currentBranchConfiguration;

        private readonly string _serviceLoginSettingsPath;

        #endregion

        #region Properties

        public bool IsServiceLoginActive => _isServiceLoginActive;

        #endregion

        public ServiceLogin()
        {
            var appConfiguration = Ioc.Current.GetInstance<IAppConfiguration>();
            _currentBranchConfiguration = appConfiguration.CurrentBranchConfiguration;

            // Only a Full environment whose labeler data exists and shows the service login swaps
            // in its two passwords; every other case keeps the defaults.
            if (_currentBranchConfiguration.EnvironmentType == EnvironmentType.Full)
            {
                // Use custom service login passwords
                var fullLabelerData = _currentBranchConfiguration.FullLabelerData;

                if (fullLabelerData != null && fullLabelerData.ServiceLoginVisible)
                {
                    // Stored lower-cased because the validator lower-cases the entered text before
                    // an exact Contains match, so "AbC" matches a configured "abc".
                    ValidPasswords = new List<string>
                                         {
                                             fullLabelerData.ServiceLoginPassword1.ToLower(), fullLabelerData.ServiceLoginPassword2.ToLower()
                                         };
                }
            }

            // Must be set before CheckEnabled runs, since that method reads this path.
            _serviceLoginSettingsPath = Path.Combine(FileSystem.AppDataDirectory, "serviceLoginSettings.txt");
            _isServiceLoginActive = CheckEnabled();
        }

        #region Private Helpers

        private bool CheckEnabled()
        {
            if (File.Exists(_serviceLoginSettingsPath))
            {
                var fileContent = File.ReadAllText(_serviceLoginSettingsPath);
                // Any text that parses as an invariant-culture number counts as active; the stored
                // time itself is not compared with anything.
                if (double.TryParse(fileContent, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue))
                {
                    return true;
                }

                return false;
            }

            return false;
        }
        #endregion

        #region ServiceLogin Methods

        public bool IsServiceLoginPasswordValid(string serviceLoginPassword)
        {
            return ValidPasswords.Contains(serviceLoginPassword.ToLower());
        }

        public void ActivateServiceLogin()
        {
            _isServiceLoginActive = true;
            // Written with the invariant culture so that CheckEnabled's invariant parse accepts it
            // whatever the device locale.
            File.WriteAllText(_serviceLoginSettingsPath, DateTime.Now.ToOADate().ToString(CultureInfo.InvariantCulture));
        }

        public void DeactivatedServiceLogin()
        {
            _isServiceLoginActive = false;
            // Removing the file makes the next construction start inactive.
            if (File.Exists(_serviceLoginSettingsPath))
            {
                File.Delete(_serviceLoginSettingsPath);
            }
        }

        #endregion
    }
}
