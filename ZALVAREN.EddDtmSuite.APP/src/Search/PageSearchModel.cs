/*
 * Builds a flat list of searchable entries from a navigation tree and filters that list by text.
 * UpdateSearchList clears the list and walks the top-level items. CheckNavItem then recurses
 * through child nodes, adding one Page entry per non-title item and passing a growing route down.
 * For each item's page, CheckPageParameter adds an entry for every labelled, visible element and
 * every enabled search text. Filter matches a search text against the entry labels, and every step
 * reads the device data model given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.NavigationVisualization;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP.Search
{
    public class PageSearchModel
    {
        /// <summary>
        /// Holds the entries built by the most recent UpdateSearchList call; entries are only
        /// appended during a rebuild.
        /// </summary>
        private List<SearchListItem> _searchListItems;
        private bool _isPlicsLightMenuType;
        private DeviceDataModel dm;

        public PageSearchModel(DeviceDataModel devicemodel)
        {
            dm = devicemodel;
            _searchListItems = new List<SearchListItem>();
            // The menu type is read once here and decides in CheckNavItem whether root-level items
            // get their children walked.
            _isPlicsLightMenuType = NavigationViewModelBase.IsPlicsLightMenuType(dm.Context);
        }

        public void UpdateSearchList(List<NavigationItem> navItems)
        {
            // The list is rebuilt from scratch on each call, so entries from an earlier navigation
            // tree never mix with the new ones.
            _searchListItems.Clear();
            foreach (var navItem in navItems)
            {
                // A top-level item without a node acts as a group: only its direct children that
                // have a node are walked, one level deep.
                if(navItem.Node == null)
                {
                    foreach (var item in navItem.Items)
                    {
                        if (item.Node != null)
                        {
                            CheckNavItem(item);
                        }
                    }
                }
                else
                {
                    CheckNavItem(navItem);
                }
            }
        }

        internal List<SearchListItem> Filter(string searchText)
        {
            var searchListItems = new List<SearchListItem>();
            // A null or empty search text yields an empty list rather than every entry.
            if (!string.IsNullOrEmpty(searchText))
            {
                // Matching is a case-insensitive substring test on the label, so "temp" finds
                // "Measured Temperature"; hits keep the order in which entries were added.
                searchListItems = _searchListItems.Where(item => item.Label.ToLower().Contains(searchText.ToLower())).ToList();
            }
            return searchListItems;
        }

        /// <summary>
        /// Take the navigation item, its page and the page's parameters and iterate over its child nodes.
        /// Additionally create an absolute route by using the item's label.
        /// Each new route is appended to the parentRoute.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parentRoute"></param>
        /// <param name="parentRouteItems"></param>
        private void CheckNavItem(NavigationItem item, string parentRoute = null, List<NavigationItem> parentRouteItems = null)
        {
            // Once any Page entry exists for this item's id, the item and its whole subtree are
            // skipped, so an item reachable by two paths is listed and walked once; search-text
            // entries are also Page entries and count here too.
            if (_searchListItems.Any(searchListItem => searchListItem.ItemKind == ItemKind.Page && searchListItem.NavigationItem.Id == item.Id))
            {
                return;
            }

            parentRouteItems = parentRouteItems ?? new List<NavigationItem>();
            parentRoute = parentRoute ?? string.Empty;
            // Title items get no entry of their own, but their page and children are still scanned
            // below.
            if (!item.IsTitle)
            {
                // The item's own entry stores only its parents' route, e.g. "Setup" for a child
                // "Display", while entries found on its page use the route that includes its own
                // label.
                var searchListItem = new SearchListItem()
                {
                    NavigationItem = item,
                    Label = item.Label,
                    Route = parentRoute,
                    RouteItems = parentRouteItems,
                    ItemKind = ItemKind.Page
                };
                _searchListItems.Add(searchListItem);
            }

            // Routes are labels joined by ";": under parent "Setup" an item "Display" yields
            // "Setup;Display", and a root item yields just its label.
            var route = string.IsNullOrEmpty(parentRoute) ? item.Label : $"{parentRoute};{item.Label}";
            // A fresh copy per item keeps sibling branches from sharing one list, so RouteItems
            // stored in earlier entries are not altered by later appends.
            var newParentRouteItems = new List<NavigationItem>(parentRouteItems);
            newParentRouteItems.Add(item);

            CheckPageParameter(item, route, newParentRouteItems);

            // First rows in 2part with firstpage and device info doesnt have node property and shouldnt be handled
            // Also Plicslight pages might have an item node but we do not want to iterate those
            if (((!_isPlicsLightMenuType && !item.IsRootLevel) || _isPlicsLightMenuType) && item.Node.Items?.Count > 0)
            {
                var itemList = new List<ZALVAREN.EddDtmSuite.APP.Model.NavigationItem>();
                // Child nodes are turned into navigation items carrying this item's block type,
                // physical type and index, so children inherit its block context.
                NavigationViewModelBase.CreateNavNodes(dm, item.Node.Items, itemList, item.BlockType, item.BlockPhysType, item.BlockIndex);
                foreach (var navItem in itemList)
                {
                    CheckNavItem(navItem, route, newParentRouteItems);
                }
            }
        }

        /// <summary>
        /// Adds entries for the page whose name equals the navigation item's id; an item without
        /// such a page adds nothing here.
        /// </summary>
        private void CheckPageParameter(NavigationItem navigationItem, string route, List<NavigationItem> parentRouteItems)
        {
            var blockNo = navigationItem.BlockNo;
            var blockIndex = navigationItem.BlockIndex;
            var blockType = navigationItem.BlockType;
            var page = dm.Pages.getPageByName(navigationItem.Id);
            if (page == null)
                return;

            // When the device reports a firmware version, parameters rejected by CheckVersion are
            // left out; without that variable no version filter applies.
            InstanceVariable firmwareVariable = dm.DevData.GetVariable("FirmwareVersion");
            int? firmwareValue = null;
            if (firmwareVariable != null) firmwareValue = firmwareVariable.ValueInt;

            // The search-text loop below uses whatever args holds at its end: this initial
            // argument only if no element reached the per-element rebuild, otherwise the last one
            // built.
            var methods = DtmMethodsBase.GetFunctionsByNamespace(dm.Context.FunctionNameSpace);
            var args = new DtmMethodArgument(dm.DevData, dm.Context, dm.Dictionary, blockNo, dm.ParameterList);

            foreach (var elem in page.PageElements)
            {
                var tempBlockType = blockType;
                var parameter = dm.ParameterList.Items.GetItemByName(elem.ID);
                // Elements without a parameter are dropped only for display-only types (chart,
                // image, label, none); other types without a parameter still go on to the label
                // lookup.
                if (parameter == null && (elem.Type == PageElement.InputFieldType.Chart || elem.Type == PageElement.InputFieldType.Image || elem.Type == PageElement.InputFieldType.Label || elem.Type == PageElement.InputFieldType.None))
                    continue;

                if( parameter != null && firmwareValue.HasValue)
                { 
                    if (!parameter.CheckVersion(firmwareValue.Value))
                        continue;
                }

                if (parameter != null)
                {
                    // A parameter's own BlockType constant overrides the item's block type, and a
                    // parameter without one gets an empty type; only elements without a parameter
                    // keep the item's type.
                    ElementPropertyConst propertyConst = parameter.PropertyList.GetItemByName("BlockType") as ElementPropertyConst;
                    if (propertyConst != null)
                    {
                        tempBlockType = propertyConst.ConstValue;
                    }
                    else
                    {
                        tempBlockType = "";
                    }
                }

                // An element's NodeBlockNo property, evaluated against the device data, chooses
                // the block number for its label; without it the item's BlockNo is used.
                var blockNoProp = elem.PropertyList.GetItemByName("NodeBlockNo");
                int localBlockNo;
                if (blockNoProp != null)
                {
                    localBlockNo = (int)blockNoProp.GetValue(dm.Context, dm.DevData, dm.Dictionary, tempBlockType, navigationItem.BlockIndex, dm.ParameterList);
                }
                else
                {
                    localBlockNo = blockNo;
                }

                var label = dm.GetPageElementLabel(localBlockNo, tempBlockType, elem, parameter);
                // Elements that resolve to no label are not searchable and get no entry.
                if (!string.IsNullOrEmpty(label))
                {
                    int sblockNo = blockNo;
                    var blockNoProp2 = elem.PropertyList.GetItemByName("NodeBlockNo");

                    if (blockNoProp2 != null)
                    {
                        sblockNo = (int)blockNoProp2.GetValue(dm.Context, dm.DevData, dm.Dictionary, tempBlockType, navigationItem.BlockIndex, dm.ParameterList);
                    }

                    // Both flags start true and are passed by reference, so an element counts as
                    // visible unless GetPageElementVisibility clears isVisible; anyValue is not
                    // read afterwards.
                    bool anyValue = true;
                    bool isVisible = true;

                    args = dm.CreateDtmMethodArgument(sblockNo, elem.ID, page.Name);

                    GenericPageViewModel.GetPageElementVisibility(dm, args, ref anyValue, ref isVisible, sblockNo, elem);

                    if (isVisible)
                    { 
                        var searchListItem = new SearchListItem()
                        {
                            NavigationItem = navigationItem,
                            Label = label,
                            Route = route,
                            RouteItems = parentRouteItems,
                            ItemKind = ItemKind.Parameter,
                        };

                        _searchListItems.Add(searchListItem);
                    }
                }
            }

            // Each extra search text becomes a Page entry unless its VisibleFunction returns
            // false; these entries set no RouteItems, so that property stays null.
            foreach (var item in page.SearchTextList)
            {
                var addText = true;
                if (!string.IsNullOrEmpty(item.VisibleFunction))
                    addText = (bool)methods.InvokeFunction(item.VisibleFunction, args, true);

                if (addText)
                {
                    var searchListItem = new SearchListItem()
                    {
                        NavigationItem = navigationItem,
                        Label = dm.Dictionary.Text(item.TextId),
                        Route = route,
                        ItemKind = ItemKind.Page
                    };
                    _searchListItems.Add(searchListItem);
                }
            }
        }

        /// <summary>
        /// Returns the live internal list, not a copy, so callers see later rebuilds and share the
        /// same entries.
        /// </summary>
        public List<SearchListItem> TestInfo()
        {
            return _searchListItems;
        }
    }
}
