/*
 * Registers a new PathValidator with GarnotiaValidatorRegistry on each call.
 */
namespace OtoVectorPathData
{
	public static class Validators
	{
		/// <summary>
		/// Path を検査する前に呼ぶ
		/// </summary>
		public static void Register()
		{
			GarnotiaValidatorRegistry.Register(new PathValidator());
		}
	}
}
