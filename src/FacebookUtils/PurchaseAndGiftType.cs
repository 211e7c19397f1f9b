/*
 * Holds four coin-pack purchase identifier strings and the kinds of item a gift can carry, with
 * None as the zero default.
 */
using Prime31;

namespace FacebookUtils
{
	public static class Purchase 
	{
		public const string COIN_PACK_1 = "COIN_PACK_1_PRODUCT_ID";
		public const string COIN_PACK_2 = "COIN_PACK_2_PRODUCT_ID";
		public const string COIN_PACK_3 = "COIN_PACK_3_PRODUCT_ID";
		public const string COIN_PACK_4 = "COIN_PACK_4_PRODUCT_ID";
	}
	public enum GiftType 
	{
		None, Coins, RifleAmmo, ShotgunAmmo, SMGAmmo, Dynamite
	}
}
