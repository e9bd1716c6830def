/*
 * A titled group of shortcut entries, plus text and left icon colors held once at group level.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MeltaVo.Core.Model.Messages
{
    public class Shortcuts
    {
        public List<ShortcutNavigation> ShortcutNavigations { get; } = new List<ShortcutNavigation>();
        public string Title { get; set; }
        public Color ShortcutTextColor { get; set; }
        public Color ShortcutLeftIconColor { get; set; }
    }
}
