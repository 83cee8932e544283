/*
 * One search entry: the navigation item to open, the label matched against, its ancestor route as
 * ";"-joined labels and as items, and whether it marks a page or a parameter.
 */
using System.Collections.Generic;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.APP.Model;

namespace ZALVAREN.EddDtmSuite.APP.Search
{
    [DebuggerDisplay("Label={Label}, ID={NavigationItem.Id} Route={Route}")]
    public class SearchListItem
    {
        public NavigationItem NavigationItem { get; set; }

        public string Label { get; set; }

        public string Route { get; set; }

        public List<NavigationItem> RouteItems { get; set; }

        public ItemKind ItemKind { get; set; }
    }
}
