using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.APP.Model;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace ZALVAREN.EddDtmSuite.APP.Pages
{
    /// <summary>
    /// Class LinAssistantCalcPageViewModel.
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Model.IWizardPageViewModel" />
    /// Implements the <see cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageViewModel" />
    /// </summary>
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Model.IWizardPageViewModel" />
    /// <seealso cref="ZALVAREN.EddDtmSuite.APP.Pages.GenericPageViewModel" />
    public class LinAssistantCalcPageViewModel : GenericPageViewModel, IWizardPageViewModel
    {
        /// <summary>
        /// The picture generator
        /// </summary>
        private string _pictureGenerator;

        /// <summary>
        /// The picture name
        /// </summary>
        private string _pictureName;

        /// <summary>
        /// Gets a value indicating whether the header and image were created by the parent view.
        /// </summary>
        /// <value><c>false</c> since we create header and image ourselfs.</value>
        public override bool HeaderAndImageCreatedByParentView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the static image source.
        /// </summary>
        /// <value>The static image source.</value>
        public string StaticImageSource { get; set; }

        /// <summary>
        /// Gets or sets the UpdateTankImage action
        /// </summary>
        /// <value>The Update action.</value>
        public Action<TankDefinitionBase, string> UpdateTankImage { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show static image].
        /// </summary>
        /// <value><c>true</c> if [show static image]; otherwise, <c>false</c>.</value>
        public bool ShowStaticImage { get; internal set; }


        /// <summary>
        /// Gets or sets a value indicating whether [show standard image].
        /// </summary>
        /// <value><c>true</c> if [show standard image]; otherwise, <c>false</c>.</value>
        public bool ShowStandardImage { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinAssistantCalcPageViewModel"/> class.
        /// </summary>
        /// <param name="deviceDataModel">This device data model.</param>
        /// <param name="navigationItem">The navigation item.</param>
        public LinAssistantCalcPageViewModel(
            DeviceDataModel deviceDataModel,
            IPageInfo navigationItem)
            : base(deviceDataModel, navigationItem)
        {
            // An empty string is the fallback, so both fields are never null and the string
            // comparisons below need no null check.
            _pictureGenerator = (string)this.SelectedPage.GetPropertyValue("PictureGenerator", "");
            _pictureName = (string)this.SelectedPage.GetPropertyValue("PictureId", "");
            // With no picture id, every generator except the fading-out one falls back to the tank
            // editor folder prefix.
            if (_pictureName == "" && _pictureGenerator != "PictureGeneratorLinCalcFadingOut")
                _pictureName = "Tankedit\\";
            // Only the vessel type step shows the standard image; every other step shows the
            // static image, so exactly one of the two flags is true.
            this.ShowStaticImage = navigationItem.Id != "LinAssist_Calc_VesselType";
            this.ShowStandardImage = navigationItem.Id == "LinAssist_Calc_VesselType";
            // When a generator is configured, its result replaces any picture id or fallback
            // chosen above.
            if (!string.IsNullOrEmpty(_pictureGenerator))
            {
                PictureLabelInfos infos;
                bool result;
                _pictureName = PagePictureFiles.GetPictureName(
                    _pictureGenerator,
                    dm.DevData,
                    dm.Context,
                    "",
                    _pageBlockNo,
                    true,
                    out OverlayPictureSource[] sources,
                    out infos,
                    out result);
            }
            // The name is upper-cased before it is used as the image source, so lookups ignore the
            // case of the configured id.
            this.StaticImageSource = _pictureName.ToUpper();
            this.IsUploadRequired = false;
        }

        /// <summary>
        /// Updates UI elements after downloading variable values from the device.
        /// </summary>
        protected override void UpdateAdditionalUiElements()
        {
            // The fading-out page builds the tank in its adjustment variant and passes
            // "adjustment" to the image callback; every other page passes an empty string.
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(dm.DevData, this.PageId == "LinAssist_FadingOut", dm.Context);
            // Calculate must run before the tank is handed to the image callback, so the picture
            // reflects the derived dimensions.
            tank.Calculate();
            UpdateTankImage?.Invoke(tank, this.PageId == "LinAssist_FadingOut" ? "adjustment" : "");
            // The generated picture can depend on the values just read from the device, so it is
            // rebuilt on every update.
            if (!string.IsNullOrEmpty(_pictureGenerator))
            {
                PictureLabelInfos infos;
                bool result;
                _pictureName = PagePictureFiles.GetPictureName(
                    _pictureGenerator,
                    dm.DevData,
                    dm.Context,
                    "",
                    _pageBlockNo,
                    true,
                    out OverlayPictureSource[] sources,
                    out infos,
                    out result);
            }
            this.StaticImageSource = _pictureName.ToUpper();
            // The property has a plain setter, so the view only sees the new picture after this
            // explicit notification.
            this.SendPropertyChanged(nameof(StaticImageSource));
        }

        /// <summary>
        /// Validates the view and its model before changes are transferred to the device.
        /// </summary>
        /// <returns><c>true</c> if the view and the view model are valid, <c>false</c> otherwise.</returns>
        public override bool ValidatePage()
        {
            
            TankDefinitionBase tank = TankDefinitionBase.GetTankFromVariables(dm.DevData, this.PageId == "LinAssist_FadingOut", dm.Context);
            tank.Calculate();
            // On an invalid tank, the text of the first validation entry is looked up in the
            // dictionary for the message box.
            if (!tank.Valid)
            {
                var message = tank.ValidationResult.FirstOrDefault();
                var errorMessage = dm.Dictionary.Text(message.MessageText);
                (this._uiParent as IMessageBox)?.InfoMessage(dm.Dictionary.Text("8057"), errorMessage);
            }
            // Returning the validity flag blocks the wizard step whenever the tank geometry does
            // not pass.
            return tank.Valid;
        }

    }

}
