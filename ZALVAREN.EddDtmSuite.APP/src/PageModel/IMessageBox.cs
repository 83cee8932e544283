using System.Threading.Tasks;

namespace ZALVAREN.EddDtmSuite.APP
{
    /// <summary>
    /// Shows messages and questions to the user.
    /// </summary>
    public interface IMessageBox
    {
        void InfoMessage(string title, string message);

        Task<bool> QuestionMessageAsync(string title, string message, string yesButton, string noButton);

        bool QuestionMessage(string title, string message, string yesButton, string noButton);
    }
}
