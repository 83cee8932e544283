/*
 * Holds the connector's settings: credentials, logger, language and a server base address that the
 * setter always stores ending in "ds/".
 */
using System;
using DataSystemWebConnector.Enumerations;

namespace DataSystemWebConnector
{
    public class Configuration
    {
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
