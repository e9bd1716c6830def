/*
 * Enumerates the two conversation item kinds, Message at 0 and Action at 1.
 */
using System;

namespace MeltaVo.Core.Model.Support
{
    public enum ConversationItemType
    {
        Message,
        Action
    }
}
