/*
 * Holds the UI language and the list of web policies that DocumentationServer hands to
 * ImportExport; Policies starts as an empty list.
 */
using BackupStorage.Enums;
using System.Collections.Generic;
using Zalvaren.App.Core.Enums;

namespace BackupStorage
{
    public class Configuration
    {
        public LanguageCode Language { get; set; }
        public List<WebPolicy> Policies { get; set; } = new List<WebPolicy>();

        public Configuration() { }
    }
}
