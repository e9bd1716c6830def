using MeltaVo.Core.Model.Messages.Internal;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeltaVo.Core.Factories;

/// <summary>
/// The personalized and random messages are combined into one list.
/// </summary>
public interface IInternalMessageFactory
{
    /// <summary>
    /// Creates the total list of internal messages. This consists of personalized and random messages.
    /// </summary>
    /// <returns>List of internal messages</returns>
    Task<List<InternalMessage>> CreateInternalMessagesAsync();
}
