/*
 * Pairs a label with a pattern string held in Regex.
 */
namespace MeltaVo.Core.Model.Account;

public class PasswordRequirement
{
    public string Label { get; set; }

    public string Regex { get; set; }
}
