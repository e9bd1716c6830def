/*
 * JSON shape of a person's name parts and birth date, all held as text.
 */
namespace MeltaVo.Core.Services.Rest.Model.Go
{
    public class BasePersonData
    {
        public string firstName { get; set; }

        public string initials { get; set; }

        public string insertion { get; set; }

        public string surname { get; set; }

        public string dateOfBirth { get; set; }
    }
}
