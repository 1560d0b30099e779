using UnityEngine;

namespace Telrolin.ComputerMagic
{
	/// <summary>
	/// The player's points, kept in PlayerPrefs.
	/// </summary>
	public static class Points
	{
		private const string PLAYER_PREFS_KEY = "Points";

		public static int Balance => PlayerPrefs.GetInt(PLAYER_PREFS_KEY, 0);

		// Applies the change and returns true, or returns false and changes nothing when the
		// balance would fall below zero
		public static bool Adjust(int amount)
		{
			int balance = Balance + amount;
			if (balance < 0)
				return false;

			PlayerPrefs.SetInt(PLAYER_PREFS_KEY, balance);
			return true;
		}
	}
}
