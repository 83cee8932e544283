/*
 * Describes one language through XML attributes and decides whether a numeric locale id belongs to
 * it, either by its own id or through a comma-separated list of compatible ids.
 */
using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.Text
{
	public class Language
	{
		string name;
		int id;
		string compatibleId;
		string key;

		[XmlAttribute]
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		[XmlAttribute]
		public int LocaleId
		{
			get { return this.id; }
			set { this.id = value; }
		}

		[XmlAttribute]
		public string CompatibleLocaleId
		{
			get { return this.compatibleId; }
			set { this.compatibleId = value; }
		}


		[XmlAttribute]
		public string ShortName
		{
			get { return this.key; }
			set { this.key = value; }
		}


		/// <summary>
		/// All strings start empty rather than null, and IsCompatibleLocaleId relies on that when
		/// it compares compatibleId with "".
		/// </summary>
		public Language()
		{
			this.name = "";
			this.id = 0;
			this.compatibleId = "";
			this.key = "";
		}

		public bool IsCompatibleLocaleId( int localeId )
		{
			if( this.id == localeId )
				return true;

			if( this.compatibleId != "" )
			{
				// Entries are compared as exact text, so "1031,2055" matches 2055, while an entry
				// " 2055" with a leading space would not match.
				string[] localeIds = this.compatibleId.Split(',');
				foreach( string locId in localeIds )
				{
					if( locId == localeId.ToString() )
						return true;
				}
			}

			return false;
		}

		public override string ToString()
		{
			return ShortName;
		}
	}
}
