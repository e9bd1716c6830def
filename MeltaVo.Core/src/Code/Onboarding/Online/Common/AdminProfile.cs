/*
 * Extends the editable profile fields with read-only personal data and with two display strings
 * built from that data, both kept out of JSON.
 */
using System;
using Newtonsoft.Json;
using MileFen.Core.Extensions;
using MeltaVo.Core.Code.Common.Services.Text;
using MeltaVo.Core.Messages;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Onboarding.Online.Common;

public class AdminProfile : AdminUpdateProfile
{
    private readonly ITextService _textService;

    /// <summary>
    /// Resolves the text service in the parameterless constructor, so objects created by a
    /// deserializer also get it.
    /// </summary>
    public AdminProfile()
    {
        _textService = DependencyUtils.Resolve<ITextService>();
    }

    public string LastName { get; set; }

    public string Initials { get; set; }

    public string Nationality { get; set; }

    public GenderType Gender { get; set; }

    public DateTime DateOfBirth { get; set; }

    [JsonIgnore]
    public string GenderText
    {
        // Male and Female get their own messages, and any other Gender value falls through to the
        // unknown text.
        get
        {
            if (Gender == GenderType.Male)
            {
                return _textService.Format(Messages.Messages.onboarding_personalinformation_profile_gender_male_body, TextType.Body);
            }
            else if (Gender == GenderType.Female)
            {
                return _textService.Format(Messages.Messages.onboarding_personalinformation_profile_gender_female_body, TextType.Body);
            }
            return _textService.Format(Messages.Messages.onboarding_personalinformation_profile_gender_unknown_body, TextType.Body);
        }
    }

    /// <summary>
    /// Formatted through the Convert extension with the pattern d MMMM yyyy.
    /// </summary>
    [JsonIgnore]
    public string DateOfBirthText => DateOfBirth.Convert(dateFormat);

    private const string dateFormat = "d MMMM yyyy";
}
