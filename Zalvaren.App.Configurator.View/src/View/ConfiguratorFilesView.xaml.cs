/*
 * Shows the saved configuration entries from ConfiguratorFilesViewModel in a list view placed
 * inside the page's relative layout, and opens an action sheet of localized choices when an entry
 * is tapped. The text the user picks is matched back to an action. That action either hands the
 * entry's ElectronicalId to the callback set through SetOnOpenOnConfiguratorAction, or opens the
 * entry's file as a PDF through the file manager and shows a message if that fails. It can also
 * delete one entry or all entries through the view model, which then rebuilds the list. Until the
 * callback is set, the open-in-configurator choice does nothing.
 */
using Zalvaren.App.Configurator.Contracts;
using Zalvaren.App.Configurator.Contracts.Enums;
using Zalvaren.App.Configurator.Contracts.Models;
using Zalvaren.App.Configurator.View.ViewModel;
using Zalvaren.App.Core.CrossPlatformPlugins;
using Zalvaren.App.Core.Ioc;
using Zalvaren.App.Core.Localization;
using Zalvaren.App.Core.Services;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.Core.Constants;
using Xamarin.Forms;
using Zalvaren.App.View.Core.ZalvarenControls;
using Constraint = Xamarin.Forms.Constraint;

namespace Zalvaren.App.Configurator.View.View
{
    public partial class ConfiguratorFilesView
    {
        /// <summary>
        /// List bound to the view model's MenuItems; its selection callback is the only entry point
        /// into ShowActionMenu.
        /// </summary>
        private readonly BaseListView<ConfigurationInfoDto, NoCustomDataTemplate> _configurationListView;
        private readonly IDialogService _dialogService;
        private readonly IFileManager _fileManager;
        private readonly ILocalizationManager _localizationManager;
        private readonly ILocalizationManager _localizer;

        private readonly ConfiguratorFilesViewModel _viewModel;
        /// <summary>
        /// Null until SetOnOpenOnConfiguratorAction is called; invoked with the chosen entry's
        /// ElectronicalId.
        /// </summary>
        private Action<string> _onOpenOnConfiguratorAction;

        public ConfiguratorFilesView()
        {
            _localizationManager = Ioc.Current.GetInstance<ILocalizationManager>();
            InitializeComponent();

            _viewModel = Ioc.Current.GetInstance<ConfiguratorFilesViewModel>();
            _fileManager = DependencyService.Get<IFileManager>();
            _dialogService = Ioc.Current.GetInstance<IDialogService>();
            _localizer = Ioc.Current.GetInstance<ILocalizationManager>();

            // The dialog service is tied to this page here and again just before the error message
            // in ShowActionMenu.
            _dialogService.Initialize(this);
            BindingContext = _viewModel;

            // On selection the menu is started, then SelectedItem is reset at once; the running
            // menu keeps working with the item captured in selectedItem.
            _configurationListView = new BaseListView<ConfigurationInfoDto, NoCustomDataTemplate>(null,
                                                                                           selectedItem =>
                                                                                           {
                                                                                               // Started without awaiting, so the handler returns
                                                                                               // while the action sheet is still open.
                                                                                               ShowActionMenu(selectedItem)
                                                                                                   .ConfigureAwait(false);
                                                                                               _configurationListView
                                                                                                   .SelectedItem = null;
                                                                                           })
            {
                // Rows size to their own content instead of sharing one fixed height.
                HasUnevenRows = true,
                BackgroundColor = ZalvarenColors.DefaultBackgroundColor,
                ItemsSource = _viewModel.MenuItems
            };

            // The list is shifted right by the left padding and narrowed by the total horizontal
            // padding, while its top and height follow the parent.
            RlContainer.Children.Add(
                _configurationListView,
                Constraint.RelativeToParent(parent =>
                                            {
                                                return parent.X + JalvaVioPagePadding.LeftPadding;
                                            }),
                Constraint.RelativeToParent(parent =>
                                            {
                                                return parent.Y;
                                            }),
                Constraint.RelativeToParent(parent =>
                                            {
                                                return parent.Width - JalvaVioPagePadding.TotalLeftAndRigthPadding;
                                            }),
                Constraint.RelativeToParent(parent =>
                                            {
                                                return parent.Height;
                                            }));
        }

        /// <summary>
        /// Returns this so the call can be chained right after the constructor, as ConfiguratorView
        /// does.
        /// </summary>
        public ConfiguratorFilesView SetOnOpenOnConfiguratorAction(Action<string> onOpenOnConfiguratorAction)
        {
            _onOpenOnConfiguratorAction = onOpenOnConfiguratorAction;
            return this;
        }

        private async Task ShowActionMenu(ConfigurationInfoDto selectedItem)
        {
            // Each action is keyed to its localized label; the labels are the buttons of the
            // sheet, and the returned text is matched back against them.
            Dictionary<ConfiguratorAction, string> options = new Dictionary<ConfiguratorAction, string>
            {
                {
                    ConfiguratorAction.SHOW_ON_CONFIGURATOR, _localizationManager.GetRessource(
                                                                 "Kopf_sId_171018_103")
                },
                {
                    ConfiguratorAction.SHOW_AS_PDF, _localizationManager.GetRessource("Kopf_sId_171018_104")
                },
                {
                    ConfiguratorAction.DELETE, _localizationManager.GetRessource("Kopf_sId_171018_107")
                },
                {
                    ConfiguratorAction.DELETE_ALL, _localizationManager.GetRessource("Kopf_sId_171018_108")
                }
            };
            // DisplayActionSheet yields the tapped button's text, the cancel text, or null when
            // dismissed; neither of the last two equals an option label unless a resource repeats
            // it, so no action runs.
            var action =
                await
                DisplayActionSheet(_localizationManager.GetRessource("Kopf_sId_171018_102"),
                                   _localizationManager.GetRessource("12"), null,
                                   options.Values.ToArray());

            // The loop runs through every pair, and continue only moves to the next one. If two
            // labels were the same text, both of their actions would run.
            foreach (var pair in options)
            {
                if (pair.Value.Equals(action))
                {
                    switch (pair.Key)
                    {
                        case ConfiguratorAction.SHOW_ON_CONFIGURATOR:
                            // The null-conditional call makes this choice a no-op when no callback
                            // was set.
                            _onOpenOnConfiguratorAction?.Invoke(selectedItem.ElectronicalId);
                            continue;

                        case ConfiguratorAction.SHOW_AS_PDF:
                            // OpenFile reports success as true; the path is built from the entry's
                            // file name and the PDF MIME type picks the viewer.
                            if (_fileManager.OpenFile(_fileManager.GetPathByFileName(selectedItem.FileName),
                                                      "application/pdf"))
                            {
                                continue;
                            }
                            // Rebinds the dialog service to this page before the message is shown.
                            _dialogService.Initialize(this);
                            // The MIME type is inserted into the first localized text, which is
                            // used as the message's first argument.
                            await _dialogService.ShowMessage(string.Format(_localizer.GetRessource("Kopf_sId_171018_217"), "application/pdf"),
                                              string.Format(_localizer.GetRessource("Kopf_sId_171018_218")));
                            continue;

                        case ConfiguratorAction.DELETE:
                            // Both delete paths go through the view model, which deletes through
                            // the manager and then reloads MenuItems.
                            _viewModel.DeleteConfigurationFile(selectedItem);
                            continue;
                        case ConfiguratorAction.DELETE_ALL:
                            _viewModel.DeleteAllConfigurationFiles();
                            continue;
                    }
                }
            }
        }
    }
}
