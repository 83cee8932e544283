using System;
using DataSystemWebConnector.Enumerations;

namespace DataSystemWebConnector
{
    public class Configuration
    {
        /// <summary>
        /// Login name for the web service, held as plain text in memory.
        /// </summary>
        public string MyZalvarenUsername { get; set; }
        public string MyZalvarenPassword { get; set; }
        public IVdsLogger Logger { get; set; }
        public LanguageCode Language { get; set; }

        private Uri baseAdress;
        public Uri BaseAdress
        {
            get
            {
                return baseAdress;
            }
            set
            {
                if (value.ToString().EndsWith("/"))
                {
                    baseAdress = new Uri(value.ToString() + "ds/");
                }
                else
                {
                    //Falls das / vergessen wird im Code wird es automatisch angehängt
                    baseAdress = new Uri(value.ToString() + "/ds/");
                }
            }
        }
    }
}
