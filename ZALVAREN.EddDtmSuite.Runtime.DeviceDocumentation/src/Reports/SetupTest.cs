using System.IO;
using ZALVAREN.Documentation.Contracts;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using DocumentationTopic = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.Reports
{
    /// <summary>
    /// Chapters shared by the reports of the device test assistants.
    /// </summary>
    public static class SetupTest
    {
        /// <summary>
        /// Adds a chapter for each topic of the given placeholder that belongs to the assistant
        /// assistId (or to every assistant), holding the visible parameters of its page with their
        /// values.
        /// </summary>
        public static void PrintTopics(DtmMethodArgument arg, Navigation navigation, DtmMethodsBase manager, Pages pages, DocumentationTopic.DocuPart part, string assistId, DocumentationTopic[] topics)
        {
            if (topics == null)
                return;
            foreach (DocumentationTopic topic in topics)
            {
                if (topic.Part != part || (!string.IsNullOrEmpty(topic.AssistId) && topic.AssistId != assistId))
                    continue;
                NavPage navPage = new NavPage
                {
                    Name = topic.PageName,
                    Text = arg.Dictionary.Text(topic.LabelId),
                    Underlined = true,
                    TabPosPercent = 73,
                };
                Page page = pages?.getPageByName(topic.PageName);
                if (page != null)
                {
                    foreach (PageElement element in page.PageElements)
                    {
                        Parameter parameter = arg.ParameterList?.Items.GetItemByName(element?.ID);
                        if (parameter == null || !(bool)manager.ResolveFunction(element.PropertyList.GetItemByName("Visible"), 0, arg, true))
                            continue;
                        string labelId = (string)parameter.GetPropertyValue("LabelId", "");
                        string text = labelId != "" ? arg.Dictionary.Text(labelId) : (string)parameter.GetPropertyValue("Label", "");
                        string value = DocumentationUtil.FormattedVariableValue(element.ID, arg.Context, arg.Variables, parameter, arg.Dictionary, arg.BlockNo);
                        navPage.Items.Add(new ElementResult(element.ID, text, value) { Synchronized = true });
                    }
                }
                navigation.Items.Add(navPage);
            }
        }

        /// <summary>
        /// Adds the user's photo at picturePath as the picture "PhotoMeasuringPointPicture"; a
        /// missing file adds nothing.
        /// </summary>
        public static void AddUserPicture(Navigation navigation, string picturePath)
        {
            if (string.IsNullOrEmpty(picturePath) || !File.Exists(picturePath))
                return;
            navigation.Pictures.Add(new Picture
            {
                Name = "PhotoMeasuringPointPicture",
                Text = Path.GetFileName(picturePath),
                Encoding = "base64",
                PictureAsBytes = Pictures.GetPictureAsBytes(picturePath),
            });
        }
    }
}
