/*
 * Builds and searches a fixed array of Language objects. A static factory turns file names into
 * languages through a reader the caller passes in. An instance then looks languages up by
 * position, by locale id or by short name, and each search returns the first match in array order.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Collections.Generic;


namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	public class LanguageList
	{
		Language[] list;

        public static Language[] CreateLanguageFileList( string[] languageFiles, Func<string, Language> readLanguageFile )
		{
			// Null or empty input gives null rather than an empty array. A file for which the
			// reader returns null is skipped, so the result can still be empty.
			if( languageFiles == null || languageFiles.Length == 0 )
				return null;

			List<Language> languageList = new List<Language>();
			foreach( string fname in languageFiles )
			{

				Language lang = readLanguageFile( fname );
				if( lang != null )
					languageList.Add(lang);
			}

			return languageList.ToArray();
		}


		/// <summary>
		/// Keeps a reference to the array it is given, so later changes to that array show through
		/// this list.
		/// </summary>
		public LanguageList( Language[] languageFiles )
		{
			this.list = languageFiles;
		}

		public int Count
		{
			get { return this.list.Length; }
		}

		public Language GetLanguage( int idx )
		{
			return this.list[idx];
		}

		public Language GetLanguageForLocaleId( int localeId )
		{
			for( int i = 0; i < this.list.Length; i++ )
				if( this.list[i].IsCompatibleLocaleId(localeId) )
					return this.list[i];
            return null;
		}

        /// <summary>
        /// Match on ShortName whatever its case (the app asks for "EN", the list holds "en"); null
        /// if absent.
        /// </summary>
        internal Language GetLanguage(string shortName)
        {
            for (int i = 0; i < this.list.Length; i++)
                if (string.Equals(this.list[i].ShortName, shortName, StringComparison.OrdinalIgnoreCase))
                    return this.list[i];

            return null;
        }
    }
}
