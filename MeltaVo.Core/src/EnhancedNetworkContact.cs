/*
 * Adds five settable boolean flags to NetworkContact; nothing in this file sets or reads them.
 */
using MeltaVo.Core.Model.Network;

public class EnhancedNetworkContact: NetworkContact {
	public bool FirstLocalContact { get; set; }
	public bool LastLocalContact { get; set; }
	public bool FirstWithInitial { get; set; }
	public bool FirstSuggestion { get; set; }
	public bool LastSuggestion { get; set; }
}
