namespace MileFen.Droid.Source.Common.Enums
{
    /// <summary>
    /// Tag put on an overlay's root view: a readable name and the depth that orders overlays in
    /// the activity's content (higher is on top).
    /// </summary>
    public class DepthTag : Java.Lang.Object
    {
        public string Name { get; }
        public int Depth { get; }

        public DepthTag(string name, int depth)
        {
            Name = name;
            Depth = depth;
        }

        public override string ToString() => Name + " (" + Depth + ")";
    }
}
