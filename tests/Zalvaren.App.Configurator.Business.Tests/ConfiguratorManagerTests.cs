/*
 * Checks the configurator manager against the in-memory phone plugins. The Lazy runs Forms init,
 * plugin registration and the three bootstraps once, on whichever test first reads Value. Both
 * tests then share that container and temp folder. Each download is written to a "web" subfolder
 * and passed as a file URI. The manager's saved copy lands in the plugin folder, so the existence
 * checks there see only the copy.
 */
using System;
using System.IO;
using System.Linq;
using JalvaVio.App.Core;
using JalvaVio.App.Host.Headless;
using Zalvaren.App.Configurator.Contracts.Interfaces;
using Zalvaren.App.Configurator.View.ViewModel;
using Zalvaren.App.Core;
using Zalvaren.App.Core.Ioc;

namespace Zalvaren.App.Configurator.Business.Tests
{
    public class ConfiguratorManagerTests
    {
        /// <summary>
        /// The steps run in this order once per test run, however many tests read Value.
        /// </summary>
        private static readonly Lazy<PhonePlugins> Plugins = new Lazy<PhonePlugins>(() =>
        {
            HeadlessForms.Init();
            var plugins = PhonePlugins.Register();
            BootstrapZalvarenAppCore.Setup(Ioc.Current);
            BootstrapJalvaVioCore.Setup(Ioc.Current);
            BootstrapConfigurator.Setup(Ioc.Current);
            return plugins;
        });

        /// <summary>
        /// Resolved again on every use.
        /// </summary>
        private static IConfiguratorManager Manager => Ioc.Current.GetInstance<IConfiguratorManager>();

        // A configuration file as the web configurator hands it out, in a folder of its own.
        private static string MakeDownload(string fileName, string content)
        {
            // CreateDirectory does nothing if the folder exists, so repeated downloads reuse it.
            var folder = Directory.CreateDirectory(Path.Combine(Plugins.Value.Folder, "web")).FullName;
            var path = Path.Combine(folder, fileName);
            File.WriteAllText(path, content);
            // The absolute file URI is what LoadConfigurationFile gets back as its url.
            return new Uri(path).AbsoluteUri;
        }

        [Fact]
        public void A_saved_configuration_is_listed_opened_by_its_id_and_deleted()
        {
            var plugins = Plugins.Value;

            // The asserted id is the part between the first and second dash of the file name.
            var saved = Manager.SaveConfigurationFileAndInfos(MakeDownload("cfg-ABC123-v2-x.pdf", "%PDF first"));
            Manager.SaveConfigurationFileAndInfos(MakeDownload("cfg-XYZ789-v1-x.pdf", "%PDF second"));

            Assert.Equal("ABC123", saved.ElectronicalId);
            // An unsupported language falls back to English; the country is always "de".
            Assert.Equal("http://127.0.0.1:5080/configurator/en-de", Manager.ConfiguratorBaseUrlWithLanguageCountryCode);

            var files = Ioc.Current.GetInstance<ConfiguratorFilesViewModel>();
            // The file saved second is listed first.
            Assert.Equal(new[] { "cfg-XYZ789-v1-x.pdf", "cfg-ABC123-v2-x.pdf" }, files.MenuItems.Select(item => item.Title));
            // Index 1 is the ABC123 file, the one saved first.
            var first = files.MenuItems[1];
            Assert.Equal(("ABC123", ImageManager.PDF), (first.ElectronicalId, first.IconSource));
            Assert.Equal("%PDF first", plugins.LoadFileAsString(plugins.GetPathByFileName(first.FileName)));

            // Removes both the menu entry and the stored file.
            files.DeleteConfigurationFile(first);
            Assert.Equal("cfg-XYZ789-v1-x.pdf", Assert.Single(files.MenuItems).FileName);
            Assert.False(File.Exists(Path.Combine(plugins.Folder, "cfg-ABC123-v2-x.pdf")));

            files.DeleteAllConfigurationFiles();
            Assert.Empty(files.MenuItems);
            Assert.Empty(Manager.GetAllConfigurationInfos());
            Assert.False(File.Exists(Path.Combine(plugins.Folder, "cfg-XYZ789-v1-x.pdf")));
        }

        [Fact]
        public void A_file_without_an_electronic_id_in_its_name_is_neither_saved_nor_listed()
        {
            var plugins = Plugins.Value;

            // A name without an id yields null, and nothing is copied into the plugin folder.
            Assert.Null(Manager.SaveConfigurationFileAndInfos(MakeDownload("notes.pdf", "%PDF")));

            Assert.DoesNotContain(Manager.GetAllConfigurationInfos(), info => info.FileName == "notes.pdf");
            Assert.False(File.Exists(Path.Combine(plugins.Folder, "notes.pdf")));
        }
    }
}
