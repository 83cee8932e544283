/*
 * Holds a configuration file's name, electronical id and creation date.
 */
namespace JalvaVio.App.Core.ServiceHelper
{
    using System;

    public class ConfigurationInfo
    {
        public string FileName { get; set; }

        public string ElectronicalId { get; set; }

        public DateTime CreationDate { get; set; }
    }
}
