using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Search;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using Zalvaren.App.Core.ViewModelBase;
using Xamarin.Forms;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// The menu of a device, made from the parameter tree of its description: the nodes that the
    /// device and the online user may see, each opening the page it names, and a search over
    /// the pages and their parameters.
    /// </summary>
    public abstract class NavigationViewModelBase : ViewModelBase
    {
        protected readonly DeviceDataModel dm;
        private readonly PageSearchModel _searchModel;
        private List<NavigationItem> _navItems = new List<NavigationItem>();
        private string _searchText;
        private List<SearchListItem> _searchResult;
        private bool _isReadingDeviceParameterForSearch;
        private bool _parametersReadForSearch;

        protected NavigationViewModelBase(DeviceDataModel deviceDataModel)
        {
            dm = deviceDataModel;
            _searchModel = new PageSearchModel(dm);
            SearchCommand = new Command<string>(Search);
            NavigateToCommand = new Command<SearchListItem>(item =>
            {
                if (item?.NavigationItem != null)
                {
                    SearchText = null;
                    ItemSelected?.Invoke(item.NavigationItem);
                }
            });
        }

        /// <summary>Opens the page of a menu item; set by the view.</summary>
        public Action<NavigationItem> ItemSelected { get; set; }

        /// <summary>The view showing the menu.</summary>
        public object ParentPage { get; set; }

        public List<NavigationItem> NavItems
        {
            get => _navItems;
            protected set => SetProperty(ref _navItems, value);
        }

        public ICommand SearchCommand { get; }

        public ICommand NavigateToCommand { get; }

        public event EventHandler SearchCompleted;

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        public List<SearchListItem> SearchResult
        {
            get => _searchResult;
            private set => SetProperty(ref _searchResult, value);
        }

        public bool IsReadingDeviceParameterForSearch
        {
            get => _isReadingDeviceParameterForSearch;
            private set => SetProperty(ref _isReadingDeviceParameterForSearch, value);
        }

        /// <summary>
        /// Builds the top level of the menu from the parameter tree.
        /// </summary>
        public abstract void CreateTopLevelNavItemList();

        /// <summary>
        /// Reads the parameters the search looks at, once per menu.
        /// </summary>
        public async Task ReadDeviceParameterForSearch()
        {
            if (_parametersReadForSearch || !dm.IsConnected)
            {
                return;
            }

            IsReadingDeviceParameterForSearch = true;
            try
            {
                _parametersReadForSearch = await Task.Run(() => dm.ReadDeviceParameterForSearch());
                _searchModel.UpdateSearchList(NavItems);
            }
            finally
            {
                IsReadingDeviceParameterForSearch = false;
            }
        }

        private void Search(string searchText)
        {
            if (SearchResult == null || SearchResult.Count == 0)
            {
                _searchModel.UpdateSearchList(NavItems);
            }

            SearchResult = _searchModel.Filter(searchText ?? SearchText);
            SearchCompleted?.Invoke(this, EventArgs.Empty);
        }

        protected NavigationItem CreateItem(Treenode node, string blockType, string blockPhysType, int blockIndex, bool isRootLevel)
        {
            return CreateNavItem(dm, node, blockType, blockPhysType, blockIndex, isRootLevel, item => ItemSelected?.Invoke(item));
        }

        /// <summary>
        /// Whether the device uses the menu of the PLICS light family, shown as drop-down lists.
        /// </summary>
        public static bool IsPlicsLightMenuType(DtmContext context)
        {
            switch (context?.DtmFamily)
            {
                case "PointG3":
                case "Bar1xG3":
                case "Fmcw-v2G3":
                case "MET-v2G1":
                case "AuraG3":
                case "IOT-TERMINALG1":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds a menu item for each node the device and the online user may see.
        /// </summary>
        public static void CreateNavNodes(DeviceDataModel dm, List<Treenode> nodes, List<NavigationItem> items, string blockType, string blockPhysType, int blockIndex)
        {
            if (nodes == null)
            {
                return;
            }

            foreach (var node in nodes)
            {
                if (IsNodeVisible(dm, node, blockType, blockIndex))
                {
                    items.Add(CreateNavItem(dm, node, blockType, blockPhysType, blockIndex, false, null));
                }
            }
        }

        /// <summary>
        /// The visible top level nodes, each holding its visible pages.
        /// </summary>
        protected List<NavigationItem> CreateTopLevelItemsWithPages()
        {
            var items = new List<NavigationItem>();
            foreach (var node in dm.ParameterTree?.Items ?? new List<Treenode>())
            {
                var group = new List<NavigationItem>();
                CreateNavNodes(dm, new List<Treenode> { node }, group, string.Empty, string.Empty, 0);
                if (group.Count == 0)
                {
                    continue;
                }

                var top = CreateItem(node, string.Empty, string.Empty, 0, true);
                var children = new List<NavigationItem>();
                CreateNavNodes(dm, node.Items, children, string.Empty, string.Empty, 0);
                top.Items.AddRange(children.Select(child => CreateItem(child.Node, string.Empty, string.Empty, 0, false)));
                items.Add(top);
            }

            return items;
        }

        private static NavigationItem CreateNavItem(DeviceDataModel dm, Treenode node, string blockType, string blockPhysType, int blockIndex, bool isRootLevel, Action<NavigationItem> onClicked)
        {
            var pageName = string.IsNullOrEmpty(node.PageName) ? node.Name : node.PageName;
            // A node that names its block (NodeBlockNo, as a page element does) opens its page on that block.
            var nodeBlockNo = node.PropertyList?.GetItemByName("NodeBlockNo");
            if (nodeBlockNo != null)
            {
                blockIndex = (int)nodeBlockNo.GetValue(dm.Context, dm.DevData, dm.Dictionary, blockType, blockIndex, dm.ParameterList);
            }
            return new NavigationItem(onClicked)
            {
                Id = pageName,
                Label = string.IsNullOrEmpty(node.LabelId) ? node.Label : dm.Dictionary.Text(node.LabelId),
                Node = node,
                Visible = true,
                Enabled = true,
                IsRootLevel = isRootLevel,
                IsTitle = isRootLevel && dm.Pages?.getPageByName(pageName) == null,
                BlockType = blockType,
                BlockPhysType = blockPhysType,
                BlockIndex = blockIndex,
                BlockNo = blockIndex,
                Items = new List<NavigationItem>(),
            };
        }

        private static bool IsNodeVisible(DeviceDataModel dm, Treenode node, string blockType, int blockIndex)
        {
            if (!node.UsedOnline)
            {
                return false;
            }

            var deviceTypeId = dm.Context?.DeviceTypeId;
            if (!string.IsNullOrEmpty(node.DeviceTypes) && node.DeviceTypes != "*" && deviceTypeId != null
                && !node.DeviceTypes.Split(',', ';').Select(t => t.Trim()).Contains(deviceTypeId))
            {
                return false;
            }

            var visible = node.PropertyList?.GetItemByName("Visible");
            return visible == null || Convert.ToBoolean(DeviceDataModel.ResolveAttributeValue(visible, true, dm.CreateDtmMethodArgument(blockIndex)));
        }
    }

    /// <summary>
    /// The menu as one list: each top level node is a title followed by its pages.
    /// </summary>
    public class NavigationViewModel : NavigationViewModelBase
    {
        public NavigationViewModel(DeviceDataModel deviceDataModel)
            : base(deviceDataModel)
        {
        }

        public override void CreateTopLevelNavItemList()
        {
            NavItems = CreateTopLevelItemsWithPages().SelectMany(title => new[] { title }.Concat(title.Items)).ToList();
        }
    }

    /// <summary>
    /// The menu as drop-down lists: the top level nodes, each holding its pages.
    /// </summary>
    public class NavigationViewModel2 : NavigationViewModelBase
    {
        public NavigationViewModel2(DeviceDataModel deviceDataModel)
            : base(deviceDataModel)
        {
        }

        public override void CreateTopLevelNavItemList()
        {
            NavItems = CreateTopLevelItemsWithPages();
        }
    }
}
