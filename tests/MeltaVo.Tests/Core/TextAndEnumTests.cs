using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Model.Account.Enums;
using MeltaVo.Core.Utils;
using Xunit;

namespace MeltaVo.Tests.Core
{
    public class TextAndEnumTests
    {
        // Login reads the backend's user types with these (UserService.MapUserTypes): every value goes
        // to its description and back, matching ignores case, anything else gives the default.
        [Fact]
        public void EnumDescriptionsRoundTripAndUnknownFallsBack()
        {
            foreach (UserTypeName value in System.Enum.GetValues(typeof(UserTypeName)))
                Assert.Equal(value, value.GetDescriptionFromEnumValue().ToEnumFromDescription(UserTypeName.Unknown));
            Assert.Equal("EMPLOYEE_TYPE", UserTypeName.Employee.GetDescriptionFromEnumValue());
            Assert.Equal(UserTypeName.Employee, "employee_type".ToEnumFromDescription(UserTypeName.Unknown));
            Assert.Equal(UserTypeName.Unknown, "CONTRACT".ToEnumFromDescription(UserTypeName.Unknown));
            Assert.Equal(UserTypeName.Working, ((string)null).ToEnumFromDescription(UserTypeName.Working));
        }

        // Every screen text goes through Format: the running company (DALDAREN) lowers the first letter
        // of titles, actions and labels, bodies raise it, leading non-letters are skipped, "\n" becomes
        // a line break and arguments are filled in.
        [Fact]
        public void FormatCasesTheFirstLetterByTextType()
        {
            var text = new TextService();
            Assert.Equal("inloggen", text.Format("Inloggen", TextType.Title));
            Assert.Equal("inloggen", text.Format("Inloggen", TextType.Action));
            Assert.Equal("inloggen", text.Format("Inloggen", TextType.Label));
            Assert.Equal("Welkom terug", text.Format("welkom terug", TextType.Body));
            Assert.Equal("welkom", text.Format("welkom", TextType.Default));
            Assert.Equal("12 Uur\nvandaag", text.Format("12 uur\\nvandaag", TextType.Body));
            Assert.Equal("1234", text.Format("1234", TextType.Body));
            Assert.Equal(string.Empty, text.Format(null, TextType.Body));
            Assert.Equal("Week 7 van 2026", text.Format("week {0} van {1}", TextType.Body, 7, 2026));
        }
    }
}
