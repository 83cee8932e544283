using Xamarin.Forms;

namespace Zalvaren.App.View.Core.Styles
{
	/// <summary>
	/// Apps the label styles.
	/// </summary>
	public static class ZalvarenLabelStyles
	{
		#region Constants

		/// <summary>
		/// This is a fixed size of 14 on every platform, unlike the named sizes used by most styles
		/// here.
		/// </summary>
		private static readonly double ParameterValueFontSize = 14;

		#endregion

		/// <summary>
		/// Gets the description style.
		/// </summary>
		/// <value>The description style.</value>
		public static Style DescriptionStyle
		{
			get
			{
				// Each getter builds a new Style on every read, so callers never share an
				// instance, and changing a returned style affects no other label.
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							// Named sizes are resolved through Device.GetNamedSize for Label, so
							// the actual point size depends on the platform.
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Small)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.DashboardMeasurementValueColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the description bold style.
		/// </summary>
		/// <value>The description bold style.</value>
		public static Style DescriptionBoldStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					BasedOn = DescriptionStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.FontAttributesProperty,
							Value = FontAttributes.Bold
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the description tiny style.
		/// </summary>
		/// <value>The description tiny style.</value>
		public static Style DescriptionMicroStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Micro)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the description large bold style.
		/// </summary>
		/// <value>The description large bold style.</value>
		public static Style DescriptionLargeBoldStyle
		{
			get
			{
				// This style's own setters win over those of DescriptionStyle, so size, weight and
				// colour all come from here.
				return new Style(typeof(Label))
				{
					BasedOn = DescriptionStyle,
					Setters =
					{
						new Setter
						{
							// This replaces the Small size inherited from DescriptionStyle.
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Large)
						},
						new Setter
						{
							Property = Label.FontAttributesProperty,
							Value = FontAttributes.Bold
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table header style.
		/// </summary>
		/// <value>The table header style.</value>
		public static Style TableHeaderStyle
		{
			get
			{
				// Size comes from DescriptionStyle; only the colour is replaced.
				return new Style(typeof(Label))
				{
					BasedOn = DescriptionStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table footer style.
		/// </summary>
		/// <value>The table footer style.</value>
		public static Style TableFooterStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					BasedOn = DescriptionStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextLightGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table cell style.
		/// </summary>
		/// <value>The table cell style.</value>
		public static Style TableCellStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Small)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextDarkColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table cell bold style.
		/// </summary>
		/// <value>The table cell bold style.</value>
		public static Style TableCellBoldStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					BasedOn = TableCellStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.FontAttributesProperty,
							Value = FontAttributes.Bold
						}
					}
				};
			}
		}


		/// <summary>
		/// Gets the table cell detail style.
		/// </summary>
		/// <value>The table cell detail style.</value>
		public static Style TableCellDetailStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Medium)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table cell phone number style.
		/// </summary>
		/// <value>The table cell phone number style.</value>
		public static Style TableCellPhoneNumberStyle
		{
			get
			{
				// This style overrides both the Medium size and the grey colour of
				// TableCellDetailStyle, so from the base it keeps nothing these setters do not
				// replace.
				return new Style(typeof(Label))
				{
					BasedOn = TableCellDetailStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Small)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.PhoneNumberColor
						},
						new Setter
						{
							Property = Label.TextDecorationsProperty,
							Value = TextDecorations.Underline
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the table cell info title style.
		/// </summary>
		/// <value>The table cell info title style.</value>
		public static Style TableCellInfoTitleStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Micro)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the details label.
		/// </summary>
		/// <value>The details label.</value>
		public static Style TableCellDetailHighlightedStyle
		{
			get
			{
				// This keeps the detail size and colour and only adds a background, so the
				// highlight covers the label's bounds.
				return new Style(typeof(Label))
				{
					BasedOn = TableCellDetailStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.BackgroundColorProperty,
							Value = ZalvarenColors.ZalvarenYellowColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the details label.
		/// </summary>
		/// <value>The details label.</value>
		public static Style TableCellDetailDarkStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					BasedOn = TableCellDetailStyle,
					Setters =
					{
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextDarkColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the details label.
		/// </summary>
		/// <value>The details label.</value>
		public static Style TableCellDetailBlueStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					BasedOn = TableCellDetailStyle,
					Setters =
					{
						new Setter
						{
							Property	= Label.TextColorProperty,
							Value		= ZalvarenColors.Blue
						}
					}
				};
			}
		}

		/// <summary>
		/// Diagnostics the main pages description.
		/// </summary>
		/// <value>The diagnostics main pages description.</value>
		public static Style DiagnosticsMainPageDescriptionStyle
		{
			get
			{
				// Diagnostic sizes are fixed values rather than named sizes, so they do not change
				// with the platform's named sizes.
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							// This is the description line paired with the 75-unit value below.
							Property = Label.FontSizeProperty,
							Value = 35
						}
					}
				};
			}
		}

		/// <summary>
		/// Diagnostics the main pages value.
		/// </summary>
		/// <value>The diagnostics main pages value.</value>
		public static Style DiagnosticsMainPageValueStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = 75
						}
					}
				};
			}
		}

		/// <summary>
		/// Diagnostics the main pages phone description.
		/// </summary>
		/// <value>The diagnostics main pages phone description style.</value>
		public static Style DiagnosticsMainPagePhoneDescriptionStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							// Phone variants are smaller than the main diagnostic sizes: 25 versus
							// 35 for descriptions and 45 versus 75 for values.
							Property = Label.FontSizeProperty,
							Value = 25
						}
					}
				};
			}
		}

		/// <summary>
		/// Diagnostics the main pages phone value.
		/// </summary>
		/// <value>The diagnostics main pages phone value style.</value>
		public static Style DiagnosticsMainPagePhoneValueStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = 45
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the wizard header style.
		/// </summary>
		/// <value>The wizard header style.</value>
		public static Style WizardHeaderStyle
		{
			get
			{
				// The header fills the row width so the light grey background forms a full-width
				// band.
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Medium)
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.TextGreyColor
						},
						new Setter
						{
							Property = Label.BackgroundColorProperty,
							Value = ZalvarenColors.LightGrayColor
						},
						new Setter
						{
							Property = Label.PaddingProperty,
							Value = new Thickness(10, 3, 0, 3)
						},
						new Setter
						{
							Property = Label.HorizontalOptionsProperty,
							Value = LayoutOptions.FillAndExpand
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the wizard body style.
		/// </summary>
		/// <value>The wizard body style.</value>
		public static Style WizardBodyStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							Property = Label.FontSizeProperty,
							Value = GetNamedSize(NamedSize.Medium)
						},
						new Setter
						{
							Property = Label.MarginProperty,
							Value = new Thickness(10, 0)
						},
						new Setter
						{
							Property = Label.LineBreakModeProperty,
							Value = LineBreakMode.WordWrap
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the radio button style.
		/// </summary>
		/// <value>The radio button style.</value>
		public static Style RadioButtonStyle
		{
			get
			{
				// This style targets RadioButton, not Label, so it can only be applied to radio
				// buttons.
				var style = new Style(typeof(RadioButton));
				style.Setters.Add(new Setter
				{
					Property = Label.FontSizeProperty,
					Value = 16
				});
				// While IsEnabled is false the text is light grey; when it becomes true again the
				// trigger's setter is removed and the colour from the style or the element
				// returns.
				style.Triggers.Add(new Trigger(typeof(RadioButton))
				{
					Property = VisualElement.IsEnabledProperty,
					Value = false,
					Setters =
					{
						new Setter
						{
							Property = RadioButton.TextColorProperty,
							Value = ZalvarenColors.TextLightGreyColor
						}
					}
				});
				return style;
			}
		}

		/// <summary>
		/// Gets the parameter note style.
		/// </summary>
		/// <value>The parameter note style.</value>
		public static Style NoteStyle
		{
			get
			{
				return new Style(typeof(Label))
				{
					Setters =
					{
						new Setter
						{
							// Notes use the fixed parameter size, 14, not a named size.
							Property = Label.FontSizeProperty,
							Value = ParameterValueFontSize
						},
						new Setter
						{
							Property = Label.TextColorProperty,
							Value = ZalvarenColors.DisabledForegroundColor
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the size of the named.
		/// </summary>
		/// <returns>The named size.</returns>
		/// <param name="size">Size.</param>
		public static double GetNamedSize(NamedSize size)
		{
			// This is called inside the style getters, so the value is looked up again each time a
			// style is built.
			return Device.GetNamedSize(size, typeof(Label));
		}
	}
}
