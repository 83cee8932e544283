/*
 * Shows the values of one diagnostic value group in a list under a status bar, a shadow strip and
 * a header. The constructor binds the passed view model, clears its value list and places every
 * child in RlContainer through relative constraints. Each time the page appears, the values of
 * ViewModel.SelectedDiagnosticValueGroup are read on a background task. They are then handed to
 * the list on the main thread, and a forced relayout makes the list height follow the new row
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.APP.ServiceInterface;
using Zalvaren.App.View.Core.ZalvarenControls;
using Zalvaren.App.View.Core.ZalvarenControls.ZalvarenViewCell;
using JalvaVio.App.View.Core;
using NormeBex.View.ViewModel.DIG;
using ZALVAREN.EddDtmSuite.APP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Math = System.Math;
using System.Threading.Tasks;

namespace NormeBex.View.View.DIG
{
    public partial class DiagnosticsDescriptionValuePage
    {
        #region Variables

        public DiagnosticsViewModel ViewModel { get; set; }
        private readonly StatusBarView _statusBar;
        private readonly int _contentOffset;

        #endregion

        #region Constructors

        public DiagnosticsDescriptionValuePage(DiagnosticsViewModel diagnosticsViewModel)
        {
            InitializeComponent();
            ViewModel = diagnosticsViewModel;
            // Starts with an empty list so the list height constraint in SetUpConstraints has a
            // list to count, giving zero rows, before OnAppearing loads values.
            ViewModel.DiagnosticValues = new List<DiagnosticValue>();
            _contentOffset = 0;
            // Tablets inset the value container by 15 on the left, right and bottom; phones use no
            // inset.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                _contentOffset = 15;
            }
            
            BindingContext = ViewModel;
            _statusBar = ViewModel.GenerateStatusBarView(this, RlContainer);
            SetUpConstraints();
        }

        #endregion

        #region PageLifeCycle

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The read runs on a thread-pool thread so the UI stays responsive while it works, and
            // it repeats on every appearance, so the list is reloaded whenever the page comes
            // back.
            Task.Run(() =>
            {
                ViewModel.ReadDiagnosisValues(ViewModel.SelectedDiagnosticValueGroup);
                // ItemsSource and layout must be changed on the main thread; ForceLayout
                // re-evaluates the constraints so the list height picks up the new
                // DiagnosticValues count.
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    LvDiagnosticValueGroups.ItemsSource = ViewModel.DiagnosticValues;
                    RlDiagnosticValueGroupContainer.ForceLayout();
                });
            });
        }

        #endregion

        #region Constraints

        public void SetUpConstraints()
        {
            RlContainer.Children.Add(_statusBar, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(layout => layout.Width), Constraint.Constant(22));
            RlContainer.Children.Add(ImgGradientShadow, Constraint.Constant(0), Constraint.Constant(22), Constraint.RelativeToParent(layout => layout.Width), Constraint.Constant(5));
            RlContainer.Children.Add(LbHeader, Constraint.Constant(15), Constraint.RelativeToView(ImgGradientShadow, (layout, view) => view.Y + view.Height + 10), Constraint.RelativeToParent(layout => layout.Width - 15 - 15), Constraint.Constant(22));
            RlContainer.Children.Add(AiBusy, Constraint.RelativeToParent((layout) => layout.Width / 2 - AiBusy.Width / 2), Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height), Constraint.Constant(30), Constraint.Constant(30));
            // The header bottom is 22 + 5 + 10 + 22 = 59, so the container starts at y 64; on a
            // tablet with an 800 by 1000 parent it sits at x 15, is 770 wide and 1000 - 64 - 15 =
            // 921 high.
            RlContainer.Children.Add(RlDiagnosticValueGroupContainer, Constraint.Constant(_contentOffset), Constraint.RelativeToView(LbHeader, (layout, view) => view.Y + view.Height + 5), Constraint.RelativeToParent(layout => layout.Width - _contentOffset * 2 ), Constraint.RelativeToView(LbHeader, (layout, view) => layout.Height - (view.Y + view.Height + 5) - _contentOffset ));
            // The list grows with its rows but is capped at the container height: with row height
            // h, 5 rows give 5h unless that exceeds the container, in which case the list takes
            // the full container height.
            RlDiagnosticValueGroupContainer.Children.Add(LvDiagnosticValueGroups, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(layout => layout.Width), Constraint.RelativeToParent(layout => Math.Min(ViewModel.DiagnosticValues.Count() * ZalvarenViewCellSubDetail.RowHeight, layout.Height)));
        }

        #endregion
    }
}
