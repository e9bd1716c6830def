/*
 * Separates the two support parties, User (0) and Server (1).
 */
using System.ComponentModel.DataAnnotations;

namespace MeltaVo.Core.Model.Support.Enums
{
    public enum SupportUserType
    {
        User,
        Server
    }
}
