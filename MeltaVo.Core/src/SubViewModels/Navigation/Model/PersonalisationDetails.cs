/*
 * Holds a display name and optional photo bytes; HasPhoto is true whenever PhotoImageSource is
 * non-null, even for an empty array.
 */
namespace MeltaVo.Core.SubViewModels.Navigation.Model
{
    public class PersonalisationDetails
    {
        public PersonalisationDetails(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public byte[] PhotoImageSource { get; set; }

        public bool HasPhoto
        {
            get { return PhotoImageSource != null; }
        }
    }
}
