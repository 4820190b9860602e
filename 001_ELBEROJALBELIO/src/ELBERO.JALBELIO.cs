namespace ELBERO.JALBELIO
{
	/// <summary>
	/// const values are copied into callers at compile time, so changing them means rebuilding
	/// those callers.
	/// </summary>
	public static class AssemblyGlobal
	{
		public const string Company = "UXDivers";
		public const string ProductLine = "Grial UIKit";
		public const string Year = "2017";
		public const string Copyright = "UXDivers - 2017";
		public const string Configuration = "Unkown";
	}
}
