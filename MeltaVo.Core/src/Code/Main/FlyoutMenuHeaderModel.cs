/*
 * Holds the texts, colors and two optional async commands for a flyout menu header. Every value is
 * set once through the constructor, and the private setters keep outside code from changing it
 * afterwards.
 */
namespace MeltaVo.Core.Code.Main
{
    using System.Drawing;

    using MvvmCross.Commands;

    public class FlyoutMenuHeaderModel
    {
        public string Title { get; private set; }

        public string Body { get; private set; }

        public string CreateAccountButtonText { get; private set; }

        public string LoginButtonText { get; private set; }

        public bool IsAlternative { get; private set; }

        public Color ContentColor { get; private set; }

        public Color SubTitleTextColor { get; private set; }

        public IMvxAsyncCommand CreateAccountButtonCommand { get; private set; }

        public IMvxAsyncCommand LoginButtonCommand { get; private set; }

        /// <summary>
        /// Both commands default to null, so a header can be built without create-account or login
        /// actions, and bindings must allow null commands.
        /// </summary>
        public FlyoutMenuHeaderModel(string title, string body, string createAccountButtonText, string loginButtonText, bool isAlternative, Color contentColor, Color subTitleTextColor, IMvxAsyncCommand createAccountButtonCommand = null, IMvxAsyncCommand loginButtonCommand = null)
        {
            this.Title = title;
            this.Body = body;
            this.CreateAccountButtonText = createAccountButtonText;
            this.LoginButtonText = loginButtonText;
            this.IsAlternative = isAlternative;
            this.ContentColor = contentColor;
            this.SubTitleTextColor = subTitleTextColor;
            this.CreateAccountButtonCommand = createAccountButtonCommand;
            this.LoginButtonCommand = loginButtonCommand;
        }
    }
}
