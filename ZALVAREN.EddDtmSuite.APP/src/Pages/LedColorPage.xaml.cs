/*
 * A Xamarin.Forms view for editing LED color settings: up to five value ranges, each with a range
 * color and an indicator color, drawn as an arc picture. The constructor takes the view model as
 * LedColorPageViewModel and binds to it. It then hands the view model callbacks that route
 * closing, messages and input dialogs to the split-view controller, and attaches tap gestures that
 * run the view model's edit commands. The host must call Initialize after construction, because
 * that sets InfoMessage and builds the UI elements. ShowInputDialog is the edit path: it checks
 * connection and lock state, then runs text-box input popups with the scheduler paused.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Zalvaren.App.View.Core;
using Zalvaren.App.View.Core.Styles;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.APP.Model.Pages;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using JalvaVio.App.View.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LedColorPage : ContentView, IPageView
    {
        LedColorPageViewModel vm = null;
        /// <summary>
        /// After the background read in ReadDataFromDevice, this flag skips the UI update if the
        /// view model was cancelled in the meantime.
        /// </summary>
        protected bool IsClosed => vm.IsCancelled;
        ISplitViewController parametrizationViewController;
        IMessageBox messageBox;
        LedColorArcPictureView colorArcPictureGenerator;
        public LedColorPage(IPageViewModel model, ISplitViewController parametrizationViewController)
        {
            this.parametrizationViewController = parametrizationViewController;
            // The same controller object is also used as the message box, so question and info
            // messages go through it.
            this.messageBox = parametrizationViewController as IMessageBox;
            this.vm = model as LedColorPageViewModel;
            // BindingContext is set before InitializeComponent, so the XAML bindings resolve
            // against the view model as soon as they are created.
            BindingContext = vm;
            InitializeComponent();
            vm.Initialize(this.parametrizationViewController);
            // Both close callbacks post to the main thread through
            // ThreadHelper.BeginInvokeOnMainThread, so the view model can call them from any
            // thread.
            vm.ClosePopup = () =>
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    this.parametrizationViewController.ClosePopup();
                });
            };
            vm.ClosePage = () =>
            {
                ThreadHelper.BeginInvokeOnMainThread(() =>
                {
                    this.parametrizationViewController.ClosePage(); ;
                });
            };
            // Returns the message box's result unchanged, so the view model gets the user's answer
            // directly.
            vm.QuestionMessage = (title, message, yesButton, noButton) =>
            {
                return this.messageBox.QuestionMessage(title, message, yesButton, noButton);
            };
            vm.CreateViewForUiElemets += () =>
            {
               
            };
            // The view model calls this when an element is to be edited; the whole edit flow lives
            // in ShowInputDialog below.
            vm.ShowInputDialog = ShowInputDialog;
            // The value label and its arrow share one command, so tapping either opens the same
            // editor.
            numberValue.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditNumberValueCommand });
            numberArrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditNumberValueCommand }); 

            // All five range values get a tap target, but only ranges 1 to 4 have an arrow wired
            // below.
            range1Value.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange1ValueCommand });
            range2Value.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange2ValueCommand });
            range3Value.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange3ValueCommand });
            range4Value.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange4ValueCommand });
            range5Value.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange5ValueCommand });

            range1Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange1ValueCommand });
            range2Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange2ValueCommand });
            range3Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange3ValueCommand });
            range4Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange4ValueCommand });

            // For each range N, the range color label, the color swatch and its arrow all run
            // EditRangeNColorCommand.
            range1Color.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange1ColorCommand });
            range2Color.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange2ColorCommand });
            range3Color.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange3ColorCommand });
            range4Color.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange4ColorCommand });
            range5Color.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange5ColorCommand });

            color1.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange1ColorCommand });
            color2.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange2ColorCommand });
            color3.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange3ColorCommand });
            color4.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange4ColorCommand });
            color5.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange5ColorCommand });

            color1Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange1ColorCommand });
            color2Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange2ColorCommand });
            color3Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange3ColorCommand });
            color4Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange4ColorCommand });
            color5Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditRange5ColorCommand });

            // The indicator color controls use a separate set of commands, EditColorNColorCommand,
            // one per range.
            range1IndiColor.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor1ColorCommand });
            range2IndiColor.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor2ColorCommand });
            range3IndiColor.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor3ColorCommand });
            range4IndiColor.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor4ColorCommand });
            range5IndiColor.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor5ColorCommand });

            indiColor1.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor1ColorCommand });
            indiColor2.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor2ColorCommand });
            indiColor3.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor3ColorCommand });
            indiColor4.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor4ColorCommand });
            indiColor5.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor5ColorCommand });

            indiColor1Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor1ColorCommand });
            indiColor2Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor2ColorCommand });
            indiColor3Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor3ColorCommand });
            indiColor4Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor4ColorCommand });
            indiColor5Arrow.GestureRecognizers.Add(new TapGestureRecognizer() { Command = vm.EditColor5ColorCommand });
            // The arc picture gets the view model, a fixed height of 190 and is placed inside the
            // ledColorPic container.
            colorArcPictureGenerator = new LedColorArcPictureView(vm);
            colorArcPictureGenerator.HeightRequest = 190;
            this.ledColorPic.Children.Add(colorArcPictureGenerator);
            // When the view model supplies new ranges, the arc regions are replaced first and only
            // then is the picture redrawn with Update.
            vm.SetRegions = (ranges, valueFormat, valueUnit) =>
            {
                colorArcPictureGenerator.SetArcRegions(ranges, valueFormat, valueUnit);
                colorArcPictureGenerator.Update();
            };
        }
        /// <summary>
        /// Starts at -1 so the first size allocation always counts as a width change; the width is
        /// only recorded.
        /// </summary>
        double currentWidth = -1;
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (currentWidth != width)
            {
                currentWidth = width;
            }
        }
        /// <summary>
        /// InfoMessage is assigned before InitializeUiElements runs, so it is already set while the
        /// elements are built.
        /// </summary>
        public void Initialize()
        {
            vm.InfoMessage = (t, m) => messageBox.InfoMessage(t, m);
            vm.InitializeUiElements();
        }
        public void OnCancel()
        {
        }

        public void OnResume()
        {
        }
        public void PrepareToRelease()
        {
        }
        /// <summary>
        /// The view model's blocking read runs on a thread pool thread. The UI update then runs
        /// after the await, and only if the page was not cancelled meanwhile.
        /// </summary>
        public async Task ReadDataFromDevice()
        {
            await Task.Run(() =>
            {
                vm.ReadDataFromDevice(false);
            });
            if (!IsClosed)
            {
                vm.UpdateUiElements(false, true);
            }
        }
        public void Refresh()
        {
        }
        /// <summary>
        /// After the unlock dialog completes, the callback refreshes the view model so the
        /// displayed values reflect the new lock state.
        /// </summary>
        public void ShowUnlockDialog(bool isParameterEditRequest)
        {
            GenericPageView.ShowUnlock(isParameterEditRequest, vm.DataModel, parametrizationViewController as IMessageBox,
                parametrizationViewController, () =>
                {
                    vm.Refresh();
                });
        }
        public void StartCommunication()
        {
        }
        async void ShowInputDialog(UiElement uie)
        {
            // With no device connection, the edit request is dropped without any message.
            if (!vm.DataModel.IsConnected)//BLOCK PARAMETER INPUT IF NOT CONNECTED
            {
                return;
            }
            // On a Locked or KeyLocked device, the unlock dialog is shown and the edit is
            // abandoned. Buttons whose Function is one of the listed unlock or lock actions skip
            // this step. They then reach the text-box check below, which they fail, so nothing
            // more happens for them here.
            if (vm.DataModel.Context.OnlineInfo.LockState == DeviceLockStates.Locked ||
                vm.DataModel.Context.OnlineInfo.LockState == DeviceLockStates.KeyLocked)
            {
                bool showUnlock = true; //show unlock dialog, except for unlock actions, because the dialog is shown within the action
                if (uie is UIElementButton)
                {
                    string[] unlockActions = new string[]
                    {
                        "StartUnlockAssistent",
                        "StartAuthorizationUnlockPM2Assistent",
                        "StartLockAssistent",
                        "StartSilUnlockAssistent"
                    };
                    if (unlockActions.Contains(((UIElementButton)uie).Function))
                        showUnlock = false;
                }

                if (showUnlock)
                {
                    ShowUnlockDialog(true);
                    return;
                }
            }
            if (uie is UiElementTextBox)
            {
                // The scheduler is paused for the whole edit, and the finally block resumes it
                // even if a popup or Run throws.
                vm.DataModel.Scheduler.Pause();
                try
                {
                UiElementTextBox uiet = uie as UiElementTextBox;
                AmTextInput textInput = new AmTextInput() { UiElement = uiet, PageModel = vm };
                // The do-while makes at least one pass. Each pass asks the input which view to
                // use. A progress view hides the parameters and runs the input under a progress
                // indicator. Any other view runs the input inside a popup that is shown first and
                // closed after. The loop repeats until the input reports finished or the
                // connection drops.
                do
                {
                    PopupViewFactory.PopupViewType viewDefinition = textInput.GetView(vm.DataModel);
                    if (viewDefinition == PopupViewFactory.PopupViewType.progress)
                    {
                        vm.UpdateParameterVisibility(false);
                        vm.OnProgress(new ProgressInformation(0) { ShowProgress = true });
                        await textInput.Run();
                        vm.OnProgress(new ProgressInformation(0) { ShowProgress = false });
                    }
                    else
                    {

                        await parametrizationViewController.ShowPopup(textInput, viewDefinition);
                        await textInput.Run();
                        await parametrizationViewController.ClosePopup();
                    }

                } while (!textInput.IsFinished && vm.DataModel.IsConnected);
                // If still connected and the input needs an upload, the values are re-read from
                // the device on a background thread with progress shown. If the connection was
                // lost, the text box's original value is restored instead.
                if (vm.DataModel.IsConnected)
                {
                    if (textInput.UploadRequired)
                    {
                        vm.UpdateParameterVisibility(false);
                        vm.OnProgress(new ProgressInformation(0) { ShowProgress = true });
                        await Task.Run(() =>
                        {
                            vm.ReadDataFromDevice(false);
                        });
                        vm.OnProgress(new ProgressInformation(0) { ShowProgress = false });
                    }
                }
                else
                {
                    uiet.RestoreOriginalValue();
                }
                // The elements are refreshed in both cases, so the UI shows either the re-read
                // values or the restored value.
                vm.UpdateUiElements(false, true);
                }
                finally
                {
                    vm.DataModel.Scheduler.Resume();
                }
            }
        }
        /// <summary>
        /// A new Style is built on each get. It is based on TableCellDetailStyle with the label
        /// centered vertically; TableCellStyle below adds bold on top of the same base.
        /// </summary>
        public static Style TableCellLightStyle
        {
            get
            {
                return new Style(typeof(Label))
                {
                    BasedOn = ZalvarenLabelStyles.TableCellDetailStyle,
                    Setters = { new Setter() { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center } }
                };
            }
        }
        public static Style TableCellStyle
        {
            get
            {
                return new Style(typeof(Label))
                {
                    BasedOn = ZalvarenLabelStyles.TableCellDetailStyle,
                    Setters = { new Setter() { Property = Label.VerticalOptionsProperty, Value = LayoutOptions.Center } ,
                    new Setter() { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                    }
                };
            }
        }
    }
}
