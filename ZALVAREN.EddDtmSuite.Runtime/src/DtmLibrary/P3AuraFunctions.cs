namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Functions of the battery radar with its own Bluetooth (P3Functions.IsAura), whose clock also
    /// keeps the weekday.
    /// </summary>
    public class P3AuraFunctions : P3PulsFlexFunctions
    {
        /// <summary>
        /// The weekdays, valued and ordered as DayOfWeek counts them: Sunday 0 to Saturday 6.
        /// </summary>
        public SelectionList WeekdayList(DtmMethodArgument arg)
        {
            string[] textIds = { "172", "166", "167", "168", "169", "170", "171" };
            SelectionList list = new SelectionList();
            for (int day = 0; day < textIds.Length; day++)
            {
                list.Items.Add(new SelctionListItem(day, arg.Dictionary != null ? arg.Dictionary.Text(textIds[day]) : ((System.DayOfWeek) day).ToString()));
            }
            return list;
        }
    }
}
