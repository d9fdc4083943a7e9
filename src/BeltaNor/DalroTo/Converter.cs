namespace BeltaNor.DalroTo
{
	/// <summary>
	/// Bit flags of the N-up capability values; each flag's value is its number, so FLAG_4 stands
	/// for 4-up in the possibilities and for layout 4 in the directions.
	/// </summary>
	public static class Converter
	{
		public enum TP_NUP_SUPPORT : uint
		{
			FLAG_1 = 1,
			FLAG_2 = 2,
			FLAG_4 = 4,
			FLAG_8 = 8,
			FLAG_16 = 16,
			FLAG_32 = 32,
			FLAG_64 = 64
		};

		public enum TP_NUP_LAYOUT : uint
		{
			FLAG_1 = 1,
			FLAG_2 = 2,
			FLAG_4 = 4,
			FLAG_8 = 8,
			FLAG_16 = 16,
			FLAG_32 = 32,
			FLAG_64 = 64,
			FLAG_128 = 128
		};
	}
}
