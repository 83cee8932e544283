/*
 * Exception thrown when a list item's type is not accepted; the parameterless constructor supplies
 * a fixed default message.
 */
using System;
using Zalvaren.App.View.Core.Styles;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class InvalidListItemTypeException : Exception
    {
        public InvalidListItemTypeException() : base("The 'BaseListView' can only be used with ListItems inheritancing from 'BaseListItem'")
        {
        }

        /// <summary>
        /// Lets callers replace the default message with their own text.
        /// </summary>
        public InvalidListItemTypeException(string description) : base(description)
        {
        }
    }
}
