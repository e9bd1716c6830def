namespace MeltaVo.Core
{
	/// <summary>
	/// Selects per-company behaviour in the setup wizard, such as background colour transitions and
	/// how the layout is positioned.
	/// </summary>
	public enum OperationCompany
	{
		Daldaren,
		iCIMS
	}
}
