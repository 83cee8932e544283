/*
 * Maps a storage-state string to a glyph: "Phone" and "Cloud" get their own icons, and any other
 * value, null included, gets the combined icon.
 */
using System;
using System.Globalization;
using Zalvaren.App.View.Core.Styles;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Pages.BackupAndRestore
{
	public class StorageStateToGlyphConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if((string)value == "Phone")
			{
				return JalvaVioIcon.Phone;
			}
			else if ((string)value == "Cloud")
			{
				return JalvaVioIcon.Cloud;
			}
			else
			{
				return JalvaVioIcon.PhoneAndCloud;
			}			
		}

		/// <summary>
		/// This throws, so the converter only serves bindings that never write back to the source.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
