using MeltaVo.Core.Factories;

namespace MeltaVo.Core.Model.Announcement;

/// <summary>
/// holds any/all relevant information for an announcement.
/// </summary>
public class Announcement
{
    /// <summary>
    /// A code, that can be matched and used for tracking
    /// </summary>
    public string Code { get; set; }

    public string Title { get; set; }
    
    public string MessageText { get; set; }
    
    public string ButtonText { get; set; }
    
    /// <summary>
    /// An url of where the button should be linked to
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// Optional in-app target; null means the announcement opens no screen.
    /// </summary>
    public AppScreen? NavigateAction { get; set; }

    /// <summary>
    /// Disables instead of hide the announcement
    /// </summary>
    public bool DisableHide { get; set; }
}
