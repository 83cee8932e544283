/*
 * Chooses a cell template for each list row from the item's DataTemplateType. Built-in types map
 * to cell classes, which receive binding property names through nameof. Each such template is
 * created on first request and cached in _baseTemplates, so every row of that type shares one
 * DataTemplate. Custom rows go to the caller's function once per CustomListItemKey, and the result
 * is cached in _customTemplates. Items not derived from BaseListItem, custom rows without a
 * function or with a null result, and unhandled types all raise InvalidListItemTypeException.
 */
using System;
using System.Collections.Generic;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell.CellTemplates;
using Xamarin.Forms;

namespace Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell
{
    public class BaseListViewTemplateSelector<TCustomListItem, TCustomDataTemplateKey> : DataTemplateSelector
        where TCustomListItem : BaseListItem, ICustomBaseListItem<TCustomDataTemplateKey>
    {
        /// <summary>
        /// Filled lazily with at most one template per built-in type, and kept for the selector's
        /// lifetime.
        /// </summary>
        readonly Dictionary<DataTemplateType, DataTemplate> _baseTemplates;
        /// <summary>
        /// Allocated only when a custom function is given, and null otherwise; the Custom case
        /// checks for the function before it touches this dictionary.
        /// </summary>
        readonly Dictionary<TCustomDataTemplateKey, DataTemplate> _customTemplates;
        readonly Func<TCustomListItem, DataTemplate> _onSelectCustomTemplate;

        public BaseListViewTemplateSelector(Func<TCustomListItem, DataTemplate> onSelectCustomTemplate = null)
        {
            _onSelectCustomTemplate = onSelectCustomTemplate;

            _baseTemplates = new Dictionary<DataTemplateType, DataTemplate>();
            if (onSelectCustomTemplate != null)
            {
                _customTemplates = new Dictionary<TCustomDataTemplateKey, DataTemplate>();
            }
        }

        /// <summary>
        /// Called by the list for each item it needs a cell for, so the cached templates keep
        /// repeated calls from creating new DataTemplate objects.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Every row must derive from BaseListItem, because the switch reads its
            // DataTemplateType.
            if (!(item is BaseListItem baseItem))
            {
                throw new InvalidListItemTypeException();
            }

            switch (baseItem.DataTemplateType)
            {
                case DataTemplateType.Loading:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        // The loading cell binds only the two colour properties by name.
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new LoadingCell(nameof(BaseListItem.Color), nameof(BaseListItem.ColorBackground))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                case DataTemplateType.Error:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        // The bindings are plain property-name strings, so the runtime item must
                        // expose Title and SubTitle for the error cell to show text.
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new ErrorCell(nameof(ErrorListItem.Title), nameof(ErrorListItem.SubTitle), nameof(BaseListItem.Color), nameof(BaseListItem.ColorBackground))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                case DataTemplateType.Section:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new SectionTitleCell(nameof(SectionListItem.Title))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                // Each first lookup adds the template and then falls through to the shared return,
                // so the dictionary indexer never misses here.
                case DataTemplateType.ImageTitleSubTitle:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new ImageTitleSubTitleCell(
                                nameof(ImageTitleSubTitleListItem.IconSource),
                                nameof(ImageTitleSubTitleListItem.Title),
                                nameof(ImageTitleSubTitleListItem.Color),
                                nameof(ImageTitleSubTitleListItem.ColorBackground),
                                nameof(ImageTitleSubTitleListItem.SubTitle))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                case DataTemplateType.ImageTitleSubTitleDescription:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new ImageTitleSubTitleInfoTitleCell(
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.IconSource),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.Title),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.Color),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.ColorBackground),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.SubTitle),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.InfoTitle))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];
                // This type uses a different cell class but binds the same property names as
                // ImageTitleSubTitleDescription, so its items need IconSource, SubTitle and
                // InfoTitle.
                case DataTemplateType.ImageTitlePhoneNumberDescription:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new Image_Title_PhoneNumber_InfoTitle_Cell(
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.IconSource),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.Title),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.Color),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.ColorBackground),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.SubTitle),
                                nameof(ImageTitleSubTitleInfoDescriptionListItem.InfoTitle))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];
                // Despite the type name, this cell gets no image binding, only title, subtitle and
                // the two colours.
                case DataTemplateType.ImageTitleSubTitleDisabled:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new TitleSubTitleDisabled(
                                nameof(TitleSubTitleDisabledListItem.Title),
                                nameof(TitleSubTitleDisabledListItem.Color),
                                nameof(TitleSubTitleDisabledListItem.ColorBackground),
                                nameof(TitleSubTitleDisabledListItem.SubTitle))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                // The glyph cell also binds GlyphCode and GlyphColor, which only
                // GlyphTitleSubTitleListItem supplies among the names used.
                case DataTemplateType.GlyphTitleSubTitle:
                    if (!_baseTemplates.ContainsKey(baseItem.DataTemplateType))
                    {
                        _baseTemplates.Add(baseItem.DataTemplateType,
                            new DataTemplate(() => new GlyphTitleSubTitleInfoTitleCell(
                                nameof(GlyphTitleSubTitleListItem.GlyphCode),
                                nameof(GlyphTitleSubTitleListItem.GlyphColor),
                                nameof(GlyphTitleSubTitleListItem.Title),
                                nameof(GlyphTitleSubTitleListItem.Color),
                                nameof(GlyphTitleSubTitleListItem.ColorBackground),
                                nameof(GlyphTitleSubTitleListItem.SubTitle))));
                    }
                    return _baseTemplates[baseItem.DataTemplateType];

                case DataTemplateType.Custom:
                    // An item marked Custom that is not a TCustomListItem has no CustomListItemKey
                    // to look up, so it throws.
                    if (!(item is TCustomListItem customItem))
                    {
                        throw new InvalidListItemTypeException();
                    }

                    // This check also keeps _customTemplates, which is null without a function,
                    // from being used.
                    if (_onSelectCustomTemplate == null)
                    {
                        throw new InvalidListItemTypeException("You cant use BaseListItemType.Custom without implementing the function 'onSelectCustomTemplate()'");
                    }

                    // The cache is keyed only by CustomListItemKey. For two items sharing key K,
                    // the function runs for the first, and the second gets that same template even
                    // if the function would have returned another.
                    if (_customTemplates.ContainsKey(customItem.CustomListItemKey))
                    {
                        return _customTemplates[customItem.CustomListItemKey];
                    }
                    else
                    {
                        var customTemplate = _onSelectCustomTemplate?.Invoke(customItem);
                        // A null template is not cached, so it throws for every row that yields
                        // one.
                        if (customTemplate != null)
                        {
                            _customTemplates.Add(customItem.CustomListItemKey, customTemplate);
                            return customTemplate;
                        }
                        else throw new InvalidListItemTypeException("The function 'onSelectCustomTemplate()' does not return a 'CustomDataTemplate'");
                    }
            }

            // Reached only for a DataTemplateType value with no case above.
            throw new InvalidListItemTypeException();
        }
    }
}
